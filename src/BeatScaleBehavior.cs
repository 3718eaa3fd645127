using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BeatScaleBehavior : BeatBehaviour
{

		public float final = 2f;
	
		public List<Transform> objectsAffected = new List<Transform> ();
	
		/// <summary>
		/// Must stay index-aligned with objectsAffected; Awake and Insert add to both. Awake runs
		/// before any Start, so a subscriber's Insert in its Start comes after.
		/// </summary>
		private List<Vector3> initialScales = new List<Vector3> ();
		// Use this for initialization
		protected void Awake ()
		{
				for (int i=0; i<objectsAffected.Count; i++) {
						initialScales.Add (objectsAffected [i].localScale);	
				}
		}
	
		protected override void DoBeat ()
		{

				// A new beat stops pulses in progress, leaving those objects at their partial
				// scale until the next pulse.
				StopAllCoroutines ();

				for (int i=0; i<objectsAffected.Count; i++) {
						StartCoroutine (DoScale (objectsAffected [i], initialScales [i]));
					
						
				}
		}
		private IEnumerator DoScale (Transform t, Vector3 initialScale)
		{
				float increase = 10f;
				float eps = .01f;
				float current = 1f;
				// Eases from 1 toward final, then snaps back: final 2 grows to just under double.
				// With final at 1.01 or less it only resets.
				while (current<final-eps) {
						current = Mathf.Lerp (current, final, increase * Time.deltaTime);


			t.localScale=initialScale*current;
			yield return null;
				
				}

		t.localScale=initialScale;

		
		}

	public override void Insert (GameObject go)
	{
		objectsAffected.Add (go.transform);
		initialScales.Add (go.transform.localScale);
	}
}
