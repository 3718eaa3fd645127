/*
 * Draws an editable text field of up to 12 characters. On each GUI pass it replaces the text with
 * the listener's CheckText result, and logs an error if the listener is not a CheckTextDelegate.
 */
using UnityEngine;

namespace Nortetec {
	[ExecuteInEditMode]
	public class GUITextField: GUIElement {

		public string text = "Player";
		
		void OnGUI() {
			CheckDefaultStyle(GUI.skin.textField);
			
			Rect bounds = AdjustBounds();
			text = GUI.TextField (bounds, text, 12, mStyle);
			
			if (! (listener is CheckTextDelegate)) {
				Debug.LogError("listener does not implemenent CheckTextDelegate"); 
			} else {
				text = ((CheckTextDelegate)listener).CheckText(text);
			}
		}
	}
}
