/*
 * Level selection carousel. Awake creates one icon per JSON text asset under the Resources preview
 * folder and records which LevelDescription each icon's transform shows. Start picks the icon to
 * center first, Update asks the UICenterOnChild to center on it, and each finished centering
 * publishes that level to LevelManager and updates the description and buttons. A level is blocked
 * either by its locked flag or by unmet unlockPoints requirements, which RequirementsDescription
 * both checks and describes.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using LitJson;

public class RythmSelectLevelController : MonoBehaviour {

	public GameObject iconPrefab;
	public UIButton playButton;
	public UIButton scoresButton;

	public UICenterOnChild gridParent;
	public UILabel levelDescription;
	private Transform [] gridChilds;
	private Transform gotoIndex;
	private Transform centered;
	
	Dictionary< Transform, LevelDescription > transform2Description = new Dictionary< Transform, LevelDescription >();

	void Awake()
	{
		List< TextAsset > assets = new List< TextAsset > (Resources.LoadAll<TextAsset>( "preview/" ));

        for (int i = 0; i < assets.Count; ++i)
        {
            TextAsset description = assets[i];
            GameObject choice = NewIcon(description);
            choice.transform.parent = gridParent.transform;
            // Icons are laid out one local unit apart along x, in the order the assets load.
            choice.transform.localPosition = new Vector3(i, 0, 0);
            choice.transform.localScale = new Vector3(1, 1, 1);
        }
	}
	
	private GameObject NewIcon( TextAsset description )
	{
		GameObject o = Instantiate( iconPrefab ) as GameObject;
		LevelDescription levelinfo = JsonMapper.ToObject<LevelDescription>( description.text );
		bool lockedByRequisites = !RequirementsOk( levelinfo );
		
		o.name = levelinfo.id;
		UILabel levelLabel = o.transform.FindChild( "LevelLabel" ).GetComponent<UILabel>();
		levelLabel.text = SLoc.Localize( levelinfo.title );
		UILabel titleLabel = o.transform.FindChild( "TitleLabel" ).GetComponent<UILabel>();
		titleLabel.text = SLoc.Localize( levelinfo.subtitle );

		UISprite preview = o.transform.FindChild( "PreviewSprite" ).GetComponent<UISprite>();
		// Levels with unmet requirements get the locked preview sprite; the locked flag alone
		// keeps the normal preview.
		preview.spriteName = lockedByRequisites ? "preview_locked" : levelinfo.preview;

		// An open level the current user has never played shows the localized new badge; an open
		// level with stats shows the medal for its best points against the level's computed
		// maximum.
		if ( !LevelManager.GetUsers().currentUser.HasStats( levelinfo.id ) &&
		    !lockedByRequisites && !levelinfo.locked )
		{
			GameObject newLabelGo = o.transform.FindChild("NewLabel" ).gameObject;
			newLabelGo.SetActive( true );
            UILabel labelL = newLabelGo.GetComponentInChildren<UILabel>();
            labelL.text = SLoc.Localize(labelL.text);
		}
		else if ( !lockedByRequisites && !levelinfo.locked )
		{
			GameObject medal = o.transform.FindChild("MedalSprite" ).gameObject;
			medal.SetActive( true );
			RythmLevelStats stats = LevelManager.GetUsers().currentUser.levelStats[ levelinfo.id ];
			ScoreCalculator calculator = new ScoreCalculator();
			calculator.CalculateTotalScore(levelinfo.id);
			
			string medalS = GameScoreController.GetMedal( calculator.GetScore(), stats.maxPoints );
			medal.GetComponent< UISprite >().spriteName = GameScoreController.GetSpriteNameForMedal( medalS );
		}

		transform2Description[o.transform] = levelinfo;

		return o;
	}

	// Use this for initialization
	void Start ()
	{
		string lastLevel = LevelManager.GetUsers().currentUser.lastLevelPlayed;
		foreach( Transform t in transform2Description.Keys )
		{
			// Falls back to the first transform the dictionary enumerates when the last played
			// level is absent.
			if ( gotoIndex == null )
				gotoIndex = t;
			
			if ( t.name.Equals(lastLevel) )
			{
				gotoIndex = t;
				break;
			}
		}
		
		gridParent.onFinished += CenteringFinished;

	}
	
	// Update is called once per frame
	void Update () 
	{
		// Centering is requested only when the target changes, not every frame.
		if ( centered != gotoIndex )
		{
			centered = gotoIndex;
			gridParent.CenterOn( gotoIndex );
		}
	}


    void CenteringFinished()
    {
		Transform t = gridParent.centeredObject.transform;

        LevelDescription description = transform2Description[t];
        LevelManager.currentLevel = description.id;
        LevelManager.currentLevelName = description.title;
		LevelManager.currentBpm = description.bpm;
        levelDescription.text = SLoc.Localize(description.description);
		
	    string unlockDescription = RequirementsDescription(description);
		// Play and scores need both no unmet requirement and no locked flag.
		bool show = unlockDescription == null && !description.locked;

        playButton.isEnabled = show;
        scoresButton.isEnabled = show;

        if (string.IsNullOrEmpty(unlockDescription))
        {
            string s = SLoc.Localize(description.description);
            // For locked levels, %url% in the description is replaced by the store string.
            if (description.locked)
            {
                s = s.Replace("%url%", RhythmBuildSettings.GetStoreUrl());
            }
            levelDescription.text = s;
        }
        else
        {
            levelDescription.text = unlockDescription;
        }

    }

	private bool RequirementsOk( LevelDescription levelinfo )
	{
		return RequirementsDescription( levelinfo ) == null;
	}

	private string RequirementsDescription( LevelDescription levelinfo )
	{
		// Null means no requirement is unmet; a level with none listed returns null at once.
		if ( levelinfo.unlockPoints.Count <= 0 ) return null;

		RythmUser currentUser = LevelManager.GetUsers().currentUser;
		
		string s = SLoc.Localize("locked_description");

		bool ret = false;
		foreach( string level in levelinfo.unlockPoints.Keys )
		{
			int points = levelinfo.unlockPoints[level]; 
			// A requirement counts as unmet when the user has no stats for that level or
			// IsHighScore(level, points) returns true; each unmet one appends a localized line
			// naming the level and the points.
			if ( !currentUser.HasStats( level ) || currentUser.IsHighScore( level, points ) )
			{
				ret = true;
				
				s += string.Format( SLoc.Localize("challengemenu.clearneeds"), SLoc.Localize( "levelicon.title." + level ), points );
			}
		}

        return ret ? s : null;
	}

	
	public void LoadLevel()
	{
		LevelManager.LoadGame();
	}

	public void Back()
	{
		LevelManager.LoadMainMenu();
	}

	public void LoadScores()
	{
		LevelManager.LoadGameScore();
	}

}
