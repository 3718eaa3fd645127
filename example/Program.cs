using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Does Unity's part for the menu app: loads main_menu and plays each argument as one step of the
/// player, then prints what the screen shows.
///   Name or Name:value   presses a button: calls that public method on the scene's controller
///                        (not when the screen shows that button disabled)
///   click:objectName     clicks a list item (its OnClick, which NGUI sends)
///   drag:iconName        swipes the grid until it centres on that icon
///   widget=value         sets a toggle or a popup and calls the handler the scene wires to it
/// </summary>
public static class Program
{
    const int FramesPerStep = 5;

    public static int Main(string[] args)
    {
        MenuScenes.Register();
        Application.LoadLevel("main_menu");
        EngineHost.Frames(FramesPerStep);
        Print();
        foreach (string step in args)
        {
            Console.WriteLine("> " + step);
            try { Play(step); }
            catch (Exception e) when (e is ArgumentException || e is FormatException) { Console.WriteLine(e.Message); }
            EngineHost.Frames(FramesPerStep);
            Print();
            if (EngineHost.quitRequested) break;
        }
        return 0;
    }

    public static void Play(string step)
    {
        int eq = step.IndexOf('=');
        if (step.StartsWith("click:"))
        {
            Find(step.Substring(6)).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
        else if (step.StartsWith("drag:"))
        {
            Transform icon = Find(step.Substring(5)).transform;
            UICenterOnChild grid = icon.parent == null ? null : icon.parent.GetComponent<UICenterOnChild>();
            if (grid == null) throw new ArgumentException(icon.name + " is not in a grid to swipe");
            grid.CenterOn(icon);
        }
        else if (eq > 0)
        {
            GameObject widget = Find(step.Substring(0, eq));
            string value = step.Substring(eq + 1);
            UIPopupList popup = widget.GetComponent<UIPopupList>();
            if (widget.GetComponent<UIToggle>() != null) widget.GetComponent<UIToggle>().value = bool.Parse(value);
            else if (popup == null) throw new ArgumentException(widget.name + " is neither a toggle nor a popup");
            else if (!popup.items.Contains(value)) throw new ArgumentException(widget.name + " has no item " + value);
            else popup.value = value;
            OnChange change = widget.GetComponent<OnChange>();
            if (change != null) change.target.GetType().GetMethod(change.method).Invoke(change.target, null);
        }
        else
        {
            string[] parts = step.Split(new[] { ':' }, 2);
            // NGUI sends no click from a disabled button.
            if (Object.FindObjectsOfType<UIButton>().Any(b => b.name == parts[0] && !b.isEnabled))
            {
                Console.WriteLine(parts[0] + " is disabled");
                return;
            }
            foreach (MonoBehaviour controller in Object.FindObjectsOfType<MonoBehaviour>())
            {
                // The scene's own controllers: not the singletons kept across loads.
                if (controller.GetType().Assembly != typeof(LevelManager).Assembly || EngineHost.KeptOnLoad(controller.gameObject)) continue;
                MethodInfo method = controller.GetType().GetMethods()
                    .FirstOrDefault(m => m.Name == parts[0] && m.GetParameters().Length == parts.Length - 1);
                if (method == null) continue;
                method.Invoke(controller, parts.Skip(1).ToArray());
                return;
            }
            Console.WriteLine("No button " + parts[0] + " in this scene");
        }
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    /// <summary>The active object whose path is, or ends with, the given name.</summary>
    static GameObject Find(string name)
    {
        Transform found = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => Path(t) == name || Path(t).EndsWith("/" + name));
        if (found == null) throw new ArgumentException("Nothing named " + name + " on the screen");
        return found.gameObject;
    }

    static int urlsShown;

    public static void Print()
    {
        Console.WriteLine("[" + EngineHost.loadedScene + "]");
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            GameObject go = t.gameObject;
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && label.text != "") Console.WriteLine("  " + Path(t) + ": " + label.text.TrimEnd('\n').Replace("\n", "\n    "));
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null && sprite.spriteName != null) Console.WriteLine("  " + Path(t) + ": <" + sprite.spriteName + ">");
            if (go.GetComponent<UIButton>() != null) Console.WriteLine("  (" + go.name + (go.GetComponent<UIButton>().isEnabled ? ")" : ": disabled)"));
            if (go.GetComponent<UIToggle>() != null) Console.WriteLine("  [" + go.name + "=" + go.GetComponent<UIToggle>().value + "]");
            UIPopupList popup = go.GetComponent<UIPopupList>();
            if (popup != null) Console.WriteLine("  [" + go.name + "=" + popup.value + " | " + string.Join(", ", popup.items.ToArray()) + "]");
        }
        for (; urlsShown < EngineHost.openedUrls.Count; urlsShown++) Console.WriteLine("  opened " + EngineHost.openedUrls[urlsShown]);
        if (EngineHost.quitRequested) Console.WriteLine("  quit");
    }
}
