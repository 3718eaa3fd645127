using System.Collections.Generic;

/// <summary>
/// An exercise: how many rounds, and the intervals and chords asked. Read from JSON by LitJson, so
/// the field names are the JSON keys.
/// </summary>
public class ChordData
{
    public int rounds;
    public List<Intervals> Intervals = new List<Intervals>();
}

public class Intervals
{
    public Interval interval;
    public NoteGroup notegroup;
}

/// <summary>
/// Intervals (i) and chords (c): m minor, M major, p perfect.
/// </summary>
public enum Interval
{
    i3m,
    i3M,
    i5p,
    i7m,
    i7M,
    cM,
    cm,
    cM7,
    cm7,
    c7
}

/// <summary>
/// The notes an exercise draws from, in the order of the free-play popup's items.
/// </summary>
public enum NoteGroup
{
    Natural,
    Altered,
    All
}
