/// <summary>
/// Replaces each label's text, taken as a key, with its localized text.
/// </summary>
public class UILabelLocalization
{
    public static void LocalizeLabels(UILabel[] labels)
    {
        foreach (UILabel label in labels)
            label.text = SLoc.Localize(label.text);
    }
}
