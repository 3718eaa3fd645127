/*
 * Maps names to on-screen controls. getController returns the Joystick3 on the texture of the
 * first ScreenController whose name matches, or null if no entry matches.
 */
using UnityEngine;
using System;

namespace Nortetec{
[Serializable]
public class ScreenController{
	[SerializeField]
	public string name;
	[SerializeField]
	public GUITexture texture;
}


[AddComponentMenu("Scripts/Common/Input/TouchController/JoystickController")]
public class JoystickController:MonoBehaviour {

	public ScreenController[] controllerPrefabs;

	public Joystick3 getController(string name){
		foreach(var n in controllerPrefabs){
			if(n.name.Equals(name)){
				Joystick3 j = n.texture.gameObject.GetComponent<Joystick3>();
				return j;
			}
		}
		return null;
	}
}



}
