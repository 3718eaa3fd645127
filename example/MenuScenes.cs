/*
 * Builds each menu scene in code as a tree of GameObjects carrying widgets and one controller, and
 * registers each builder with EngineHost under the scene name the game loads. Small helpers make a
 * named child under a parent, add a component to it, and set a label's text or a popup's items.
 * Each builder fills the controller's fields with the widgets it creates. Buttons the controller
 * needs no field for are only named, and Program presses them by calling the controller method of
 * that name. Wire attaches an OnChange record naming the controller method Program calls after it
 * changes a toggle or popup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu app's scenes, built in code as the scene files would hold them, registered with the
/// engine stand-in under the names the game loads.
/// </summary>
public static class MenuScenes
{
    /// <summary>
    /// Program calls this before loading main_menu; each name here pairs a scene load with one
    /// builder below.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("main_menu", MainMenu);
        EngineHost.RegisterScene("rate_menu", RateMenu);
        EngineHost.RegisterScene("select_level", SelectLevel);
        EngineHost.RegisterScene("game_score", GameScore);
        EngineHost.RegisterScene("freeplay_select", FreeplaySelect);
        EngineHost.RegisterScene("settings", Settings);
        EngineHost.RegisterScene("select_user", SelectUser);
    }

    /// <summary>
    /// A null parent leaves the object at the scene root, which is how every builder starts its
    /// scene.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Each widget gets its own child object named name, so Program's Find can reach it by a path
    /// ending in that name.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component
    {
        return Child(name, parent).AddComponent<T>();
    }

    static UILabel Label(string name, string text, GameObject parent)
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    static UIButton Button(string name, GameObject parent)
    {
        return Add<UIButton>(name, parent);
    }

    /// <summary>
    /// The buttons made here are not kept: a step presses one by calling the controller's public
    /// method of the same name, and the name is also what the disabled check looks for.
    /// </summary>
    static void Buttons(GameObject parent, params string[] names)
    {
        foreach (string name in names) Button(name, parent);
    }

    /// <summary>The handler the scene wires to a widget's change, as its inspector would.</summary>
    static void Wire(Component widget, MonoBehaviour target, string method)
    {
        // The record sits on the widget's own object, where Program looks for it after setting the
        // value. It then invokes method on target by reflection with no arguments.
        OnChange change = widget.gameObject.AddComponent<OnChange>();
        change.target = target;
        change.method = method;
    }

    static UIPopupList Popup(string name, GameObject parent, params string[] items)
    {
        UIPopupList popup = Add<UIPopupList>(name, parent);
        popup.items = new List<string>(items);
        // items[0] becomes the starting value, so at least one item must be passed.
        popup.value = items[0];
        return popup;
    }

    static void MainMenu()
    {
        GameObject root = Child("MainMenu", null);
        Buttons(root, "PlayGame", "PlayFree", "LoadConfig", "ExitGame");
        UIButton selectUser = Button("SelectUser", root);
        UIButton getPro = Button("GetPro", root);
        RythmMainMenuController menu = root.AddComponent<RythmMainMenuController>();
        // The controller's selectUserButton holds the empty Label under SelectUser, not the button
        // itself. getProButton holds GetPro's object.
        menu.selectUserButton = Label("Label", "", selectUser.gameObject);
        menu.getProButton = getPro.gameObject;
    }

    static void RateMenu()
    {
        GameObject root = Child("RateMenu", null);
        Label("Title", "Do you like the game? Rate it!", root);
        Buttons(root, "Rate", "Return");
        UIToggle toggle = Add<UIToggle>("DontShowAgain", root);
        // The toggle's caption is a child label, so it prints as RateMenu/DontShowAgain/Label.
        Label("Label", "Don't show this again", toggle.gameObject);
        root.AddComponent<RythmRateMenuController>().checkMark = toggle;
    }

    static void SelectLevel()
    {
        // The LevelIcon template is built through EngineHost.Asset and handed to the controller as
        // iconPrefab rather than placed in the scene.
        GameObject icon = EngineHost.Asset(() =>
        {
            GameObject prefab = Child("LevelIcon", null);
            Add<UILabel>("LevelLabel", prefab);
            Add<UILabel>("TitleLabel", prefab);
            Add<UISprite>("PreviewSprite", prefab);
            GameObject newLabel = Child("NewLabel", prefab);
            Label("Label", "levelicon.new", newLabel);
            // NewLabel and MedalSprite start inactive, so a copy of the icon shows neither until
            // something activates them.
            newLabel.SetActive(false);
            Add<UISprite>("MedalSprite", prefab).gameObject.SetActive(false);
            return prefab;
        });
        GameObject root = Child("SelectLevel", null);
        // Program's drag: step looks for UICenterOnChild on an icon's parent, so swiping works
        // only for icons placed directly under this Grid.
        UICenterOnChild grid = Add<UICenterOnChild>("Grid", root);
        Button("Back", root);
        RythmSelectLevelController select = root.AddComponent<RythmSelectLevelController>();
        select.iconPrefab = icon;
        select.gridParent = grid;
        select.playButton = Button("LoadLevel", root);
        select.scoresButton = Button("LoadScores", root);
        select.levelDescription = Label("LevelDescription", "", root);
    }

    static void GameScore()
    {
        GameObject root = Child("GameScore", null);
        Buttons(root, "Play", "SelectLevel", "Exit");
        GameScoreController score = root.AddComponent<GameScoreController>();
        score.title = Label("Title", "", root);
        score.scores = Label("Scores", "", root);
        score.currentPoints = Label("CurrentPoints", "", root);
        // Only the object of OnlineScores is kept, while Play, SelectLevel and Exit are pressed by
        // name.
        score.onlineButton = Button("OnlineScores", root).gameObject;
    }

    static void FreeplaySelect()
    {
        GameObject root = Child("FreeplaySelect", null);
        Button("Return", root);
        RythmSelectFreeplayMenuController menu = root.AddComponent<RythmSelectFreeplayMenuController>();
        menu.playButton = Button("Play", root);
        // The three items follow NoteGroup's order: Natural, Altered, All.
        menu.popUp = Popup("NoteGroup", root, "freeplay.notegroup.natural", "freeplay.notegroup.altered", "freeplay.notegroup.all");
        var toggles = new Dictionary<string, UIToggle>();
        // The dictionary's default comparer is case-sensitive, so m3 and M3, or Maj and min, are
        // distinct keys and distinct toggles. Every toggle wires to the same CheckMarkChange
        // handler.
        foreach (string name in new[] { "m3", "M3", "J5", "m7", "M7", "Maj", "min", "Maj7", "min7", "Dom7" })
        {
            toggles[name] = Add<UIToggle>(name, root);
            Wire(toggles[name], menu, "CheckMarkChange");
        }
        // Each field gets the toggle of its own name, so each one is found through the dictionary
        // instead of by position.
        menu.m3 = toggles["m3"]; menu.M3 = toggles["M3"]; menu.J5 = toggles["J5"]; menu.m7 = toggles["m7"];
        menu.M7 = toggles["M7"]; menu.Maj = toggles["Maj"]; menu.min = toggles["min"]; menu.Maj7 = toggles["Maj7"];
        menu.min7 = toggles["min7"]; menu.Dom7 = toggles["Dom7"];
    }

    static void Settings()
    {
        GameObject root = Child("Settings", null);
        Button("Return", root);
        // Each settings row gets its own object and controller, so both rows can have list and
        // label fields and a Change handler without clashing.
        GameObject audio = Child("AudioMode", root);
        RythmSettingsMenuController audioMenu = audio.AddComponent<RythmSettingsMenuController>();
        audioMenu.list = Popup("AudioModePopup", audio, "settings.audiomode.playback", "settings.audiomode.mute",
            "settings.audiomode.metronome", "settings.audiomode.live", "settings.audiomode.liveplayback");
        audioMenu.label = Label("AudioModeGuide", "", audio);
        Wire(audioMenu.list, audioMenu, "Change");
        GameObject notes = Child("NoteNaming", root);
        ChordSettingsMenuController notesMenu = notes.AddComponent<ChordSettingsMenuController>();
        notesMenu.list = Popup("NoteNamingPopup", notes, "settings.notes.american", "settings.notes.english",
            "settings.notes.german", "settings.notes.latin");
        // Unlike AudioModeGuide, this label starts with text, so it prints before any change.
        notesMenu.label = Label("NoteNamingLabel", "Note names", notes);
        Wire(notesMenu.list, notesMenu, "Change");
    }

    static void SelectUser()
    {
        // The UserButton template is kept out of the scene, like the level icon. DeleteButton sits
        // under Sprite, and both carry a UIEventListener.
        GameObject userButton = EngineHost.Asset(() =>
        {
            GameObject prefab = Child("UserButton", null);
            prefab.AddComponent<UIEventListener>();
            Add<UILabel>("Label", prefab);
            GameObject sprite = Child("Sprite", prefab);
            sprite.AddComponent<UISprite>();
            Add<UIEventListener>("DeleteButton", sprite);
            return prefab;
        });
        GameObject root = Child("SelectUser", null);
        Buttons(root, "ButtonAddPressed", "ButtonDeletePressed", "ExitSelectUser");
        SelectUserController select = root.AddComponent<SelectUserController>();
        select.userButtonPrefab = userButton;
        select.scrollview = Add<UIScrollView>("ScrollView", root);
        // The Table lives inside the ScrollView, and the controller gets its object as container.
        select.container = Add<UITable>("Table", select.scrollview.gameObject).gameObject;
        select.createUserWindow = Window("AddUserWindow", "selectuser.add.title", root);
        select.deleteUserWindow = Window("DeleteUserWindow", "selectuser.delete.title", root);
    }

    static GameObject Window(string name, string title, GameObject parent)
    {
        GameObject window = Child(name, parent);
        window.AddComponent<UIPlayAnimation>();
        Label("Title", title, window);
        // It is made inactive after its title is added, so neither the window nor its title is
        // printed or found by steps until something activates it.
        window.SetActive(false);
        return window;
    }
}

/// <summary>
/// A widget's change handler: the method the scene calls on its target when the value changes.
/// </summary>
public class OnChange : MonoBehaviour
{
    /// <summary>
    /// Program calls target.GetType().GetMethod(method) with no arguments, so method must name a
    /// public, parameterless method of target's type.
    /// </summary>
    public MonoBehaviour target;
    public string method;
}
