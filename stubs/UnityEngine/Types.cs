// Stand-in for the Unity engine: value types, assets, audio, input, time, application and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 p, Vector2 q) => new Vector2(p.x + q.x, p.y + q.y);
    }

    public struct Vector3 {
        public float x, y;
        /// <summary>
        /// The z argument is dropped; Unity's Vector3 keeps it.
        /// </summary>
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; }
    }

    public struct Rect {
        public float height;
    }

    public struct Bounds {
        public Vector3 size;
    }

    public static class Mathf {
        public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static float Min(float a, float b) => a < b ? a : b;
    }

    public static class Random {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        /// <summary>
        /// Unity's float Range can return max, but NextDouble is below 1, so this never reaches
        /// max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Debug {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Time {
        /// <summary>
        /// Every frame lasts exactly 1/30 s, so deltaTime is fixed, unlike Unity, where it is
        /// measured.
        /// </summary>
        internal const double step = 1.0 / 30;
        internal static long frames;
        internal static double now => frames * step;
        public static float time => (float)now;
        public static float deltaTime => (float)step;
    }

    public enum KeyCode {
        Backspace, Return, Escape, P, F1, KeypadEnter,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9
    }

    public static class Input {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool click;
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Touch count and every axis read as zero, with no real input behind them.
        /// </summary>
        public static int touchCount => 0;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && click;
        public static float GetAxis(string axisName) => 0f;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath {
            get {
                string p = Environment.GetEnvironmentVariable("LOSTPHONE_DATA");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "LostPhone");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// The index is ignored: the scene built by the last Player.Load is rebuilt at the end of
        /// the frame, while Unity loads the scene with that build index.
        /// </summary>
        public static void LoadLevel(int index) => Engine.reload = true;

        // No renderer here: a blank (black) PNG of the screen size times superSize.
        public static void CaptureScreenshot(string filename, int superSize = 0) {
            int s = Math.Max(1, superSize), w = 540 * s, h = 960 * s;
            var ms = new MemoryStream();
            using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(new byte[(w * 3 + 1) * h]);
            string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(dir);
            using var f = File.Create(filename);
            f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 2;
            Chunk(f, "IHDR", ihdr);
            Chunk(f, "IDAT", ms.ToArray());
            Chunk(f, "IEND", new byte[0]);
        }

        static void BE(byte[] b, int i, uint v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

        static void Chunk(Stream f, string type, byte[] data) {
            var d = new byte[data.Length + 4];
            for (int i = 0; i < 4; i++) d[i] = (byte)type[i];
            data.CopyTo(d, 4);
            uint c = 0xFFFFFFFF;
            foreach (byte x in d) {
                c ^= x;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            var n = new byte[4];
            BE(n, 0, (uint)data.Length); f.Write(n);
            f.Write(d);
            BE(n, 0, ~c); f.Write(n);
        }
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Nothing is stored, unlike Unity, which keeps the value for later reads.
        /// </summary>
        public static void SetInt(string key, int value) { }
    }

    public class AndroidJavaObject : IDisposable {
        public AndroidJavaObject(string className, params object[] args) { }
        /// <summary>
        /// Every call returns the type's default with no Java object behind it.
        /// </summary>
        public T GetStatic<T>(string fieldName) => default;
        public T Call<T>(string methodName, params object[] args) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public abstract class Collider2D : Behaviour {
        internal abstract bool Contains(Vector2 p);
        public bool OverlapPoint(Vector2 point) => Contains(point);
    }

    // The box is centred on the object's position (the sum of anchoredPosition up the parents) plus offset.
    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1f, 1f);
        internal override bool Contains(Vector2 p) {
            Vector2 c = default;
            for (Transform t = transform; t != null; t = t.parent) c += ((RectTransform)t).anchoredPosition;
            return Math.Abs(p.x - c.x) <= size.x / 2 && Math.Abs(p.y - c.y) <= size.y / 2;
        }
    }

    public class Sprite : Object {
        public Bounds bounds;
        public Sprite(string name, float width, float height) {
            _name = name;
            bounds.size = new Vector3(width / 100f, height / 100f, 0f);
        }
    }

    public class AudioClip : Object {
        public float length { get; }
        public AudioClip(string name, float length) { _name = name; this.length = length; }
    }

    public class TextAsset : Object {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    // Time advances while playing (even when the object is hidden); at the clip's end it stops and rewinds.
    public class AudioSource : Behaviour {
        [SerializeField] AudioClip m_Clip;
        public float volume = 1f;
        public float time { get; set; }
        public AudioClip clip { get => m_Clip; set { m_Clip = value; time = 0f; } }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = m_Clip != null;
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; time = 0f; }

        internal void Advance() {
            time += Time.deltaTime;
            if (m_Clip == null || time >= m_Clip.length) Stop();
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) { }
    }
}
