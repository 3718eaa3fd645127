/*
 * Settings menu for note naming: each popup item's position is the NoteTranslation value it
 * selects.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChordSettingsMenuController : MonoBehaviour
{
	public UIPopupList list;
	public UILabel label;

	private Dictionary<string, int> item2Option = new Dictionary<string, int>();
	// Use this for initialization
	void Awake () 
	{
		int currentOption = (int)ChordsNoteTranslationSetting.GetNoteTranslation();
		for ( int i = 0; i < list.items.Count; ++i)
		{
			// Items are localized in place and mapped back to their index, so Change can recover
			// the enum from the shown text.
			list.items[i] = SLoc.Localize(list.items[i]);
			item2Option[list.items[i]] = i;
			if ( i == currentOption )
				list.value = list.items[i];
		}
	}
	
	public void Change()
	{
		int selectedVoice = item2Option[list.value];
		ChordsNoteTranslationSetting.SetNoteTranslation( (NoteTranslation)selectedVoice );
	}
	
	public void Return()
	{
		LevelManager.LoadMainMenu();
	}
}
