// Stand-in for the Unity engine (not the engine itself): time, input, logging, settings, saved prefs,
// the animator, sound, sprites and the other small components that the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Simulated: one frame is 1 / Application.targetFrameRate (30 while unset).</summary>
        public static float deltaTime
        {
            // Unity reports the measured time of the previous frame instead of a fixed value.
            get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); }
        }

        public static float time
        {
            get { return (float)Engine.now; }
        }
    }

    public enum KeyCode
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>The player's input for the current frame, set by the host and cleared after it.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static bool mouseDown;
        static bool mouseUp;

        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is tracked; Unity also reports the right and middle buttons.
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static void ReleaseKeys(params KeyCode[] keys)
        {
            keysUp.UnionWith(keys);
        }

        public static void PressMouse(Vector3 position)
        {
            mousePosition = position;
            mouseDown = true;
        }

        public static void ReleaseMouse(Vector3 position)
        {
            mousePosition = position;
            mouseUp = true;
        }

        internal static void EndFrame()
        {
            keysUp.Clear();
            mouseDown = false;
            mouseUp = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>No browser here: prints the address that would be opened.</summary>
        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Console.WriteLine("OpenURL: " + url);
        }

        public static string LastOpenedURL { get; private set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    /// <summary>Saved in a JSON file: PLAYERPREFS_FILE, else PlayerPrefs.json in the working folder.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps prefs in a platform store and writes them at quit or on Save; here each call
        /// reads the file, each set writes it, and only ints are kept.
        /// </summary>
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";

        static Dictionary<string, int> Load()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
        }

        static void Save(Dictionary<string, int> prefs)
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static bool HasKey(string key)
        {
            return Load().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Load().TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Load();
            prefs[key] = value;
            Save(prefs);
        }

        public static void DeleteAll()
        {
            Save(new Dictionary<string, int>());
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public struct AnimatorStateInfo
    {
        public float length;
        public float normalizedTime;
    }

    /// <summary>
    /// Records the triggers it is given. Its clip starts when its object is activated; each of its
    /// events calls the named method on the object's scripts once the clip has run for the event's time.
    /// </summary>
    public class Animator : Component
    {
        public List<string> triggers = new List<string>();
        public List<AnimationEvent> events = new List<AnimationEvent>();
        double clipStart;
        double lastTrigger;
        int eventsFired;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            lastTrigger = Engine.now;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // Gives seconds since the last trigger or enable with length fixed at 1, where Unity
            // gives the playing clip's real length and progress.
            return new AnimatorStateInfo { length = 1f, normalizedTime = (float)(Engine.now - lastTrigger) };
        }

        internal override void EngineEnable()
        {
            clipStart = Engine.now;
            lastTrigger = Engine.now;
            eventsFired = 0;
        }

        internal override void EngineTick()
        {
            while (eventsFired < events.Count && gameObject.activeInHierarchy && Engine.now - clipStart >= events[eventsFired].time - 1e-6)
            {
                gameObject.SendMessage(events[eventsFired++].functionName);
            }
        }
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying never turns false here; in Unity it does once the clip ends.
            isPlaying = true;
        }
    }

    public class Collider2D : Component
    {
    }

    public class CanvasGroup : Component
    {
        public bool blocksRaycasts = true;
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    /// <summary>A named image; the art itself is not drawn here.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored; Unity uses them to cut the sprite from the texture.
            return new Sprite { texture = texture, name = texture == null ? null : texture.name };
        }
    }

    /// <summary>Reads a file: address (no network here); the texture is named after the file.</summary>
    public class WWW : AsyncOperation
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file:") ? url.Substring(5).TrimStart('/') : url;
            if (url.StartsWith("file:///"))
            {
                path = "/" + path;
            }
            // Only file: addresses are read; any other address gives empty bytes, where Unity
            // would download it.
            bytes = url.StartsWith("file:") && File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            texture = new Texture2D(0, 0) { name = Path.GetFileNameWithoutExtension(path) };
            isDone = true;
        }

        public byte[] bytes { get; }
        public Texture2D texture { get; }
    }

    public class Material : Object
    {
    }

    public class Font : Object
    {
        public Material material;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer
    {
    }

    public enum TextAnchor
    {
        MiddleCenter
    }

    /// <summary>Brings its MeshRenderer with it, as in Unity.</summary>
    public class TextMesh : Component
    {
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color = Color.white;
        public string text;

        internal override void Attached()
        {
            if (gameObject.GetComponent<Renderer>() == null)
            {
                gameObject.AddComponent<MeshRenderer>();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>Loads happen at the end of the frame, through the host's scene builders.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.RequestScene(sceneName);
        }
    }
}
