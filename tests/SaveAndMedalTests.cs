/*
 * Tests for save files and score reporting. A hiscore list is written through SaveManager, read
 * back and deleted, and it is refused when loaded as a different type. A users file that does not
 * exist loads as null, while LevelManager creates a first player and saves it. The other tests fix
 * medal letters against a maximum, the seven-line hiscore text, the per-level high-score rule and
 * localized text falling back to its key.
 */
using Nortetec;
using Xunit;

public class SaveAndMedalTests : EngineTest
{
    [Fact]
    public void SavesRoundTripAndCanBeDeleted()
    {
        var hiscores = new RythmHiscores();
        hiscores.scores.Add(new RythmScore { userName = "Ann", score = 1200 });
        SaveManager.Save("level1_hiscore.save", hiscores);
        Assert.True(SaveManager.ExistSaveData("level1_hiscore.save"));
        RythmHiscores loaded;
        SaveManager.Load("level1_hiscore.save", out loaded);
        Assert.Equal("Ann", loaded.scores[0].userName);
        Assert.Equal(1200, loaded.scores[0].score);
        SaveManager.DeleteSaves("level1_hiscore.save");
        Assert.False(SaveManager.ExistSaveData("level1_hiscore.save"));
        SaveManager.Save("users.save", hiscores);
        RythmUsers users;
        // The file holds a hiscore list, so loading it as RythmUsers is expected to throw
        // SerializationException.
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => SaveManager.Load("users.save", out users));
    }

    [Fact]
    public void MissingSavesGiveNothingAndAFirstPlayer()
    {
        RythmUsers users;
        // The test expects no users.save at its start, so Load leaves users null without throwing.
        SaveManager.Load("users.save", out users);
        Assert.Null(users);
        // Asking for users with none saved creates a user named Player and writes users.save, as
        // the next assertion checks.
        Assert.Equal("Player", LevelManager.GetUsers().currentUser.name);
        Assert.True(SaveManager.ExistSaveData("users.save"));
        string text = "unchanged";
        // No level9 hiscore file exists, so FillHiscores leaves the ref string as it was.
        GameScoreController.FillHiscores("level9", ref text);
        Assert.Equal("unchanged", text);
    }

    [Fact]
    public void MedalsFollowStrictThresholdsOfTheMaximum()
    {
        // With 1000 as the first argument, 901 earns gold but exactly 900 drops to silver, so gold
        // needs strictly more than 90 percent of that value.
        Assert.Equal("(G)", GameScoreController.GetMedal(1000, 901));
        Assert.Equal("(S)", GameScoreController.GetMedal(1000, 900));
        Assert.Equal("(B)", GameScoreController.GetMedal(1000, 700));
        Assert.Equal("(N)", GameScoreController.GetMedal(1000, 500));
        Assert.Equal("BronzeMedal", GameScoreController.GetSpriteNameForMedal("(B)"));
        Assert.Equal("NothingMedal", GameScoreController.GetSpriteNameForMedal("?"));
        Assert.Equal("Gold medal: outstanding!", GameScoreController.GetDescriptionForMedal("(G)"));
        Assert.Equal("No medal this time. Try again!", GameScoreController.GetDescriptionForMedal("(N)"));
    }

    [Fact]
    public void HiscoresListWithoutMedalsShowsAtMostSeven()
    {
        var hiscores = new RythmHiscores();
        for (int i = 0; i < 9; i++) hiscores.scores.Add(new RythmScore { userName = "U" + i, score = 900 - i });
        SaveManager.Save("level1_hiscore.save", hiscores);
        string text = null;
        // The text starts null. FillHiscores writes one "rank. name score" line per entry and
        // stops after seven, so U7 and U8 are left out.
        GameScoreController.FillHiscores("level1", ref text);
        Assert.Equal("1. U0 900\n2. U1 899\n3. U2 898\n4. U3 897\n5. U4 896\n6. U5 895\n7. U6 894\n", text);
    }

    [Fact]
    public void HighScoreNeedsNoStatsOrABetterScore()
    {
        var user = new RythmUser();
        // A user with no stats for the level counts any score, even 0, as a high score. Once
        // maxPoints is 1000, equalling it is not enough, but 1001 is.
        Assert.True(user.IsHighScore("level1", 0));
        user.levelStats["level1"] = new RythmLevelStats { maxPoints = 1000 };
        Assert.False(user.IsHighScore("level1", 1000));
        Assert.True(user.IsHighScore("level1", 1001));
    }

    [Fact]
    public void UnknownTextKeysComeBackAsThemselves()
    {
        Assert.Equal("no.such.key", SLoc.Localize("no.such.key"));
        Assert.Equal("Locked. To unlock this level:\n", SLoc.Localize("locked_description"));
    }
}
