using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BeatSynchronizer : MonoBehaviour
{

		public float bpm = 120f;
		public float startDelay = 1f;

		public delegate void AudioStartAction (double syncTime);
		public static event AudioStartAction OnAudioStart;

		/// <summary>
		/// Schedules playback startDelay seconds ahead on the DSP clock and hands listeners that
		/// same start time.
		/// </summary>
		void Start ()
		{
				double initTime = AudioSettings.dspTime;
				audio.PlayScheduled (initTime + startDelay);
				// Only listeners subscribed before this Start runs receive the start time.
				if (OnAudioStart != null) {
						OnAudioStart (initTime + startDelay);
				}
		}
}

namespace SynchronizerData
{
		/// <summary>
		/// Note lengths in quarter notes, whole first after a leading 0. Dotted entries are 1.5
		/// times their plain note, e.g. a dotted half is 2 * 1.5 = 3.
		/// </summary>
		public struct BeatDecimalValues
		{
				static float dottedBeatModifier = 1.5f;
				/*
			whole 	1 - 4
			half 	2 - (1/(2/4))
			quarter 4 - (1/(4/4))
			eight	8 - (1/(8/4))
			16th	16- (1/(16/4))
		
			dotted half  3 - (1/(2/4*dottedBeatModifier))
			dotted quarter 6 - (1/(4/4*dottedBeatModifier))
			dotted eight	
			dotted 16th

		*/
				public static float[] values={0,
				4,                          //whole 
				4 * dottedBeatModifier,     //dotted whole
				2,							//half 	
				2 * dottedBeatModifier,     //dotted half	
				1,							//quarter 
				1 * dottedBeatModifier,     //dotted quarter	
				1/2f,							//eight
				1/2f * dottedBeatModifier,		//dotted eight
				1/4f,							//sixteenth
				1/4f * dottedBeatModifier		//dotted sixteenth
				};
		}
		

}
