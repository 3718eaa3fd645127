/*
 * Translates note names for display according to the saved NoteTranslation setting. The static
 * constructor fills three lookup tables, and dict picks one on every access by reading the setting
 * again. American, or any other value, gives no table. Translate returns its input unchanged when
 * there is no table or the name is not a key.
 */
using System.Collections.Generic;

public class ChordsNoteTranslation
{

    static private Dictionary<string, string> _englishDict;
    static private Dictionary<string, string> _germanDict;
    static private Dictionary<string, string> _latinDict;

    static ChordsNoteTranslation(){

        _latinDict = new Dictionary<string,string>();
        _latinDict["C"] = "Do";
        _latinDict["C#"] = "Do#";
        _latinDict["C#/Db"] = "Do#/Reb";
        _latinDict["D"] = "Re";
        _latinDict["D#"] = "Re#";
        _latinDict["D#/Eb"] = "Re#/Mib";
        _latinDict["E"] = "Mi";
        _latinDict["F"] = "Fa";
        _latinDict["F#"] = "Fa#";
        _latinDict["F#/Gb"] = "Fa#/Solb";
        _latinDict["G"] = "Sol";
        _latinDict["G#"] = "Sol#";
        _latinDict["G#/Ab"] = "Sol#/Lab";
        _latinDict["A"] = "La";
        _latinDict["A#"] = "La#";
        _latinDict["A#/Bb"] = "La#/Sib";
        _latinDict["B"] = "Si";

        _englishDict = new Dictionary<string,string>();
        _englishDict["C"] = "Do";
        _englishDict["C#"] = "Do#";
        _englishDict["C#/Db"] = "Do#/Reb";
        _englishDict["D"] = "Re";
        _englishDict["D#"] = "Re#";
        _englishDict["D#/Eb"] = "Re#/Mib";
        _englishDict["E"] = "Mi";
        _englishDict["F"] = "Fa";
        _englishDict["F#"] = "Fa#";
        _englishDict["F#/Gb"] = "Fa#/Solb";
        _englishDict["G"] = "Sol";
        _englishDict["G#"] = "Sol#";
        _englishDict["G#/Ab"] = "Sol#/Lab";
        _englishDict["A"] = "La";
        _englishDict["A#"] = "La#";
        // The English table differs from the Latin one only for B and A#/Bb.
        _englishDict["A#/Bb"] = "La#/Tib";
        _englishDict["B"] = "Ti";

        _germanDict = new Dictionary<string,string>();
        // The German table covers only these names: B becomes H and A#/Bb becomes A#/B, while
        // names such as C or D pass through Translate unchanged.
        _germanDict["A#"] = "A#";
        _germanDict["A#/Bb"] = "A#/B";
        _germanDict["B"] = "H";

    }

    static private Dictionary<string, string> dict
    {
        get
        {
            switch (ChordsNoteTranslationSetting.GetNoteTranslation())
            {
                case NoteTranslation.English :
                    return _englishDict;
                case NoteTranslation.German:
                    return _germanDict;
                case NoteTranslation.Latin:
                    return _latinDict;
                case NoteTranslation.American:
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Example: with Latin selected, C#/Db becomes Do#/Reb, while a name that is not a key, such as
    /// Cm, is returned as is.
    /// </summary>
    static public string Translate( string s )
    {
        if ( dict == null || !dict.ContainsKey( s ) ) return s;
        return dict[s];
    }


}
