// Stand-in for UnityEngine's services and plain components (Debug, PlayerPrefs, Screen, Application,
// QualitySettings, Resources, Input, GUI, Renderer, Material, AudioSource, AudioClip, Sprite,
// Texture2D, CanvasGroup, Canvas): only the members the game's scripts call. Nothing is drawn or
// heard; art and clips are blank placeholders made with a name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// Typed keys kept in PlayerPrefs.txt in the working directory: read on first use, written by
    /// Save.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, object> values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FileName))
                    {
                        foreach (string[] part in File.ReadAllLines(FileName).Select(line => line.Split('\t')).Where(part => part.Length == 3))
                        {
                            string text = Uri.UnescapeDataString(part[2]);
                            values[Uri.UnescapeDataString(part[1])] = part[0] == "int" ? int.Parse(text, CultureInfo.InvariantCulture)
                                : part[0] == "float" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
                        }
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Forgets what was read, so the next use reads the file again, as a new run does.
        /// </summary>
        internal static void Unload()
        {
            values = null;
        }

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void SetFloat(string key, float value) => Values[key] = value;

        public static void SetString(string key, string value) => Values[key] = value;

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key) => Values.Remove(key);

        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            File.WriteAllLines(FileName, Values.Select(pair => string.Join("\t",
                pair.Value is int ? "int" : pair.Value is float ? "float" : "string",
                Uri.EscapeDataString(pair.Key),
                Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture)))));
        }
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; } = true;
    }

    public static class Application
    {
        public static bool isMobilePlatform => false;

        /// <summary>
        /// Asks the host to stop; Engine.QuitRequested tells it.
        /// </summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public static class QualitySettings
    {
        public static int shadowCascades { get; set; } = 4;
        public static float shadowDistance { get; set; } = 150f;
    }

    public static class Resources
    {
        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class Input
    {
        /// <summary>
        /// True while the host holds the named button down (Engine.Hold).
        /// </summary>
        public static bool GetButton(string buttonName) => Engine.heldButtons.Contains(buttonName);
    }

    public static class GUI
    {
        /// <summary>
        /// Records the text drawn this frame for the host (Engine.guiText).
        /// </summary>
        public static string TextArea(Rect position, string text)
        {
            Engine.guiText.Add(text);
            return text;
        }
    }

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// Host side: a blank placeholder sprite with a texture of the same name.
        /// </summary>
        public Sprite(string name)
        {
            this.name = name;
            texture = new Texture2D(1, 1) { name = name };
        }

        public Texture2D texture { get; }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Host side: a blank placeholder clip.
        /// </summary>
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public sealed class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;

        public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out float value) ? value : 0f;

        /// <summary>
        /// Host side: every float set on this material.
        /// </summary>
        public IReadOnlyDictionary<string, float> Floats => floats;
    }

    public class Renderer : Component
    {
        private Material instance;

        public Material material => instance ??= new Material { name = name };
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool loop;
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Host side: the last clip played once and its volume scale.
        /// </summary>
        public AudioClip lastOneShot { get; private set; }
        public float lastOneShotScale { get; private set; }

        public void Play() => isPlaying = clip != null;

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            lastOneShot = oneShot;
            lastOneShotScale = volumeScale;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
    }
}
