// Stand-in for UnityEngine's Application, PlayerPrefs (kept in a file), Resources (read from the project's
// Resources folder, or the prefabs the player registers), Camera, LayerMask, audio and text assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static string dataPath { get; set; }
        public static string persistentDataPath { get; set; }
        /// <summary>
        /// In this stub the platform is always LinuxPlayer, whatever the host; Unity reports the
        /// platform the player is actually running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// This stub only logs the URL, while Unity opens it in the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = System.IO.File.Exists(File)
                        ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            // Each set rewrites the whole file at once, whereas Unity's PlayerPrefs keeps changes
            // in memory until PlayerPrefs.Save or quitting.
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, System.Text.Json.JsonSerializer.Serialize(Values));
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab;
            if (Engine.prefabs.TryGetValue(path, out prefab))
                return typeof(Component).IsAssignableFrom(systemTypeInstance) ? prefab.components.FirstOrDefault(systemTypeInstance.IsInstanceOfType) : prefab;
            string full = Path.Combine(Application.dataPath + "/Project/Resources/", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null) return null;
            Object asset;
            if (new[] { ".wav", ".ogg", ".mp3" }.Contains(Path.GetExtension(file)))
                asset = new AudioClip { name = Path.GetFileName(path) };
            else
                asset = new TextAsset { name = Path.GetFileName(path), text = System.IO.File.ReadAllText(file) };
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).CompareTag("MainCamera")); }
        }
    }

    public static class LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            // Only the built-in names are known here, so a user-defined layer name gives -1; Unity
            // would return that layer's index.
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(builtIn, layerName);
        }
    }

    public class AudioListener : Behaviour
    {
    }

    // There is no sound device: a source logs each clip it plays.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float pitch { get; set; } = 1f;

        void Log(AudioClip c) { Debug.Log("Sound: " + c.name + (mute ? " (muted)" : "")); }
        public void Play(ulong delay = 0) { Log(clip); }
        public void PlayOneShot(AudioClip c) { Log(c); }
        public void Stop() { }
    }
}
