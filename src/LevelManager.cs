/*
 * Keeps the current level, its name, tempo and score in static fields, which live outside any
 * scene and so outlast scene loads. It turns each named scene change into a load through the
 * SceneManager singleton and keeps the user list under a single save name.
 */
using UnityEngine;
using Nortetec;
using Nortetec.Scene;

/// <summary>
/// The game's current level and score, the scene names, and the saved user list.
/// </summary>
public static class LevelManager
{
    /// <summary>
    /// The save name that GetUsers reads and SaveUsers writes.
    /// </summary>
    const string UsersSave = "users.save";

    public static string currentLevel;
    public static string currentLevelName;
    public static float currentBpm;
    public static int currentScore;

    public static void LoadMainMenu() { Load("main_menu"); }
    public static void LoadSelectLevel() { Load("select_level"); }
    public static void LoadFreePlaySelect() { Load("freeplay_select"); }
    public static void LoadSettings() { Load("settings"); }
    public static void LoadSelectUser() { Load("select_user"); }
    public static void LoadRateMenu() { Load("rate_menu"); }
    public static void LoadGameScore() { Load("game_score"); }
    public static void LoadGame() { Load("game"); }
    public static void LoadChallengeMenu() { Load("challenge_menu"); }

    static void Load(string scene)
    {
        SingletonMonoBehaviour<SceneManager>.instance().Load(scene);
    }

    public static void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// With no save yet, a user named "Player" is made current and saved.
    /// </summary>
    public static RythmUsers GetUsers()
    {
        RythmUsers users;
        // When nothing is saved under UsersSave, users stays null and the default list below is
        // built.
        SaveManager.Load<RythmUsers>(UsersSave, out users);
        if (users == null)
        {
            users = new RythmUsers();
            RythmUser player = new RythmUser();
            player.name = "Player";
            users.users.Add(player);
            users.currentUser = player;
            // It is saved at once under the name the load reads.
            SaveUsers(users);
        }
        return users;
    }

    public static void SaveUsers(RythmUsers users)
    {
        SaveManager.Save<RythmUsers>(UsersSave, users);
    }
}
