/*
 * Persists the note naming choice as an int in PlayerPrefs.
 */
using UnityEngine;

public class ChordsNoteTranslationSetting
{

    private const string SETTING_NOTETRANSLATION = "SETTING_NOTETRANSLATION";

    public static NoteTranslation GetNoteTranslation()
    {
        // The first read stores American, so the key exists afterwards and American is the
        // default.
        if ( !PlayerPrefs.HasKey( SETTING_NOTETRANSLATION ) )
        {
            SetNoteTranslation( NoteTranslation.American );
        }
        int number = PlayerPrefs.GetInt( SETTING_NOTETRANSLATION );
        NoteTranslation type = (NoteTranslation)number;
        return type;
    }

    public static void SetNoteTranslation( NoteTranslation note )
    {
        int num = (int)note;
        PlayerPrefs.SetInt( SETTING_NOTETRANSLATION, (int)note );
        // Written to disk at once instead of waiting for PlayerPrefs to save on its own.
        PlayerPrefs.Save();
    }
}
