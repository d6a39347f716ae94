// Stand-in for UnityEngine's Application, SceneManager, Resources and ScriptableObject (Unity is not here): settings, scene builders registered by the host, assets from files.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;
        internal static string lastUrl;
        internal static bool quit;

        internal static void Reset(string folder)
        {
            dataPath = folder;
            Directory.CreateDirectory(folder);
            lastUrl = null;
            quit = false;
        }

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    var env = Environment.GetEnvironmentVariable("BOWLING_DATA");
                    // With no folder set by Reset, the path comes from an environment variable or
                    // from the system temp folder. Unity builds it from the company and product
                    // names in the player settings.
                    dataPath = string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "bowling-data") : env;
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }
        /// <summary>
        /// These values are fixed in this stub. Unity reads the version, product name and language
        /// from the player settings and the device, and it reads reachability from the current
        /// network state.
        /// </summary>
        public static string version => "1.0.0";
        public static string productName => "Bowling Strike";
        public static SystemLanguage systemLanguage => SystemLanguage.Japanese;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isPlaying => true;
        public static string loadedLevelName => SceneManager.GetActiveScene().name;
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        /// <summary>
        /// This only stores the URL in lastUrl. Unity hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) => lastUrl = url;
        public static void Quit()
        {
            if (quit) return;
            quit = true;
            Engine.SendAll("OnApplicationQuit", null);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Created();
            return so;
        }
        internal void Created()
        {
            foreach (var n in new[] { "Awake", "OnEnable" })
            {
                var m = Engine.FindMethod(GetType(), n, null);
                if (m != null && m.GetParameters().Length == 0)
                    try { m.Invoke(this, null); } catch (Exception e) { Engine.Log(e); }
            }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new();
        internal static readonly Dictionary<string, Object> cache = new();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (prefabs.TryGetValue(path, out var build) && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                if (!cache.TryGetValue(path, out var p) || p == null)
                {
                    Engine.buildingAsset++;
                    try { cache[path] = p = build(); }
                    finally { Engine.buildingAsset--; }
                }
                return typeof(Component).IsAssignableFrom(type) ? ((GameObject)p).GetComponent(type) : p;
            }
            var key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out var o) && o != null) return o;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (type == typeof(TextAsset))
            {
                var dir = Path.GetDirectoryName(file);
                var found = File.Exists(file) ? new[] { file } : Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : Array.Empty<string>();
                if (found.Length == 0) return null;
                Array.Sort(found, StringComparer.Ordinal);
                return cache[key] = new TextAsset { text = File.ReadAllText(found[0]), name = Path.GetFileName(path) };
            }
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || !File.Exists(file)) return null;
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
            so.name = Path.GetFileName(path);
            so.Created();
            return cache[key] = so;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name, int index) { this.name = name; buildIndex = index; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        internal static readonly List<string> scenes = new();
        internal static readonly Dictionary<string, Action> builders = new();
        internal static Scene active = new Scene("", -1);

        public static Scene GetActiveScene() => active;
        public static void LoadScene(int index) => LoadScene(scenes[index]);
        /// <summary>
        /// The mode is ignored here and in LoadSceneAsync, so an additive load behaves like a
        /// single one. Unity keeps the scenes already open when it loads additively.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Engine.inFrame) { Engine.LoadScene(name); return; }
            Engine.pendingLoads.Add((name, new AsyncOperation()));
        }
        public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(scenes[index]);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Engine.pendingLoads.Add((name, op));
            return op;
        }
    }
}
