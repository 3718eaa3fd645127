// Stand-in for Unity's engine (UnityEngine): time, screen, logging, application, saved settings,
// resources, input and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Time.Advance moves the shared clock: deltaTime is the step scaled by timeScale, time sums
    /// those scaled steps, and AudioSettings.dspTime moves by the unscaled step. The remaining
    /// classes keep their state in statics or in EngineHost, which the host reads back.
    /// </summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            AudioSettings.dspTime += dt;
        }

        internal static void Reset()
        {
            time = deltaTime = 0;
            timeScale = 1f;
            AudioSettings.dspTime = 0;
        }
    }

    public static class AudioSettings
    {
        public static double dspTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;

        /// <summary>The stand-in's own: the host sets the screen size.</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Debug
    {
        private static void Write(string level, object message)
        {
            string line = level + message;
            lock (EngineHost.log)
            {
                EngineHost.log.Add(line);
                Console.WriteLine(line);
            }
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        /// <summary>The desktop player unless the host sets another (EngineHost.SetPlatform).</summary>
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName { get { return EngineHost.loadedScene; } }

        private static string Folder(string variable, string fallback)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity-standin", fallback);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath { get { return Folder("UNITY_PERSISTENT_DATA_PATH", "nortetec.music.rhythm.teacher"); } }
        public static string streamingAssetsPath { get { return Folder("UNITY_STREAMING_ASSETS_PATH", "StreamingAssets"); } }

        /// <summary>The level is loaded at the end of the frame; an unknown name changes nothing.</summary>
        public static void LoadLevel(string name)
        {
            if (!EngineHost.HasScene(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.\n"
                    + "To add a level to the build settings use the menu File->Build Settings...");
                return;
            }
            EngineHost.RequestLoad(name);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            // Only sets a flag for the host, whereas Unity ends the player here.
            EngineHost.quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL " + url);
            // Records the URL instead of opening it.
            EngineHost.openedUrls.Add(url);
        }
    }

    /// <summary>Kept in a file under persistentDataPath, so a later run reads what an earlier one saved.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Reload()
        {
            values = null;
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void DeleteKey(string key) { Values.Remove(key); }

        /// <summary>
        /// This is the only place the file is written, whereas Unity also saves changed preferences
        /// when the application quits.
        /// </summary>
        public static void Save()
        {
            System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value).ToArray());
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        /// <summary>The stand-in's own: an asset with the given name and bytes.</summary>
        public TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            data = bytes;
        }

        public byte[] bytes { get { return data; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // No Awake or OnEnable is sent here, whereas Unity's CreateInstance calls both.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    /// <summary>
    /// Files under UNITY_RESOURCES_PATH (default: Resources/ beside the assemblies) load as TextAssets;
    /// the host registers other assets with EngineHost.RegisterResource.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, TextAsset> files = new Dictionary<string, TextAsset>();

        private static string Root
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources") : path;
            }
        }

        private static TextAsset FileAsset(string file)
        {
            TextAsset asset;
            if (!files.TryGetValue(file, out asset))
                files[file] = asset = new TextAsset(Path.GetFileNameWithoutExtension(file), System.IO.File.ReadAllBytes(file));
            return asset;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            Object asset;
            if (EngineHost.resources.TryGetValue(path, out asset) && type.IsInstanceOfType(asset)) return asset;
            // A type that cannot hold a TextAsset gives null here unless the host registered it,
            // whereas Unity imports images, audio and other files under Resources as those types.
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string folder = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder)) return null;
            string file = Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : FileAsset(file);
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        /// <summary>Everything in the folder and below it, by name.</summary>
        public static Object[] LoadAll(string path, Type type)
        {
            string prefix = path.TrimEnd('/');
            var found = EngineHost.resources.Where(p => (prefix == "" || p.Key.StartsWith(prefix + "/")) && type.IsInstanceOfType(p.Value))
                .OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value).ToList();
            string folder = Path.Combine(Root, prefix);
            if (type.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    found.Add(FileAsset(file));
            return found.ToArray();
        }
    }

    public class WWW
    {
        /// <summary>
        /// Throws on construction, whereas Unity starts a web request.
        /// </summary>
        public WWW(string url) { throw new NotSupportedException("WWW is not supported by the Unity stand-in"); }
        public void LoadImageIntoTexture(Texture2D texture) { throw new NotSupportedException("WWW is not supported by the Unity stand-in"); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    public sealed class ExecuteInEditMode : Attribute { }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public abstract class PropertyAttribute : Attribute { }

    public sealed class HideInInspector : Attribute { }
    public sealed class SerializeField : Attribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public sealed class MultilineAttribute : PropertyAttribute { }
}
