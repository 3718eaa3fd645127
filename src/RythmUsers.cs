using System;
using System.Collections.Generic;

/// <summary>
/// Saved with BinaryFormatter, which keeps currentUser the same object as its entry in users.
/// </summary>
[Serializable]
public class RythmUsers
{
    public List<RythmUser> users = new List<RythmUser>();
    public RythmUser currentUser;
}

[Serializable]
public class RythmUser
{
    public string name;
    public string lastLevelPlayed;
    /// <summary>
    /// Keyed by level id.
    /// </summary>
    public Dictionary<string, RythmLevelStats> levelStats = new Dictionary<string, RythmLevelStats>();

    public bool HasStats(string level)
    {
        return levelStats.ContainsKey(level);
    }

    /// <summary>
    /// True when points beat the user's best on the level, or the level has no best yet.
    /// </summary>
    public bool IsHighScore(string level, int points)
    {
        return !HasStats(level) || points > levelStats[level].maxPoints;
    }
}

[Serializable]
public class RythmLevelStats
{
    public int maxPoints;
}
