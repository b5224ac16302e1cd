// Stand-in for the rest of UnityEngine the game touches: Time, Screen, Input, IMGUI events and
// GUI.Button, Application, SystemInfo, Debug, AudioSource, renderers and materials, the physics and
// particle types its signatures name, and the Android bridge (AndroidJavaClass/AndroidJavaObject).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float time { get; private set; }

        internal static void Advance()
        {
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = 0f;
            time = 0f;
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    public static class Screen
    {
        public static int width { get { return 750; } }
        public static int height { get { return 1334; } }
        public static ScreenOrientation orientation { get { return ScreenOrientation.Portrait; } }
    }

    public static class Input
    {
        // In pixels from the bottom left of the screen.
        public static Vector3 mousePosition;
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseDrag = 3,
        Repaint = 7,
    }

    public class Event
    {
        public EventType type;
        // In pixels from the top left of the screen, as IMGUI counts.
        public Vector2 mousePosition;

        public static Event current { get; internal set; }
    }

    public static class GUI
    {
        // The buttons drawn by the last Repaint pass, for the host's dump.
        public static readonly List<string> DrawnButtons = new List<string>();

        // True on the MouseUp event inside the button.
        public static bool Button(Rect position, string text)
        {
            Event e = Event.current;
            if (e == null)
                return false;
            if (e.type == EventType.Repaint)
                DrawnButtons.Add(string.Format("[{0}] at {1:F0},{2:F0} size {3:F0}x{4:F0}", text.Replace("\n", " "), position.x, position.y, position.width, position.height));
            return e.type == EventType.MouseUp && position.Contains(e.mousePosition);
        }
    }

    public static class Application
    {
        static string dataPath;

        public static bool isPlaying { get { return true; } }
        public static string identifier { get { return "com.example.slidingcat"; } }

        // The host's data folder for this app; tests point it at a folder of their own.
        public static string persistentDataPath
        {
            get { return dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), identifier); }
            set { dataPath = value; }
        }
    }

    public static class SystemInfo
    {
        // Stable for this machine and user, as on a device.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    // Unity's numbers: the save file stores them.
    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        Unknown = 42,
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }
    }

    // Keeps the state the sound device would have: a music clip plays until paused; each one-shot
    // is logged with its clip and volume.
    public class AudioSource : Behaviour
    {
        bool paused;

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            paused = false;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                isPlaying = false;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                isPlaying = true;
            }
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Debug.Log("AudioSource.PlayOneShot " + clip.name + " " + volumeScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public int renderQueue;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public bool HasProperty(string name)
        {
            return colors.ContainsKey(name);
        }

        public Color GetColor(string name)
        {
            Color color;
            return colors.TryGetValue(name, out color) ? color : Color.clear;
        }

        public void SetColor(string name, Color color)
        {
            colors[name] = color;
        }
    }

    public class Renderer : Component
    {
        Material current;
        bool instanced;

        // Once material was read, the renderer uses its own copy and sharedMaterial is that copy.
        public Material sharedMaterial
        {
            get { return current; }
            set
            {
                current = value;
                instanced = false;
            }
        }

        public Material material
        {
            get
            {
                if (!instanced && current != null)
                {
                    current = new Material(current);
                    instanced = true;
                }
                return current;
            }
        }
    }

    public class ParticleSystem : Component
    {
    }

    public class MeshFilter : Component
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
    }

    public class RenderTexture : Texture
    {
    }

    // The Android side of the bridge: the activity gets the calls UnityPlugin_Android makes; each
    // is logged and kept.
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();

        static AndroidJavaObject()
        {
            Engine.Resetting += () => Calls.Clear();
        }

        protected readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            string call = methodName + "(" + string.Join(", ", args) + ")";
            Calls.Add(call);
            Debug.Log(className + "." + call);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        // UnityPlayer.currentActivity: the activity of this player.
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return (T)new AndroidJavaObject(className + "." + fieldName);
        }
    }
}
