using UnityEngine;

public class PhysicsHelper {

	/// <summary>
	/// Determines whether pusher is pushing pushed in the direction of facing.
	/// </summary>
	/// <returns><c>true</c> if pusher is pushing pushed in the direction of facing; otherwise, <c>false</c>.</returns>
	/// <param name="pusher">first component </param>
	/// <param name="pushed">second component </param>
	/// <param name="facing">Facing vector </param>
	public static bool IsPushing(Component pusher, Component pushed, Vector2 facing, Vector2 offset) {
		// Missing or destroyed components count as not pushing.
		if (pusher && pushed) {
			Vector2 c1 = pusher.transform.position;
			Vector2 c2 = pushed.transform.position;
			// The offset shifts the target point on pushed before the direction is taken.
			c2 += offset;
			Vector2 direction = c2 - c1;
			Vector2 n1 = direction.normalized; 
			Vector2 n2 = facing;
			// Dot of a unit direction with facing; with a unit facing vector, 0.8 means within
			// about 37 degrees.
			float alpha = Vector2.Dot (n1 , n2);
			if (alpha > 0.8f)
				return true;
		}
		
		return false;
	}
	
	public static Collider2D[] OverlapCollider(Collider2D collider, int layer) {
		// Exact type match, so subclasses of CircleCollider2D are not handled.
		if ( collider.GetType() == typeof(CircleCollider2D)) {
			CircleCollider2D circle = collider as CircleCollider2D;
			Vector2 origin = circle.transform.position;
			origin += circle.center;
			Collider2D[] toReturn = Physics2D.OverlapCircleAll(origin, circle.radius, layer);
			return toReturn;
		}
		
		Debug.LogError("OverlapCollider not implemented for this type of collider");
		// Callers must handle null for any non-circle collider.
		return null;
	}
}
