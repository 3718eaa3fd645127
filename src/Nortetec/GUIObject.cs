/*
 * Scales a GUITexture's height to its width by the screen aspect, so it keeps its shape. Each
 * frame, in the editor or in play, it pins the texture to the bottom-left or bottom-right of the
 * viewport, offset by mSeparation.
 */
using UnityEngine;

namespace Nortetec {
	[RequireComponent (typeof (GUITexture))]
	[ExecuteInEditMode]
	[AddComponentMenu("Scripts/Common/GUI/GUIObject")]
	class GUIObject : MonoBehaviour {
		
	    // it adjust the texture for the screen resolution and prevents distortion
		// prefer to use GUIImage
		
	    public GUITexture element;
		public Vector2 mSeparation = Vector2.zero;

		[BitMask (typeof (GUIAllign))]
	    public GUIAllign allign = GUIAllign.Left;		
		
		//-------- --------
	
		void Start () {
	        element = guiTexture;
	    }
	    
	    void Update () {
			Vector3 scaleVector = element.transform.localScale;
	        float gameUiRatio = (float) Screen.width/(float) Screen.height;        
	        // At 800×600 the ratio is 1.333, so an x scale of 0.1 (80 px) gives a y scale of 0.133
	        // (80 px).
	        scaleVector.y = scaleVector.x * gameUiRatio;
	        element.transform.localScale = scaleVector;
			
			Vector3 posVector = Vector3.zero;
			
			// Left is checked first, so it wins when both bits are set; with neither bit set, the
			// position stays at the viewport origin.
			if ((allign & GUIAllign.Left) == GUIAllign.Left) {
		        posVector.x = mSeparation.x + scaleVector.x/2;
		        posVector.y = mSeparation.y + scaleVector.y/2;
			}	else	if ((allign & GUIAllign.Right) == GUIAllign.Right) {
		        posVector.x = 1 - mSeparation.x - scaleVector.x/2;
		        posVector.y = mSeparation.y + scaleVector.y/2;
			}	
			
	        transform.position = posVector;
	    }
	}
}
