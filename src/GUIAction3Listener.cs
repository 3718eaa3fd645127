/*
 * Base for actions whose doAction runs when a GUI trigger such as Escape fires.
 */
using UnityEngine;

public abstract class GUIAction3Listener : MonoBehaviour {
	
		public abstract void doAction();
	
};
