/*
 * Each frame, in the editor too, puts the object at the world point of a viewport position with z
 * set to 0. For Left and Right, x counts in screen heights and is divided by the camera aspect,
 * with Right measured back from the right edge; any value other than Center or Left is treated as
 * Right.
 */
using UnityEngine;

namespace Nortetec {
	[ExecuteInEditMode]
	public class GUIAlligner: MonoBehaviour {
		public Vector2 position;
		
		// 0 center (default), 1 left, 2 right
		public UtilAllign allign;
	
		//-----
		void Update () {

			Vector3 posVector;
			
			if ( allign == UtilAllign.Center) {
				posVector = Camera.main.ViewportToWorldPoint(position);
				posVector.z = 0;
			} else if ( allign == UtilAllign.Left) {
				Vector3 tmpPos = position;
				tmpPos.x /= Camera.main.aspect;
				posVector = Camera.main.ViewportToWorldPoint(tmpPos);		
				posVector.z = 0;
			} else {
				Vector3 tmpPos = position;
				tmpPos.x = 1 - tmpPos.x / Camera.main.aspect;
				posVector = Camera.main.ViewportToWorldPoint(tmpPos);		
				posVector.z = 0;
			}
			
			transform.position = posVector;
		}
				
		
	
	}
}
