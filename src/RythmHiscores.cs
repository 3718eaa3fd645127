using System;
using System.Collections.Generic;

/// <summary>
/// A level's high scores, best first.
/// </summary>
[Serializable]
public class RythmHiscores
{
    public List<RythmScore> scores = new List<RythmScore>();
}

[Serializable]
public class RythmScore
{
    public string userName;
    public int score;
}
