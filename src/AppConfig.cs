/// <summary>
/// Start-up set-up, run by the main menu.
/// </summary>
public class AppConfig
{
    public static void Init()
    {
        RhythmImporter.Import();
    }
}
