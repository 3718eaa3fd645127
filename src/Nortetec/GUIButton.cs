/*
 * Draws a button sized to the screen and, when it is clicked, passes itself to the listener's
 * Pressed, logging an error if the listener is not a ButtonDelegate.
 */
using UnityEngine;

using Nortetec;

namespace Nortetec {
	[ExecuteInEditMode]
	public class GUIButton: GUIElement {

		public string text = "OK";
	
		void OnGUI() {
			CheckDefaultStyle(GUI.skin.button);

			Rect bounds = AdjustBounds();
			if (GUI.Button(bounds, text, mStyle)) {
				if (! (listener is ButtonDelegate)) {
					Debug.LogError("listener does not implemenent ButtonDelegate"); 
				} else {
					((ButtonDelegate)listener).Pressed(this);
				}
			}
		}
	}
}
