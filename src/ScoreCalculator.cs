using UnityEngine;
using LitJson;

/// <summary>
/// The most a run of a level can score, from the level's exercise in Resources "levels/".
/// </summary>
public class ScoreCalculator
{
    public const int PointsPerRound = 100;

    private int totalScore;

    public void CalculateTotalScore(string level)
    {
        totalScore = 0;
        TextAsset asset = Resources.Load<TextAsset>("levels/" + level);
        if (asset == null)
        {
            Debug.LogWarning("No exercise for level " + level);
            return;
        }
        ChordData data = JsonMapper.ToObject<ChordData>(asset.text);
        totalScore = data.rounds * PointsPerRound;
    }

    public int GetScore()
    {
        return totalScore;
    }
}
