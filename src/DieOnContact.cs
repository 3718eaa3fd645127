/*
 * Destroys this object on any 2D collision or trigger entry after sending OnDie, unless the other
 * object is the owner named by a CollisionIgnorer on this object or its children.
 */
using UnityEngine;

public class DieOnContact : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D other){
		CollisionIgnorer ignorer=GetComponentInChildren<CollisionIgnorer> ();
		if (ignorer && ignorer.owner == other.gameObject)
			return;
		Die ();
	}
	
	void OnTriggerEnter2D(Collider2D other){
		CollisionIgnorer ignorer=GetComponentInChildren<CollisionIgnorer> ();
		if (ignorer && ignorer.owner == other.gameObject)
			return;
		Die ();
	}
	
	void Die(){
		// OnDie goes out first so this object's components can react before it is destroyed.
		SendMessage ("OnDie", SendMessageOptions.DontRequireReceiver);
		GameObject.Destroy (this.gameObject);
	}

}
