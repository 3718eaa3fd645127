using UnityEngine;

//
// clicking ESC  <=  triggers the listener action
//

public class GUIAction3Back : MonoBehaviour {

	public GUIAction3Listener listener;
	
	//---
	void Update () {
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			DoAction();
		}
	}
	
	
	// action................
	void DoAction() {
		// With no listener, Escape does nothing.
		if ( listener != null ) {
			listener.doAction();
		}
	}
	
}
