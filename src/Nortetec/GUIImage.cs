/*
 * Draws a texture in a box placed by alignment and sized in screen heights. When the object is
 * selected in the editor, it outlines that box in world space with a gizmo.
 */
using UnityEngine;

namespace Nortetec {
	[ExecuteInEditMode]
	public class GUIImage: GUIElement {

		public UtilAllign allign;
		public Texture image;
	
	    /// <summary>
	    /// Internal use. Calculates the pixel box.
		/// calculates from the box and allign property of the GUI element
	    /// </summary>
	    /// <value>The pixel box.</value>
		private Rect pixelBox {
			get {
				// The size is always absolute, in screen heights, whatever the alignment.
				return GUIUtils.Rect2Pixels(allign, UtilSize.Absolute, box);
			}
		}
	
		void OnGUI() {
			CheckDefaultStyle(GUI.skin.label);
			// This call only sets the style's font size; the texture is drawn using pixelBox.
			AdjustBounds();
			GUI.DrawTexture(pixelBox, image);
		}
		
		public Rect AdjustBounds() {
			mStyle.fontSize = (int) ((float) Screen.height / 100f * fontSize / 5);
			return pixelBox;
		}
		
		void OnDrawGizmosSelected() {
			
			float alligner = Camera.main.aspect;
			
			Vector2 startPixel = pixelBox.position;
			
			Vector2 v_botLeft = Camera.main.ScreenToWorldPoint(startPixel);
			Vector2 v_add_topRight = Camera.main.ScreenToWorldPoint(pixelBox.size+pixelBox.position);
			Vector2 l_size = (v_add_topRight - v_botLeft);
			v_botLeft.x = v_botLeft.x + l_size.x / 2;
			// GUI y runs down from the top, but ScreenToWorldPoint reads it as running up, so the
			// centre's y is mirrored about the camera's y.
			v_botLeft.y = -(v_botLeft.y + l_size.y / 2) + 2*Camera.main.transform.position.y;
			
			Gizmos.DrawWireCube(v_botLeft, l_size);
			Gizmos.DrawWireCube(new Vector3(0, 0, 0), new Vector3(0.5f,0.5f,0.5f));
		}
	}
}
