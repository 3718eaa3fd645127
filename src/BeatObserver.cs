using UnityEngine;
using SynchronizerData;

/// <summary>
/// Beats at the scene's BeatSynchronizer tempo from the moment it announces the music's start. In
/// the frame a beat falls, beatMask holds beatType and OnBeat is raised; in other frames it is None.
/// </summary>
public class BeatObserver : MonoBehaviour
{
    public delegate void BeatAction();
    public event BeatAction OnBeat;

    public BeatType beatType = BeatType.OnBeat;
    [HideInInspector]
    public BeatType beatMask;

    private double nextBeat = -1;
    private double beatInterval;

    // Subscribes in Awake, before any synchronizer's Start announces the start.
    void Awake()
    {
        BeatSynchronizer.OnAudioStart += StartBeats;
    }

    void OnDestroy()
    {
        BeatSynchronizer.OnAudioStart -= StartBeats;
    }

    void StartBeats(double syncTime)
    {
        BeatSynchronizer synchronizer = FindObjectsOfType<BeatSynchronizer>()[0];
        beatInterval = 60.0 / synchronizer.bpm;
        nextBeat = syncTime;
    }

    void Update()
    {
        beatMask = BeatType.None;
        if (nextBeat < 0 || AudioSettings.dspTime < nextBeat)
            return;
        while (nextBeat <= AudioSettings.dspTime)
            nextBeat += beatInterval;
        beatMask = beatType;
        if (OnBeat != null)
            OnBeat();
    }
}
