/*
 * Free-play setup menu. The user picks a note group from a popup and any of ten interval or chord
 * toggles. Play builds a ChordData of 20 rounds with one Intervals challenge per checked toggle,
 * all sharing the chosen note group, and stores it in the SceneManager's scene info before the
 * game scene loads. The play button stays disabled while no toggle is checked, and CheckMarkChange
 * is the toggles' hook that rechecks it.
 */
using UnityEngine;
using System.Collections.Generic;
using Nortetec.Scene;

public class RythmSelectFreeplayMenuController : MonoBehaviour {

	public UIButton playButton;
	public UIPopupList popUp;
	public UIToggle m3;
	public UIToggle M3;
	public UIToggle J5;
	public UIToggle m7;
	public UIToggle M7;	
	public UIToggle Maj;
	public UIToggle min;
	public UIToggle Maj7;
	public UIToggle min7;
	public UIToggle Dom7;
		
	List< UIToggle > checkmarks = new List< UIToggle >();

	// Use this for initialization
	void Awake () {
		checkmarks.Add( m3 );
		checkmarks.Add( M3 );
		checkmarks.Add( J5 );
		checkmarks.Add( m7 );
		checkmarks.Add( M7 );
		checkmarks.Add( Maj );
		checkmarks.Add( min );
		checkmarks.Add( Maj7 );
		checkmarks.Add( min7 );
		checkmarks.Add( Dom7 );
		for ( int i = 0; i < popUp.items.Count; ++i )
		{
			// Each item is localized in place and the current value is rewritten as well, so the
			// value keeps matching its item for GetNoteGroup's comparison.
			if ( popUp.items[i].Equals( popUp.value ) )
			{
				string s = SLoc.Localize(popUp.items[i]);
				popUp.items [i] = s;
				popUp.value = s;
			}
			else
			{
				popUp.items [i] = SLoc.Localize(popUp.items [i]);
			}
		}

        // Starts disabled whatever the toggles' initial state, until CheckMarkChange runs.
        playButton.isEnabled = false; 
	}
	
	
	void UpdateButton()
	{
		int checked2 = currentValues();
		if ( checked2 <= 0 )
		{
			playButton.isEnabled = false;
		}
		else
		{
			playButton.isEnabled = true;			
		}
	}
	
	private int currentValues()
	{
		int cuantos = 0;
		foreach( UIToggle to in checkmarks ) if ( to.value ) cuantos++;
		
		return cuantos;
	}

	public void Play()
	{
        ChordData data = GetChordData();
        SingletonMonoBehaviour<SceneManager>.instance().sceneInfo.PutInfo<ChordData>(data);
        LevelManager.LoadGame();
	}

	public void Return()
	{
        LevelManager.LoadMainMenu();
	}

	public void CheckMarkChange()
	{
		UpdateButton();
	}

    private ChordData GetChordData()
    {
        ChordData _data = new ChordData();
        _data.rounds = 20;
        NoteGroup notegroup = GetNoteGroup();

        foreach (Interval interval in GetIntervals())
        {
            Intervals intervalChallenge = new Intervals();
            intervalChallenge.interval = interval;
            intervalChallenge.notegroup = notegroup;

            _data.Intervals.Add(intervalChallenge);
        }
        return _data;
    }
    private NoteGroup GetNoteGroup()
    {
    	// The chosen item's position becomes the NoteGroup value, so popup order must match the
    	// enum; if nothing matches, index ends equal to the item count.
    	int index = 0;
        for ( index = 0; index < popUp.items.Count; ++index )
        {
           if ( popUp.items[index].Equals( popUp.value ))
    		{
    			break;
    		}
        }

        return (NoteGroup)index;
    }

    private Interval [] GetIntervals()
    {
        // Order follows the fixed toggle sequence, not the order the user clicked them.
        List<Interval> intervals = new List<Interval>();
        if (m3.value)
        {
            intervals.Add( Interval.i3m );
        }
        if (M3.value)
        {
            intervals.Add( Interval.i3M );
        }
        if (J5.value)
        {
            intervals.Add( Interval.i5p );
        }
        if (m7.value)
        {
            intervals.Add( Interval.i7m );
        }
        if (M7.value)
        {
            intervals.Add( Interval.i7M );
        }
        if (Maj.value)
        {
            intervals.Add( Interval.cM );
        }
        if (min.value)
        {
            intervals.Add( Interval.cm );
        }
        if (Maj7.value)
        {

            intervals.Add( Interval.cM7 );
        }
        if (min7.value)
        {
            intervals.Add( Interval.cm7 );
        }
        if (Dom7.value)
        {
            intervals.Add( Interval.c7 );
        }

        return intervals.ToArray();
    }
}
