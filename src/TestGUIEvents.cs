/*
 * Debug helper that logs each mouse press seen in OnGUI with the milliseconds elapsed on a shared
 * static Stopwatch started in Start. It also plays the sound player when one is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class TestGUIEvents : MonoBehaviour
{

	public LiveSoundPlayer soundPlayer;
	public UILabel debugLabel;
	
	private List<string> logs = new List<string>();

	public static Stopwatch watch = new Stopwatch();
	
	// Use this for initialization
	void Start ()
	{
		watch.Start();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnGUI()
	{
		// Layout and Repaint events arrive repeatedly each frame and are skipped, so only input
		// events reach the check below.
		if ((Event.current.type ==  EventType.Layout) || (Event.current.type ==  EventType.Repaint))
        {
            return;
        }
        if (Event.current.type ==  EventType.MouseDown)
		{
			DoTick("OnGUI");
			if (soundPlayer != null)
				soundPlayer.Play();
		}


	}

	public void DoTick( string id )
	{
		Log( id + " mousedown:" + watch.ElapsedMilliseconds );
	}
	private void Log( string log )
	{

		// Without a label nothing is stored; otherwise only the newest 10 entries are kept and the
		// whole label is rewritten.
		if ( debugLabel == null ) return;

		logs.Add( log );
		if ( logs.Count > 10 )
		{
			logs.RemoveAt( 0 );
		}

		string logsString = string.Empty;
		foreach ( string s in logs )
		{
			logsString = logsString + s + "\n";
		}
		debugLabel.text = logsString;

	}
}
