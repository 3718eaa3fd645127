/*
 * Constant build switches and the store page string used by the rate menu and by locked levels.
 */
using UnityEngine;

public class RhythmBuildSettings {

    public const bool DEBUG = false;
    public const RhythmBuildTarget target = RhythmBuildTarget.GooglePlay;

    static public string GetStoreUrl()
    {
        return "market://details?id=nortetec.music.chord.teacher";
    }

}
