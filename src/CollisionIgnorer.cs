/*
 * Lets an owner pass through an object for a while: Attach turns off collisions between the two
 * and adds a child trigger copying the object's collider. When the owner's collider leaves that
 * trigger, the collision is turned back on and the helper is destroyed.
 */
using UnityEngine;

public class CollisionIgnorer : MonoBehaviour {
	private const string IGNORER_TAG = "IGNORER";
	
	public GameObject owner;
	public Collider2D colli;
	
	//
	// create an object from obj which will ignore colisions
	//
	public static void Attach(GameObject owner, GameObject obj) {
		
		GameObject colliIgnorer = new GameObject();
		colliIgnorer.name = IGNORER_TAG; 
		colliIgnorer.tag = IGNORER_TAG; 
		colliIgnorer.transform.position = obj.transform.position;
		
		Collider2D c = Utils.CopyComponent<Collider2D> (obj.collider2D, colliIgnorer);
		// As a trigger, the copy reports the owner leaving without pushing anything.
		c.isTrigger = true;
		colliIgnorer.transform.parent = obj.transform;
		
		CollisionIgnorer ci = colliIgnorer.AddComponent<CollisionIgnorer>();
		ci.owner = owner;
		ci.colli = obj.collider2D;
		
		Physics2D.IgnoreCollision(owner.collider2D, obj.collider2D);
	}
		
	void OnTriggerExit2D(Collider2D other) {
		if (other.collider2D == owner.collider2D ) {
			Physics2D.IgnoreCollision(owner.collider2D, colli, false);
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter2D(Collider2D other) {
	}
}
