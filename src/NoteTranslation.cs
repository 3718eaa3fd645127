/// <summary>
/// Note naming. The values are stored as ints and match the settings popup's item order.
/// </summary>
public enum NoteTranslation
{
    American,
    English,
    German,
    Latin
}
