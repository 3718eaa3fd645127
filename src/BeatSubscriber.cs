/*
 * At start, hands this object to the BeatBehaviour of every object tagged subscriptor_tag, so
 * those behaviours animate it on their beats; a missing tag, no matches or a match without a
 * behaviour is logged as an error.
 */
using UnityEngine;

public class BeatSubscriber : MonoBehaviour
{
		public string subscriptor_tag;

		// Use this for initialization
		void Start ()
		{
				if (subscriptor_tag == null || string.Empty.Equals (subscriptor_tag)) {
						Debug.LogError ("You must specify a valid tag");
				}

				GameObject[] allObjects = GameObject.FindGameObjectsWithTag (subscriptor_tag);

				if (allObjects.Length == 0) {
						Debug.LogError ("No Objects with Tag:" + subscriptor_tag);	
				}
				
				foreach (GameObject go in allObjects) {
						// Only the first BeatBehaviour on each tagged object receives this object.
						BeatBehaviour bb = go.GetComponent<BeatBehaviour> ();
						if (bb == null) {
								Debug.LogError ("BeatSubscriptor " + go.name + " does not have a BeatBehaviour");	
								continue;
						}
		
						bb.Insert (this.gameObject);
				}
		}
}
