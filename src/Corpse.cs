/*
 * Spawns a follow-up object from a template at a given position and in one case passes on the old
 * object's sprite color.
 */
using UnityEngine;
public class Corpse {

	public static void PutCorpse(GameObject actual,GameObject nextObjectTemplate,Vector3 position){
		if(nextObjectTemplate){
			GameObject nextObject=GameObject.Instantiate(nextObjectTemplate,position,Quaternion.identity) as GameObject;
			
			SpriteRenderer nextSrenderer=nextObject.renderer as SpriteRenderer;
			SpriteRenderer actSrenderer=actual.renderer as SpriteRenderer;
			
			if(nextSrenderer&&actSrenderer){
				// The color is copied only when the old sprite is exactly opaque black; a missing
				// template or a renderer that is not a SpriteRenderer skips this.
				if (actSrenderer.color.Equals(new Color(0f,0f,0f))){
					
					nextSrenderer.color=actSrenderer.color;	
				}
			}
			
		}
	}
	
}
