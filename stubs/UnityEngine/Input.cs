// Stand-in for Unity's engine (UnityEngine): input read from what the host sets for each frame, and
// the immediate-mode GUI (IMGUI) driven by it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        internal static bool nextMouse, mouse, lastMouse;
        internal static Vector3 nextMousePosition;
        internal static Touch[] nextTouches = new Touch[0], currentTouches = new Touch[0];
        internal static char nextCharacter, typedCharacter;

        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get; private set; }

        internal static void Reset()
        {
            nextKeys.Clear();
            keys.Clear();
            lastKeys.Clear();
            nextMouse = mouse = lastMouse = false;
            nextMousePosition = mousePosition = Vector3.zero;
            nextTouches = currentTouches = new Touch[0];
            nextCharacter = typedCharacter = '\0';
        }

        internal static void BeginFrame()
        {
            lastKeys = keys;
            keys = new HashSet<KeyCode>(nextKeys);
            lastMouse = mouse;
            mouse = nextMouse;
            mousePosition = nextMousePosition;
            currentTouches = nextTouches;
            typedCharacter = nextCharacter;
            nextCharacter = '\0';
        }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked here, so any other button always reads false, while Unity also
        /// reports the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouse && !lastMouse; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouse && lastMouse; }
        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
        public static Touch GetTouch(int index) { return currentTouches[index]; }

        /// <summary>The mouse in GUI coordinates: origin at the top left.</summary>
        internal static Vector2 GuiMousePosition()
        {
            return new Vector2(mousePosition.x, Screen.height - mousePosition.y);
        }

        /// <summary>
        /// OnGUI runs for Layout, once for each mouse or key event of the frame, then for Repaint. The
        /// character typed in the frame goes with one key event only.
        /// </summary>
        internal static List<Event> GuiEvents()
        {
            // Only Layout, MouseDown, MouseUp, KeyDown and Repaint events are built. No KeyUp,
            // MouseMove, MouseDrag or ScrollWheel event ever reaches OnGUI, though Unity sends
            // them.
            var types = new List<EventType> { EventType.Layout };
            var keysDown = new List<KeyCode>();
            if (mouse && !lastMouse) types.Add(EventType.MouseDown);
            if (!mouse && lastMouse) types.Add(EventType.MouseUp);
            foreach (KeyCode k in keys)
                if (!lastKeys.Contains(k)) keysDown.Add(k);
            if (keysDown.Count == 0 && typedCharacter != '\0') keysDown.Add(KeyCode.None);
            var events = types.ConvertAll(t => new Event { type = t, mousePosition = GuiMousePosition() });
            for (int i = 0; i < keysDown.Count; i++)
                events.Add(new Event { type = EventType.KeyDown, keyCode = keysDown[i], mousePosition = GuiMousePosition(), character = i == 0 ? typedCharacter : '\0' });
            events.Add(new Event { type = EventType.Repaint, mousePosition = GuiMousePosition() });
            return events;
        }
    }

    public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout, Used }

    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type;
        public Vector2 mousePosition;
        public char character;
        public KeyCode keyCode;
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle(), label = new GUIStyle(), textField = new GUIStyle();
    }

    public class GUIContent
    {
        public string text;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();

        /// <summary>True on a mouse press inside the rect (GUI coordinates).</summary>
        public static bool Button(Rect position, string text, GUIStyle style = null)
        {
            Event e = Event.current;
            // The stub reports the click on the press. Unity's button returns true when the mouse
            // is released over it after being pressed on it.
            if (e == null || e.type != EventType.MouseDown || !position.Contains(e.mousePosition)) return false;
            e.type = EventType.Used;
            return true;
        }

        /// <summary>
        /// Labels and textures draw nothing in this stub.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style = null) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style = null) { }
        public static void DrawTexture(Rect position, Texture image) { }

        /// <summary>Applies the character typed this frame (backspace deletes) and keeps maxLength.</summary>
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style = null)
        {
            Event e = Event.current;
            if (e == null || e.type != EventType.KeyDown || e.character == '\0') return text;
            text = text ?? "";
            // Only backspace and appending at the end are handled. Unity's text field also moves a
            // cursor, selects text and edits in the middle.
            if (e.character == '\b') text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
            else if (text.Length < maxLength) text += e.character;
            e.type = EventType.Used;
            return text;
        }
    }
}
