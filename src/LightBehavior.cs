/*
 * Switches the light on briefly whenever the BeatObserver's beat mask has the OffBeat bit set.
 */
using UnityEngine;
using System.Collections;

public class LightBehavior : MonoBehaviour
{
	
	
		private BeatObserver beatObserver;

		[Range (0f,500f)]
		public float blinkDuration=30f;
	// Use this for initialization
		void Start ()
		{
				beatObserver = GetComponent<BeatObserver> ();
				light.enabled = false;
		}
	
		// Update is called once per frame
		void Update ()
		{
				if ((beatObserver.beatMask & SynchronizerData.BeatType.OffBeat) == SynchronizerData.BeatType.OffBeat) {
						StartCoroutine (LightBlink ());
				}
	
	
		}

		IEnumerator LightBlink(){
			
				light.enabled = true;
			
				// blinkDuration is in milliseconds; the default 30 keeps the light on for 0.03 s.
				yield return new WaitForSeconds (blinkDuration / 1000f);
				light.enabled = false; 

		
		}

}
