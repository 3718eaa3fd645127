/// <summary>
/// Stores the chosen audio mode in PlayerPrefs as an int and writes Playback as the default on the
/// first read.
/// </summary>
public class RhythmSettings
{

		private const string AUDIO_MODE = "AUDIO_MODE";
		
		/// <summary>
		/// Values count from 0 in declaration order; the settings menu maps popup indices to them,
		/// so order matters.
		/// </summary>
		public enum AudioMode{
			Playback,
			Mute,
			OnlyMetronome,
			Live,
			LivePlayback
		}

		public static AudioMode GetAudioMode(){
				
			if (!UnityEngine.PlayerPrefs.HasKey(AUDIO_MODE)) {
					SetAudioMode(AudioMode.Playback);
			}
			return  (AudioMode) UnityEngine.PlayerPrefs.GetInt(AUDIO_MODE);
				
		}

		public static void SetAudioMode(AudioMode mode){
			UnityEngine.PlayerPrefs.SetInt(RhythmSettings.AUDIO_MODE, (int) mode);
			UnityEngine.PlayerPrefs.Save();
		}

}
