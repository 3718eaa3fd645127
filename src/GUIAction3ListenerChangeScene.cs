/*
 * When triggered, loads the scene named by nextScene, doing nothing for a null or empty name.
 */
using UnityEngine;

public class GUIAction3ListenerChangeScene : GUIAction3Listener {

	public string nextScene;
	
	public override void doAction() {
		if (nextScene != null && nextScene.Length > 0) {
			Application.LoadLevel(nextScene);	
		}
	}
}
