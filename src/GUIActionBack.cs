using UnityEngine;

//
// clicking ESC  <=  goes to nextLevel, or quits when it is "exit"
//

public class GUIActionBack : MonoBehaviour {

	public string nextLevel = "exit";
	
	//---
	void Update () {
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			DoAction();
		}
	}
	
	
	// action................
	void DoAction() {
		// The exact string "exit" quits; any other value is loaded as a scene name.
		if ( nextLevel.Equals("exit") ) {
			Application.Quit();
		} else {
			Application.LoadLevel(nextLevel);
		}	
	}
	
}
