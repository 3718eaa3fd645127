/*
 * Flashes the sprite reddish when an OnDamageTaken message arrives, and resets it to white
 * whenever the component is enabled.
 */
using UnityEngine;
using System.Collections;

public class DamageTakenShow : MonoBehaviour {
	Color damageColor=new Color(1f,.3f,.3f);
	Color normalColor=new Color(1f,1f,1f);
	
	// Use this for initialization
	void OnEnable () {
		SpriteRenderer renderer=this.renderer as SpriteRenderer;
		renderer.color=normalColor;
		
	}
	
	void OnDamageTaken(){	
		StartCoroutine (Flash ());	
	}


	IEnumerator Flash(){
		SpriteRenderer renderer=this.renderer as SpriteRenderer;
		if(renderer){
			float time=3f;
			// Each pass shows the damage color for 0.1 s and the normal color for 0.2 s but
			// subtracts 0.2 from time, so the budget of 3 gives about 15 passes, roughly 4.5
			// seconds.
			while(time>0){
				renderer.color=damageColor;
				yield return new WaitForSeconds(.1f);
				time-=.1f;
				
				renderer.color=normalColor;
				yield return new WaitForSeconds(.2f);
				time-=.1f;
			}
		}

	}
}
