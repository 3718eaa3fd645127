/*
 * Base for the OnGUI elements: it holds their style, box and listener, and scales their font and
 * box to the screen.
 */
using UnityEngine;

namespace Nortetec {
	public class GUIElement: MonoBehaviour {
		
		public GUIStyle mStyle;
		public int fontSize;
		public bool defaultStyle;
		public Rect box;
		public MonoBehaviour listener;
	
		/// if defaultStyle use def for element style
		public void CheckDefaultStyle(GUIStyle def) {
			if (defaultStyle) {
				mStyle = def;
			}
		}
		
		public Rect AdjustBounds() {
			Rect bounds = GUIUtils.Rect2Pixels(UtilAllign.Center, UtilSize.Absolute, box);
			// The font is fontSize fifths of a percent of screen height: a height of 1000 with
			// fontSize 10 gives 20.
			mStyle.fontSize = (int) ((float) Screen.height / 100f * fontSize / 5);
			
			return bounds;
		}
	}
}
