/*
 * Draws multiline text in a box placed by alignment and sized either absolutely or relatively.
 * When the object is selected in the editor, it outlines that box in world space with a gizmo.
 */
using UnityEngine;

namespace Nortetec {
	[ExecuteInEditMode]
	public class GUILabel: GUIElement {

		public UtilAllign allign;
		public UtilSize size;
		[Multiline]
		public string text = "Enter name:";
	
		/// <summary>
		/// Internal use. Calculates the pixel box.
		/// calculates from the box and allign property of the GUI element
		/// </summary>
		/// <value>The pixel box.</value>
		private Rect pixelBox {
			get {
				// The size mode comes from the size field, so the label can use the relative rule
				// in GUIUtils.
				return GUIUtils.Rect2Pixels(allign, size, box);
			}
		}
	
		
		void OnGUI() {
			CheckDefaultStyle(GUI.skin.label);
			AdjustBounds();
			// The content is rebuilt on each GUI pass, so changes to text show at once.
			GUIContent temp = new GUIContent();
			temp.text = text;
			GUI.Label(pixelBox, temp, mStyle);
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
			// This is the span in world units between the box's two pixel corners, and it is used
			// as the gizmo's size.
			Vector2 l_size = (v_add_topRight - v_botLeft);
			v_botLeft.x = v_botLeft.x + l_size.x / 2;
			// GUI y grows downward but is read here as screen y growing upward, so mirroring about
			// the camera's y gives the true centre.
			v_botLeft.y = -(v_botLeft.y + l_size.y / 2) + 2*Camera.main.transform.position.y;
			
			Gizmos.DrawWireCube(v_botLeft, l_size);
			Gizmos.DrawWireCube(new Vector3(0, 0, 0), new Vector3(0.5f,0.5f,0.5f));
		}
	}
}
