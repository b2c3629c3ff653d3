// Stand-in for the Unity engine's services, renderers and UI (not Unity rebuilt): time, input set
// by the host, the orthographic camera, player settings, logging, PlayerPrefs kept in a plain file,
// the immediate-mode GUI, and renderers that only hold what they are given: nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// This is fixed at 0.02 a frame, and time counts frames by it; in Unity, deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time => PlayerLoop.frame * 0.02f;
    }

    public enum KeyCode { P, S }

    /// <summary>The host sets the fields before it runs a frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseDown, mouseHeld, mouseUp;
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>
        /// Buttons other than 0 always read as up here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// An axis that has not been set reads as 0 here; Unity throws for an axis name its input
        /// settings do not define.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

        internal static void Reset()
        {
            mouseDown = mouseHeld = mouseUp = false;
            keys.Clear();
            axes.Clear();
        }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => PlayerLoop.Live<Camera>().Find(c => c.gameObject.CompareTag("MainCamera"));

        /// <summary>Orthographic: pixels from the bottom left corner to world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unitsPerPixel, c.y + (position.y - Screen.height / 2f) * unitsPerPixel, c.z + position.z);
        }
    }

    public static class Application
    {
        public static string identifier = string.Empty;

        public static void Quit() => PlayerLoop.running = false;

        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept in a plain file of key=value lines, at path (a setting: tests point it at a fresh file).</summary>
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";
        static string loadedPath;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values()
        {
            if (loadedPath != path)
            {
                loadedPath = path;
                values = new Dictionary<string, string>();
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int split = line.IndexOf('=');
                        if (split > 0) values[line.Substring(0, split)] = line.Substring(split + 1);
                    }
                }
            }
            return values;
        }

        static void Set(string key, string value)
        {
            Values()[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values) lines.Add(pair.Key + "=" + pair.Value);
            // Each set rewrites the whole file at once; Unity writes to disk only on Save or when
            // the application quits.
            File.WriteAllLines(path, lines);
        }

        public static int GetInt(string key, int defaultValue) => Values().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static string GetString(string key, string defaultValue) => Values().GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value);
    }

    public static class GUILayout
    {
        /// <summary>Set by the host: the label of the button clicked in the next OnGUI pass.</summary>
        public static string clicked;

        /// <summary>
        /// Nothing is drawn. A button gives true only when its label matches clicked, and only
        /// once, because that clears it.
        /// </summary>
        public static bool Button(string text)
        {
            if (text != clicked) return false;
            clicked = null;
            return true;
        }
    }

    /// <summary>Blank art: a name and nothing in it.</summary>
    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source?.name;
            mainTexture = source?.mainTexture;
            mainTextureOffset = source?.mainTextureOffset ?? Vector2.zero;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);

        internal override string State() => $"sprite {sprite?.name} {color}";
    }

    public class MeshRenderer : Component
    {
        Material shared;
        bool own;

        /// <summary>Reading it gives the renderer its own copy, once.</summary>
        public Material material
        {
            get
            {
                if (!own) shared = new Material(shared);
                own = true;
                return shared;
            }
            set
            {
                shared = value;
                own = true;
            }
        }

        internal override string State() => $"material {shared?.name} texture {shared?.mainTexture?.name} offset {shared?.mainTextureOffset}";
    }

    public class ParticleSystem : Component
    {
        float playedAt = float.NegativeInfinity;

        public void Play() => playedAt = Time.time;

        /// <summary>
        /// Play only marks the time: nothing is emitted, and the system reads as playing for one
        /// second afterwards.
        /// </summary>
        internal override string State() => Time.time - playedAt < 1 ? "particle playing" : "particle stopped";
    }

    public class HideInInspector : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class PropertyAttribute : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;

        internal override string State() => $"text \"{text}\"";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public float fillAmount = 1;

        internal override string State() => $"image {sprite?.name} alpha {color.a:F2} fill {fillAmount:F2}";
    }
}
