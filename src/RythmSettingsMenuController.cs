/*
 * Drives a popup whose item order matches AudioMode values: Awake localizes the items and
 * preselects the saved mode, and Change saves the chosen mode and shows its guide text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



	public class RythmSettingsMenuController : MonoBehaviour
	{
		public UIPopupList list;
		public UILabel label;
		private Dictionary<String,int> item2Option=new Dictionary<String, int> ();
		void Awake ()
		{
			int option = (int) RhythmSettings.GetAudioMode();
			for (int i = 0; i < list.items.Count; i++) {
					list.items [i] = SLoc.Localize (list.items [i]);	
					item2Option [list.items [i]] = i;
					if (i == option)
						list.value = list.items [i];
			}

		}

		public void Change ()
		{

				int option = item2Option [list.value];
				// Index 2 shows key settings.audiomode.2.guide and saves OnlyMetronome.
				label.text = SLoc.Localize ("settings.audiomode." + option + ".guide"); 
				RhythmSettings.SetAudioMode ((RhythmSettings.AudioMode) option);
		}
		public void Return(){
			LevelManager.LoadMainMenu ();

		}
	}
