/*
 * Plays the menu scenes end to end. Tests save users or scores through LevelManager and
 * SaveManager, load a scene, act through Step, and read labels, buttons and the loaded scene name.
 * Launch runs the example program as a separate process for each launch, so state kept across app
 * starts, such as the rating prompt, lives only in the save folder. GameSceneReader plays the game
 * scene to capture what free play hands over.
 */
using System.Diagnostics;
using System.IO;
using Nortetec;
using Nortetec.Scene;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
    static RythmUsers SaveUsers(params string[] names)
    {
        // The last name given becomes the current user.
        var users = new RythmUsers();
        foreach (string name in names) users.users.Add(new RythmUser { name = name });
        users.currentUser = users.users[names.Length - 1];
        LevelManager.SaveUsers(users);
        return users;
    }

    [Fact]
    public void MainMenuGreetsTheSavedUserAndLeadsToEachMenu()
    {
        SaveUsers("Player", "Ann");
        Load("main_menu");
        Assert.Equal("User: Ann", Find<UILabel>("Label").text);
        Assert.Null(Find<UIButton>("GetPro"));
        Step("PlayGame");
        Step("Back");
        Assert.Equal("main_menu", EngineHost.loadedScene);
        Step("PlayFree");
        Assert.Equal("freeplay_select", EngineHost.loadedScene);
        Step("Return");
        // GetPro opens exactly one store link and ExitGame requests a quit, both recorded by
        // EngineHost.
        Step("GetPro");
        Step("ExitGame");
        Assert.Equal(new[] { "market://details?id=nortetec.music.rhythm.teacher" }, EngineHost.openedUrls.ToArray());
        Assert.True(EngineHost.quitRequested);
    }

    /// <summary>Each launch is a new run of the example, as a player starts the app.</summary>
    static string Launch(string dataPath, params string[] steps)
    {
        // Each call starts a fresh mono process running Example.exe with the steps as arguments.
        // App state carries between launches only through the save folder named by the environment
        // variable.
        var start = new ProcessStartInfo("mono", "Example.exe " + string.Join(" ", steps))
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            WorkingDirectory = System.AppDomain.CurrentDomain.BaseDirectory
        };
        start.EnvironmentVariables["UNITY_PERSISTENT_DATA_PATH"] = dataPath;
        using (Process p = Process.Start(start))
        {
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }

    static string FirstScreen(string output)
    {
        // Scene names print in square brackets, so the first such line is the scene the launch
        // opened on.
        return System.Array.Find(output.Split('\n'), line => line.StartsWith("["));
    }

    [Fact]
    public void FourthAndNinthLaunchAskForARatingUntilTicked()
    {
        // Launches 4 and 9 open the rating menu. Ticking DontShowAgain on the ninth keeps it away
        // for launches 10 to 14.
        for (int i = 1; i <= 3; i++) Assert.Equal("[main_menu]", FirstScreen(Launch(dataPath)));
        // Rate opens the store page and Return leaves without ticking, so the prompt comes back
        // later.
        string fourth = Launch(dataPath, "Rate", "Return");
        Assert.Equal("[rate_menu]", FirstScreen(fourth));
        Assert.Contains("opened market://details?id=nortetec.music.chord.teacher", fourth);
        for (int i = 5; i <= 8; i++) Assert.Equal("[main_menu]", FirstScreen(Launch(dataPath)));
        Assert.Equal("[rate_menu]", FirstScreen(Launch(dataPath, "DontShowAgain=true", "Return")));
        for (int i = 10; i <= 14; i++) Assert.Equal("[main_menu]", FirstScreen(Launch(dataPath)));
    }

    [Fact]
    public void OlderAppUsersAreImportedOnce()
    {
        // Users are saved under a sibling folder named for the older app, then the data path is
        // pointed back at this app's folder.
        string older = Path.Combine(root, "net.nortetec.rhythm");
        Environment("UNITY_PERSISTENT_DATA_PATH", older);
        SaveUsers("Old");
        Environment("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Load("main_menu");
        Assert.Equal("User: Old", Find<UILabel>("Label").text);
        // The import leaves an imported marker. With the marker present, deleting users.save and
        // rerunning AppConfig.Init does not import again.
        Assert.True(SaveManager.ExistSaveData("users.save.imported"));
        SaveManager.DeleteSaves("users.save");
        AppConfig.Init();
        Assert.False(SaveManager.ExistSaveData("users.save"));
    }

    static void Environment(string name, string value)
    {
        System.Environment.SetEnvironmentVariable(name, value);
    }

    [Fact]
    public void LevelSelectUnlocksByPointsAndCentresOnTheLastLevel()
    {
        RythmUsers users = SaveUsers("Player");
        Load("select_level");
        // While locked, the level shows the locked preview and its requirement text, and LoadLevel
        // leaves the scene where it is.
        Assert.Equal("preview_locked", FindIn("level2", "PreviewSprite"));
        Assert.Equal("Locked. To unlock this level:\n- score 1500 points in Thirds\n", RequirementsText("level2"));
        Step("LoadLevel");
        Assert.Equal("select_level", EngineHost.loadedScene);

        // 1600 clears the 1500 needed for level2 and earns a silver medal. lastLevelPlayed makes
        // level2 the selected level, with its bpm of 80.5.
        users.currentUser.levelStats["level1"] = new RythmLevelStats { maxPoints = 1600 };
        users.currentUser.lastLevelPlayed = "level2";
        LevelManager.SaveUsers(users);
        Load("select_level");
        Assert.Equal("preview_level2", FindIn("level2", "PreviewSprite"));
        Assert.Equal("SilverMedal", FindIn("level1", "MedalSprite"));
        Assert.Equal("level2", LevelManager.currentLevel);
        Assert.Equal(80.5f, LevelManager.currentBpm);
        Assert.True(Find<UIButton>("LoadLevel").isEnabled);
        Assert.Equal("Tell major chords from minor chords.", Find<UILabel>("LevelDescription").text);
        Step("LoadScores");
        Assert.Equal("game_score", EngineHost.loadedScene);
    }

    static string FindIn(string icon, string child)
    {
        return Find<Transform>(icon).transform.Find(child).GetComponent<UISprite>().spriteName;
    }

    static string RequirementsText(string level)
    {
        // Dragging to a level selects it. A locked level disables LoadLevel and shows its
        // requirements in the description label.
        Step("drag:" + level);
        Assert.False(Find<UIButton>("LoadLevel").isEnabled);
        return Find<UILabel>("LevelDescription").text;
    }

    [Fact]
    public void ScoreScreenListsTopScoresWithMedalsAndHighlightsTheRun()
    {
        SaveUsers("Ann");
        var hiscores = new RythmHiscores();
        // Eight saved scores, of which the screen lists seven.
        foreach (int points in new[] { 1900, 1500, 1200, 900, 800, 700, 600, 500 })
            hiscores.scores.Add(new RythmScore { userName = "Ann", score = points });
        SaveManager.Save("level1_hiscore.save", hiscores);
        LevelManager.currentLevel = "level1";
        LevelManager.currentScore = 1500;
        Load("game_score");
        string[] lines = Find<UILabel>("Scores").text.TrimEnd('\n').Split('\n');
        Assert.Equal(7, lines.Length);
        Assert.Equal("1. (G)Ann 1900", lines[0]);
        // This run's 1500 matches the second entry, so that line opens with a yellow colour tag,
        // which the next line closes with [-]. Medals show as (G), (S) and (B).
        Assert.Equal("[ffff00]2. (S)Ann 1500", lines[1]);
        Assert.Equal("[-]3. (B)Ann 1200", lines[2]);
        Assert.Equal("(S)1500 points\nSilver medal: very good.", Find<UILabel>("CurrentPoints").text);
        // The score screen clears the current score to -1 once it has shown it.
        Assert.Equal(-1, LevelManager.currentScore);
    }

    /// <summary>Stands in for the game scene, which is not among these scripts: it reads what it was handed.</summary>
    class GameSceneReader : MonoBehaviour
    {
        public static ChordData received;
        /// <summary>
        /// Start reads the ChordData that the scene manager carried into this scene.
        /// </summary>
        void Start() { received = SingletonMonoBehaviour<SceneManager>.instance().sceneInfo.GetInfo<ChordData>(); }
    }

    [Fact]
    public void FreePlayHandsTheChosenExerciseToTheGame()
    {
        EngineHost.RegisterScene("game", () => new GameObject("Game").AddComponent<GameSceneReader>());
        Load("freeplay_select");
        Assert.False(Find<UIButton>("Play").isEnabled);
        // Play stays disabled until choices are made. J5 and Dom7 with the Sharps and flats group
        // arrive as i5p and c7, each NoteGroup.Altered, over 20 rounds.
        Step("J5=true");
        Step("Dom7=true");
        Step("NoteGroup=Sharps and flats");
        Assert.True(Find<UIButton>("Play").isEnabled);
        Step("Play");
        Assert.Equal("game", EngineHost.loadedScene);
        ChordData data = GameSceneReader.received;
        Assert.Equal(20, data.rounds);
        Assert.Equal(new[] { Interval.i5p, Interval.c7 }, data.Intervals.ConvertAll(i => i.interval).ToArray());
        Assert.All(data.Intervals, i => Assert.Equal(NoteGroup.Altered, i.notegroup));
    }

    [Fact]
    public void AudioModeIsShownSavedAndExplained()
    {
        RhythmSettings.SetAudioMode(RhythmSettings.AudioMode.Live);
        Load("settings");
        Assert.Equal("Live", Find<UIPopupList>("AudioModePopup").value);
        // Choosing from the popup saves the mode at once and swaps the guide text.
        Step("AudioModePopup=Only metronome");
        Assert.Equal("Only the metronome sounds.", Find<UILabel>("AudioModeGuide").text);
        Assert.Equal(RhythmSettings.AudioMode.OnlyMetronome, RhythmSettings.GetAudioMode());
    }

    [Fact]
    public void NoteNamingIsSavedAndTranslatesNames()
    {
        Load("settings");
        // With default naming B stays B. The German choice gives H, shortens A#/Bb to A#/B and
        // leaves C alone, and the last naming gives Si.
        Assert.Equal("B", ChordsNoteTranslation.Translate("B"));
        Step("NoteNamingPopup=C D E F G A H");
        Assert.Equal(NoteTranslation.German, ChordsNoteTranslationSetting.GetNoteTranslation());
        Assert.Equal("H", ChordsNoteTranslation.Translate("B"));
        Assert.Equal("A#/B", ChordsNoteTranslation.Translate("A#/Bb"));
        Assert.Equal("C", ChordsNoteTranslation.Translate("C"));
        Step("NoteNamingPopup=Do Re Mi Fa Sol La Si");
        Assert.Equal("Si", ChordsNoteTranslation.Translate("B"));
    }

    [Fact]
    public void UsersAreAddedSelectedAndDeleted()
    {
        Load("select_user");
        Step("ButtonAddPressed");
        Assert.Equal("New user name", Find<UILabel>("Title").text);
        // AddUser adds without switching the current user. Clicking a name selects it, and adding
        // an existing name selects that user without making a duplicate.
        Step("AddUser:Ann");
        Step("ButtonAddPressed");
        Assert.Null(Find<UILabel>("Title"));
        Assert.Equal("Player", LevelManager.GetUsers().currentUser.name);
        Step("click:Ann");
        Assert.Equal("Ann", LevelManager.GetUsers().currentUser.name);
        Step("AddUser:Player");
        Assert.Equal(2, LevelManager.GetUsers().users.Count);
        Assert.Equal("Player", LevelManager.GetUsers().currentUser.name);
        // Deleting takes three steps: the row's delete button, the confirm button, then DoDelete.
        // The row's object goes too.
        Step("click:Ann/Sprite/DeleteButton");
        Step("ButtonDeletePressed");
        Step("DoDelete");
        Assert.Equal(new[] { "Player" }, LevelManager.GetUsers().users.ConvertAll(u => u.name).ToArray());
        Assert.Null(Find<Transform>("Ann"));
        Step("ExitSelectUser");
        Assert.Equal("main_menu", EngineHost.loadedScene);
    }

    [Fact]
    public void BackReturnsToThePreviousSceneAndQuitsAtTheRoot()
    {
        // The scene manager keeps a history: Back from select_level returns to main_menu, and Back
        // with nothing before it requests a quit.
        SceneManager scenes = SingletonMonoBehaviour<SceneManager>.instance();
        scenes.Load("main_menu");
        EngineHost.Frame();
        scenes.Load("select_level");
        EngineHost.Frame();
        scenes.Back();
        EngineHost.Frame();
        Assert.Equal("main_menu", EngineHost.loadedScene);
        Assert.False(EngineHost.quitRequested);
        scenes.Back();
        Assert.True(EngineHost.quitRequested);
    }
}
