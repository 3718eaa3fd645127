using UnityEngine;

//
// invoke the coroutine methodName on listener, passing name
//

public class GUIAction3ListenerInvoke : GUIAction3Listener {

	public string methodName;
	
	//must be of the kind: string something;
	public string name;
	
	public MonoBehaviour listener;
	
	public override void doAction() {
		// The method is started by name, so a rename on the listener will not be caught at compile
		// time.
		listener.StartCoroutine(methodName, name);
	}
	
}
