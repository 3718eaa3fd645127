// Stand-in for Unity's engine (UnityEngine): the data behind rendering and audio. Textures keep their
// pixels and clips their samples; nothing is drawn or played.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Texture2D keeps its colours in a flat array that is allocated on first use, and AudioClip
    /// keeps its samples interleaved by channel. Camera and GUITexture work out their positions
    /// from Screen's static size and their transforms.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    /// <summary>Pixels are stored row by row, the bottom row first, as Unity lays them out.</summary>
    public class Texture2D : Texture
    {
        private Color[] stored;
        public TextureFormat format { get; private set; }

        // Allocated on first use: pools make large textures that may never be filled.
        private Color[] pixels { get { return stored ?? (stored = new Color[width * height]); } }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here, even when wrapMode is Repeat,
            // where Unity would wrap them round.
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public Color[] GetPixels(int miplevel = 0)
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors, int miplevel = 0)
        {
            if (colors.Length != pixels.Length) throw new UnityException("SetPixels: array size mismatch");
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>Reads four bytes a pixel in the texture's format: ARGB32 or RGBA32.</summary>
        public void LoadRawTextureData(byte[] data)
        {
            if (data.Length < pixels.Length * 4) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            // RGB24 and Alpha8 textures are also read at four bytes a pixel here, as RGBA, where
            // Unity reads three bytes and one byte a pixel.
            int alpha = format == TextureFormat.ARGB32 ? 0 : 3, red = format == TextureFormat.ARGB32 ? 1 : 0;
            for (int i = 0; i < pixels.Length; i++)
            {
                int k = i * 4;
                pixels[i] = new Color32(data[k + red], data[k + red + 1], data[k + red + 2], data[k + alpha]);
            }
        }

        /// <summary>
        /// Does nothing here, since there is no GPU copy to update, and makeNoLongerReadable does
        /// not block later reads as it does in Unity.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        public bool LoadImage(byte[] data)
        {
            throw new NotSupportedException("Texture2D.LoadImage is not supported by the Unity stand-in");
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public bool orthographic = true;
        public float orthographicSize = 5f;
        private float fixedAspect;

        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>();
                return Array.Find(all, c => c.enabled && c.tag == "MainCamera") ?? Array.Find(all, c => c.enabled);
            }
        }

        public float aspect
        {
            get { return fixedAspect > 0 ? fixedAspect : (float)Screen.width / Screen.height; }
            set { fixedAspect = value; }
        }

        /// <summary>
        /// Every camera is treated as orthographic here and its rotation is ignored; v.z is simply
        /// added to the camera's z.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int playCount { get; private set; }

        public void Play()
        {
            isPlaying = true;
            playCount++;
        }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public int fontSize;
        public Material material = new Material();
    }

    /// <summary>
    /// Placed as Unity places it: transform.position in viewport units, localScale as a share of the
    /// screen, pixelInset added in pixels.
    /// </summary>
    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture;

        public Rect GetScreenRect()
        {
            Vector3 p = transform.position, s = transform.localScale;
            float w = Screen.width, h = Screen.height;
            return new Rect(p.x * w - s.x * w / 2 + pixelInset.x, p.y * h - s.y * h / 2 + pixelInset.y,
                s.x * w + pixelInset.width, s.y * h + pixelInset.height);
        }

        public bool HitTest(Vector3 screenPosition)
        {
            return GetScreenRect().Contains(screenPosition);
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class AudioClip : Object
    {
        private float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return Create(name, lengthSamples, channels, frequency, false, stream);
        }

        public bool GetData(float[] into, int offsetSamples)
        {
            int start = offsetSamples * channels;
            // A read that runs past the clip's end is cut short here, where Unity wraps it round
            // to the clip's start; SetData below does the same.
            Array.Copy(data, start, into, 0, Math.Max(0, Math.Min(into.Length, data.Length - start)));
            return true;
        }

        public bool SetData(float[] from, int offsetSamples)
        {
            int start = offsetSamples * channels;
            Array.Copy(from, 0, data, start, Math.Max(0, Math.Min(from.Length, data.Length - start)));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        /// <summary>
        /// Stays true until Stop is called, even after the clip would have ended, whereas Unity
        /// clears it when playback finishes.
        /// </summary>
        public bool isPlaying { get; private set; }
        /// <summary>The stand-in's own: the dspTime at which the clip was set to start.</summary>
        public double scheduledTime { get; private set; }

        public void Play()
        {
            PlayScheduled(AudioSettings.dspTime);
        }

        public void PlayScheduled(double time)
        {
            isPlaying = true;
            scheduledTime = time;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
