/*
 * On a 2D collision, applies a fixed damage amount to the other object's Health; this object
 * itself and objects without Health are skipped.
 */
using UnityEngine;

public class DamageOn2DCollision : MonoBehaviour {
	public int damage=1;

	void OnCollisionEnter2D(Collision2D coll) {
		DamageOther(coll.gameObject);
	}

	void DamageOther(GameObject go){
		if (!go || go == this.gameObject){
			return;
		}
		
		Health health=go.GetComponent<Health>();
		
		if(!health){
			return;		
		}
		
		health.Damage(damage);
	}

}
