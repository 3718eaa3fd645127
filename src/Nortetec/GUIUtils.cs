/*
 * Converts GUI boxes given in screen-height units into pixel rectangles. Rect2Pixels picks a size
 * rule and an anchor, and the Pos2Pixels helpers add the box position, scaled by screen height, to
 * the top row's left edge, centre or right edge.
 */
using UnityEngine;

//
// calculate alignments for GUI elements according to resolution
//

namespace Nortetec {
	public class GUIUtils {
		public static Rect Rect2Pixels(UtilAllign allign, UtilSize size, Rect box) {
			
			Vector2 calcPos;
			Vector2 calcSize;
			
			if ( size == UtilSize.Absolute) {
			 	// Both sides scale by screen height: with a height of 600, a width of 0.5 gives
			 	// 300 px.
			 	calcSize = new Vector2(box.width*Screen.height, box.height*Screen.height);
			} else {
				// Relative size is the box's far corner minus its position, in screen heights like
				// an absolute one.
				calcSize = Pos2PixelsLeft(new Rect(box.size.x-box.position.x, box.size.y-box.position.y, 0, 0));
			}
			
			if ( allign == UtilAllign.Center) {
				calcPos = Pos2PixelsCentered(box);
			} else if ( allign == UtilAllign.Left) {
				calcPos = Pos2PixelsLeft(box);
			} else {
				calcPos = Pos2PixelsRight(box);
			}
			
			return new Rect (calcPos.x, calcPos.y, calcSize.x, calcSize.y);
		}
		
		public static Vector2 Pos2PixelsCentered(Rect box) {
			
			Vector2 a = new Vector2(Screen.width/2f, 0);
			Vector2 b = new Vector2(a.x + box.x*Screen.height, a.y + box.y*Screen.height);
			return b;
		}

		public static Vector2 Pos2PixelsLeft(Rect box) {
			
			Vector2 a = new Vector2(0, 0);
			Vector2 b = new Vector2(a.x + box.x*Screen.height, a.y + box.y*Screen.height);
			return b;
		}

		public static Vector2 Pos2PixelsRight(Rect box) {
			
			// Anchored at the right edge: with a width of 800 and a height of 600, a box.x of -0.1
			// puts the left side at 740.
			Vector2 a = new Vector2(Screen.width, 0);
			Vector2 b = new Vector2(a.x + box.x*Screen.height, a.y + box.y*Screen.height);
			return b;
		}
	}
}
