/*
 * On each beat, fades every registered sprite renderer toward the next entry of colors, cycling
 * through the array; renderers come from the inspector list or from Insert.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BeatColorBehavior : BeatBehaviour
{
	
		public Color[] colors;
		private int colorindex = 0;

		public List<SpriteRenderer> objectsAffected = new List<SpriteRenderer> ();
	
		protected override void DoBeat ()
		{

				// Fades left over from the previous beat are stopped so each renderer has one fade
				// driving it.
				StopAllCoroutines ();

				for (int i=0; i<objectsAffected.Count; i++) {
						StartCoroutine (DoChange (objectsAffected [i]));
				
				}

				// Each fade reads colors[colorindex] before this advance, because StartCoroutine
				// runs the coroutine up to its first yield; with three colors, beats fade to 0, 1,
				// 2, 0.
				colorindex = (colorindex + 1) % colors.Length;
		}
		private IEnumerator DoChange (SpriteRenderer renderer)
		{
				float increase = 10f;
				Color initial = renderer.color;
				Color to = colors [colorindex];
		
				while (!initial.Equals(to)) {
						Color c = Color.Lerp (renderer.color, to, increase * Time.deltaTime);
						renderer.color = c;
						yield return null;
				
				}
		}

		public override void Insert (GameObject go)
		{
				SpriteRenderer renderer = go.GetComponent<SpriteRenderer> ();
				// Objects without a SpriteRenderer are skipped.
				if (renderer == null) {
						return;		
				}
				objectsAffected.Add (renderer);
		}
}
