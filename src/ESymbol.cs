/// <summary>
/// Kinds of rhythm symbol.
/// </summary>
public enum ESymbol
{
    Note,
    Silence,
    Tuplet,
    Separator,
    Meter
}
