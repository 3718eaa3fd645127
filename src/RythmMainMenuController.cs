/*
 * Main menu. Awake runs the rate-prompt check first, and Start initializes the app config, hides
 * the pro button and shows the current user's name. The public methods are button handlers that
 * switch scenes or open the store.
 */
using UnityEngine;

public class RythmMainMenuController : MonoBehaviour
{

    public UILabel selectUserButton;
    public GameObject getProButton;

    void Awake()
    {
        // Counted at most once per session; see RythmRateMenuController.
        RythmRateMenuController.LoadIfApply();
    }

    // Use this for initialization
    void Start()
    {
        AppConfig.Init();

        getProButton.SetActive(false);

        RythmUsers users = LevelManager.GetUsers();

        selectUserButton.text = SLoc.Localize("mainmenu.user") + users.currentUser.name;
    }

    public void PlayGame()
    {
        LevelManager.LoadSelectLevel();
    }

    public void PlayFree()
    {
        LevelManager.LoadFreePlaySelect();
    }


    public void LoadConfig()
    {
        LevelManager.LoadSettings();
    }

    public void SelectUser()
    {
        LevelManager.LoadSelectUser();
    }

    public void ExitGame()
    {
        LevelManager.ExitGame();
    }

    public void GetPro()
    {
        Application.OpenURL("market://details?id=nortetec.music.rhythm.teacher");
    }
}
