/*
 * Score screen for the level just played, plus static helpers that grade scores into medals and
 * format the saved hiscore table. Start computes the level's maximum score with ScoreCalculator
 * and fills the table with medal marks and highlighting. It shows the current result with its
 * medal only when that score is positive, then clears LevelManager.currentScore. The strings
 * GetMedal returns serve as prefixes in the text and as the keys of the description and sprite
 * lookups.
 */
using UnityEngine;
using System.Collections.Generic;
using Nortetec;

public class GameScoreController : MonoBehaviour {

	public UILabel scores;
	public UILabel title;
	public UILabel currentPoints;
	public GameObject onlineButton;
	/// <summary>
	/// Marker strings prefixed to names and matched by the switch statements below.
	/// </summary>
	public const string GoldString = "(G)";
	public const string SilverString = "(S)";
	public const string BronzeString = "(B)";
	public const string NothingString = "(N)";

	private int maxScore = 0;

    static Dictionary<string, int> cz;
    static Dictionary<string, int> da;

	// Use this for initialization
	void Start () 
	{
		title.text = LevelManager.currentLevel;
		onlineButton.SetActive(false);



		ScoreCalculator calculator = new ScoreCalculator();
		calculator.CalculateTotalScore(LevelManager.currentLevel);
		maxScore = calculator.GetScore();
		
		string text = scores.text;
		
		FillHiscoresWithMedals( LevelManager.currentLevel, ref text, maxScore, LevelManager.GetUsers().currentUser.name, LevelManager.currentScore );
		scores.text = text;
		
		// Skipped when there is no fresh result, since currentScore is reset to -1 at the end of
		// Start.
		if ( LevelManager.currentScore > 0 )
		{
			string medal = GetMedal( maxScore, LevelManager.currentScore );
			currentPoints.text = medal + LevelManager.currentScore + " " + SLoc.Localize("scoresmenu.pointsdesc") + 
				"\n" + GetDescriptionForMedal( medal );
		}
		
		// Reset so that reopening this screen later shows no current result or highlight.
		LevelManager.currentScore = -1;
	}
	
	public static void FillHiscores( string level, ref string text )
	{
		if ( SaveManager.ExistSaveData( level+"_hiscore.save" ) )
		{
			RythmHiscores hiscores;
			SaveManager.Load<RythmHiscores>( level+"_hiscore.save", out hiscores );
			string s = string.Empty;
			// Lists at most the first seven saved entries in stored order; without a save file,
			// text is left as passed in.
			for ( int i = 0; i < hiscores.scores.Count && i < 7; ++i)
			{
				RythmScore h = hiscores.scores[i];
				string points = string.Format(SLoc.Localize("scoresmenu.points"), (i+1), h.userName, h.score );
				s += points;
			}
			
			text = s;
		}
	}
	
	public static string GetDescriptionForMedal( string medalString )
	{
		switch( medalString )
		{
		case GoldString: return SLoc.Localize("medals.desc.gold");
		case SilverString: return SLoc.Localize("medals.desc.silver");
		case BronzeString: return SLoc.Localize("medals.desc.bronze");
		default: return SLoc.Localize("medals.desc.nothing");
		}
	}
	
	public static string GetSpriteNameForMedal( string medalString )
	{
		switch( medalString )
		{
		case GoldString: return "GoldMedal";
		case SilverString: return "SilverMedal";
		case BronzeString: return "BronzeMedal";
		default: return "NothingMedal";
		}
	}
	
	public static string GetMedal( int maxScore, int score )
	{
		// Thresholds are truncated 90, 70 and 50 percent of maxScore, and the comparisons are
		// strict: with maxScore 1000, a score of 901 is gold, 900 silver, 501 bronze and 500
		// nothing.
		int gold = (int) ( 0.90f * maxScore );
		int silver = (int) ( 0.70f * maxScore );
		int bronze = (int) ( 0.50f * maxScore );
		string s = string.Empty;
		if ( score > gold )
		{
			s += GoldString;
		}
		else if ( score > silver )
		{
			s += SilverString;
		}
		else if ( score > bronze )
		{
			s += BronzeString;
		}
		else
		{
			s += NothingString;
		}
		
		return s;
	}
	
	public static void FillHiscoresWithMedals( string level, ref string text, int maxScore, string userName, int currentScore )
	{
		if ( SaveManager.ExistSaveData( level+"_hiscore.save" ) )
		{
			RythmHiscores hiscores;
			SaveManager.Load<RythmHiscores>( level+"_hiscore.save", out hiscores );
			string s = string.Empty;
			for ( int i = 0; i < hiscores.scores.Count && i < 7; ++i)
			{
				RythmScore h = hiscores.scores[i];
				string medal = GetMedal( maxScore, h.score );
				
				string color = string.Empty;
				string nocolor = string.Empty;
				
				// Highlights rows whose score and user name both match the current result by
				// wrapping them in color tags, so equal duplicate rows are all highlighted.
				if ( currentScore > 0 && h.score == currentScore &&
				    h.userName.Equals( userName )
				    )
				{
					color = "[ffff00]";
					nocolor = "[-]";
				}
				
				string points = color + string.Format(SLoc.Localize("scoresmenu.points"), (i+1), medal + h.userName, h.score )+nocolor;
				s += points;
			}
			
			text = s;
		}
	}

	public void Play()
	{
		LevelManager.LoadGame();
	}
	
	public void SelectLevel()
	{
		LevelManager.LoadSelectLevel();
	}
	
	public void Exit()
	{
		LevelManager.LoadMainMenu();
	}

	public void OnlineScores()
	{
		LevelManager.LoadChallengeMenu();
	}
}
