using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks texts up in the strings table, the Resources TextAsset "Localization": one key=value a
/// line, with \n standing for a line break.
/// </summary>
public class SLoc
{
    static Dictionary<string, string> table;

    public static string Localize(string key)
    {
        if (table == null)
        {
            table = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>("Localization");
            if (asset != null)
            {
                foreach (string line in asset.text.Split('\n'))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                        table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
        }
        string text;
        // An unknown key comes back as itself.
        if (key == null || !table.TryGetValue(key, out text))
            return key;
        return text;
    }
}
