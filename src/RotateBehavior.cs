/*
 * On each beat, turns every registered transform 45 degrees about its local z axis, so eight beats
 * make a full turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotateBehavior : BeatBehaviour {

	public List<Transform> objectsAffected = new List<Transform> ();
	
	protected override void DoBeat ()
	{

		foreach (Transform t in objectsAffected) {
						t.Rotate (Vector3.forward, 45f);
		}
	}

	public override void Insert (GameObject go)
	{
		objectsAffected.Add (go.transform);
	}
}
