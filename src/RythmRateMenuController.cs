/*
 * Counts app launches in PlayerPrefs and opens the rate menu periodically unless the user opted
 * out; the menu's buttons open the store page or return, saving the opt-out if checked.
 */
using UnityEngine;

public class RythmRateMenuController : MonoBehaviour {
	
	const string TIMES_EXECUTED = "TIMES_EXECUTED";
	const string DONT_SHOW_RATE = "DONT_SHOW_RATE";
	
	public UIToggle checkMark;

    private static bool alreadyCheckedThisSession = false;

    public static void LoadIfApply()
    {
        // The static flag stops later main menu visits in the same session from counting again.
        if (alreadyCheckedThisSession) return;
        alreadyCheckedThisSession = true;

        int times = 0;

        if (PlayerPrefs.HasKey(TIMES_EXECUTED))
        {
            times = PlayerPrefs.GetInt(TIMES_EXECUTED);
        }
        ++times;
		
        PlayerPrefs.SetInt(TIMES_EXECUTED, times);
        PlayerPrefs.Save();
		
        // The launch counter is still incremented and saved after the user opts out.
        if (PlayerPrefs.HasKey(DONT_SHOW_RATE)) return;
		
        // With times counting from 1, this fires on launches 4, 9, 14 and so on.
        if ((times % 5) == 4)
        {
            LevelManager.LoadRateMenu();
        }
    }
	
	public void Rate()
	{
		Application.OpenURL( RhythmBuildSettings.GetStoreUrl() );
	}
	
	public void Return()
	{
		if ( checkMark.value )
		{
			PlayerPrefs.SetInt( DONT_SHOW_RATE, 1);
			PlayerPrefs.Save();
		}


        LevelManager.LoadMainMenu();
	}
}
