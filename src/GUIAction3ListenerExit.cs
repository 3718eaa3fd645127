/*
 * Quits the application when a GUI trigger calls its doAction.
 */
using UnityEngine;

public class GUIAction3ListenerExit : GUIAction3Listener {

	public override void doAction() {
		Application.Quit();
	}
	
}
