/*
 * Imports users and per-level hiscore saves through SaveManager.Import once per install; a
 * PlayerPrefs flag written at the end makes later calls return immediately.
 */
using UnityEngine;
using Nortetec;

public class RhythmImporter
{
    const string ImportedKey = "RHYTHM_DATA_IMPORTED";

    static public void Import()
    {
        if (PlayerPrefs.HasKey(ImportedKey)) return;
        SaveManager.Import("net.nortetec.rhythm", "nortetec.music.rhythm.teacher", "users.save");
        // Level numbers 1 to 99 are attempted.
        for (int i = 1; i < 100; ++i)
        {
            SaveManager.Import("net.nortetec.rhythm", "nortetec.music.rhythm.teacher", "level" + i + "_hiscore.save");
        }

        PlayerPrefs.SetInt(ImportedKey, 1);
        PlayerPrefs.Save();
    }
}
