// Stand-in for Unity's data services: PlayerPrefs (a JSON file under Application.persistentDataPath), Application,
// Debug (to the console), TextAsset, Resources (text files from a Resources folder; art comes back as blank
// placeholders, since the art files are absent) and ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static Store store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        // Loaded on first use; Reload makes the next call read the file again (e.g. after persistentDataPath changed).
        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                return store;
            }
        }

        public static void Reload()
        {
            lock (gate) store = null;
        }

        // Written whole on every change, through a temporary file so a crash never leaves half a file.
        static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(store, Formatting.Indented));
            File.Move(tmp, FilePath, true);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (gate) return Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (gate) return Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (gate) return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            lock (gate)
            {
                Data.strings.Remove(key);
                Data.ints[key] = value;
                Write();
            }
        }

        public static void SetString(string key, string value)
        {
            lock (gate)
            {
                Data.ints.Remove(key);
                Data.strings[key] = value ?? "";
                Write();
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (Data.ints.Remove(key) | Data.strings.Remove(key)) Write();
            }
        }
    }

    public static class Application
    {
        static string persistent;

        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

        // GAME_DATA_DIR if set, else a folder under the user's local application data. Setting it reloads PlayerPrefs.
        public static string persistentDataPath
        {
            get
            {
                if (persistent == null)
                {
                    string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    persistent = string.IsNullOrEmpty(dir)
                        ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-data")
                        : dir;
                }
                return persistent;
            }
            set
            {
                persistent = value;
                PlayerPrefs.Reload();
            }
        }

        // Nothing to open here: the URL is only logged.
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        // The game's servers are stand-ins on this machine, so the device counts as connected.
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Debug
    {
        // Silences Log and LogWarning (errors still go to stderr).
        public static bool Quiet { get; set; }

        public static void Log(object message)
        {
            if (!Quiet) Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));

        public static void LogWarning(object message)
        {
            if (!Quiet) Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }
        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text);
        }
        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public byte[] bytes => data;
        public string text
        {
            get
            {
                // Unity drops a UTF-8 byte order mark.
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".csv", ".json", ".bytes" };
        static readonly Type[] artTypes = { typeof(Sprite), typeof(Texture), typeof(AudioClip), typeof(Material), typeof(RuntimeAnimatorController) };
        static readonly Dictionary<string, Object> added = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Setting it forgets what was loaded from the old folder.
        public static string Root
        {
            get => root;
            set
            {
                lock (loaded)
                {
                    root = value;
                    loaded.Clear();
                }
            }
        }

        // Lets the host supply an asset that has no file here (e.g. a prefab built in code). A GameObject becomes a
        // dormant prefab, as an asset is: Instantiate makes live copies of it.
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject go) go.prefab = true;
            lock (loaded) added[path] = asset;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        static Object Load(string path, Type type)
        {
            lock (loaded)
            {
                if (added.TryGetValue(path, out Object found))
                {
                    if (type.IsInstanceOfType(found)) return found;
                    if (found is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                }
                bool text = type == typeof(Object) || type == typeof(TextAsset);
                string key = (text ? "TextAsset" : type.Name) + ":" + path;
                if (loaded.TryGetValue(key, out found)) return found;
                if (text)
                {
                    foreach (string ext in textExtensions)
                    {
                        string file = Path.Combine(root, path + ext);
                        if (File.Exists(file))
                            return loaded[key] = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                    }
                    return null;
                }
                foreach (Type art in artTypes)
                {
                    if (!art.IsAssignableFrom(type)) continue;
                    var blank = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type);
                    blank.name = Path.GetFileName(path);
                    return loaded[key] = blank;
                }
                return null;
            }
        }

        // Nothing is held that could be unloaded; the operation is done at once.
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
    }
}
