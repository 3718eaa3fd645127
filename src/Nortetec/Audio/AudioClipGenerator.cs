/*
 * Builds a mono clip by mixing copies of a source clip at listed times, then plays it on the
 * AudioSource; GenerateClip fills and assigns the clip, and PlayClip schedules it on the DSP
 * clock.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Nortetec.Audio{
	public class AudioClipGenerator:MonoBehaviour{

		private AudioClip clip;
		private AudioClip newClip;
		public AudioSource source;
		private bool playing;

		/// <summary>
		/// Adds an AudioSource if none was assigned and keeps it from playing before a clip is
		/// built.
		/// </summary>
		void Awake(){
			if (source == null) {
				source = gameObject.AddComponent< AudioSource> ();	
			}
			source.playOnAwake = false;
		}

		public void PlayClip(double absoluteStartTime){
			// Once playing is set, later calls return without scheduling again.
			if (playing) {
				return;	
			}
			playing = true;
			source.PlayScheduled (absoluteStartTime);
		}

		public void GenerateClip (AudioClip theClip, List<double> timesInSecs)
		{
			GenerateClip (theClip, timesInSecs, 0);
		}

		public void GenerateClip (AudioClip theClip, List<double> timesInSecs, double offset)
		{
			clip = theClip;
			int channels = clip.channels;
			float[] interleaved = new float[channels * clip.samples];
			clip.GetData (interleaved, 0);
			// The generated clip is mono, so each frame of the source is averaged over its channels.
			float[] theClipData = new float[clip.samples];
			for (int i=0; i<interleaved.Length; i++) {
				// For stereo, interleaved [L0, R0, L1, R1] gives frame 0 = (L0+R0)/2 and frame 1 =
				// (L1+R1)/2.
				theClipData [i / channels] += interleaved [i] / channels;
			}
			
			float oldClipTime = clip.length;
			int frequency = clip.frequency;
			// Room for a full copy starting at the last listed time plus offset: 44100 Hz, a 0.5 s
			// clip and last time 2 s give 110250 samples. The list must not be empty.
			int newClipSamples = (int)(frequency * oldClipTime + frequency * (timesInSecs[timesInSecs.Count-1]+offset));	
			
			float[] newClipData = new float[newClipSamples];
			
			if (newClip == null) {
					newClip = AudioClip.Create ("clip", newClipSamples, 1, frequency, false,false);
			} else {
					
					// On later calls the clip's existing samples are read first, so new copies are
					// mixed over earlier ones.
					newClip.GetData (newClipData, 0);
			}
			
			for (int i=0; i<timesInSecs.Count; i++) {
				Copy (theClipData, newClipData, frequency, timesInSecs [i]+offset - 0);
			}
			
			newClip.SetData (newClipData, 0);
			source.playOnAwake = false;
			source.clip = newClip;
		}

		private void Copy (float[] orig, float[] dst, int sampleRate, double timeSecs)
		{
			// Samples are added to what is there, starting at time times rate (1.5 s at 44100 Hz
			// is index 66150), and stop at the end of either buffer.
			int indexDest = (int)(sampleRate * timeSecs);
			for (int i=0, j=indexDest; i<orig.Length && j<dst.Length; i++, j++) {
				
				dst [j] += orig [i];
					
			}
		}
	}
}
