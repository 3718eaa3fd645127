/*
 * Sets the attached camera's background to a random color from a fixed palette. The static index
 * survives scene loads, so the next instance never repeats the previous pick.
 */
using UnityEngine;

[RequireComponent( typeof( Camera ) )]
public class BgColorRandomizer : MonoBehaviour {
	
	static Color32[] colors ={
		new Color32(11, 129, 12, 255),
		new Color32(117, 129, 11, 255),
		new Color32(158, 134, 81, 255),
		new Color32(81, 142, 158, 255),
		new Color32(158, 73, 73, 255),
		new Color32(73, 73, 73, 255),
		new Color32(73,158, 73, 255),
		new Color32(73, 73, 158, 255),
		new Color32(158, 73, 158, 255),
		new Color32(73, 158, 158, 255),
		new Color32(158, 158, 73, 255),
		};

	static int lastColorIndex = -1;
	// Use this for initialization
	void Start () {
		int index;
		// Rerolls until the index differs from the last one, so the palette needs at least two
		// entries.
		do{
			index = Random.Range ( 0, colors.Length );
		}while( lastColorIndex == index );
		
		lastColorIndex = index;

		GetComponent<Camera>().backgroundColor = colors[index];
	}
}
