// Stand-in for Unity's asset loading and storage: Resources (Load, LoadAsync, UnloadUnusedAssets,
// UnloadAsset) reading the Resources folder next to the running binaries, the assets it gives
// (TextAsset from <path>.bytes, GameObject prefabs from <path>.prefab, blank placeholder Sprite,
// Texture2D, SpriteAtlas and AudioClip named after their path), ResourceRequest, the U2D
// SpriteAtlas/SpriteAtlasManager, and PlayerPrefs (in memory; Save writes a file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.U2D;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(Type, string), Object> s_cache = new Dictionary<(Type, string), Object>();
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        /// <summary>&lt;base directory of the running program&gt;/Resources.</summary>
        internal static string Root => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            var key = (type, path);
            if (s_cache.TryGetValue(key, out Object cached) && !Object.IsNull(cached)) return cached;

            Object asset = null;
            if (type == typeof(GameObject)) asset = LoadPrefab(path);
            else if (type == typeof(TextAsset)) asset = LoadTextAsset(path);
            else if (type == typeof(Sprite)) asset = new Sprite(path);
            else if (type == typeof(Texture2D)) asset = new Texture2D(path);
            else if (type == typeof(AudioClip)) asset = new AudioClip(path);
            else if (type == typeof(SpriteAtlas)) asset = new SpriteAtlas(path);

            if (asset != null) s_cache[key] = asset;
            return asset;
        }

        /// <summary>Loads at once; the request reports isDone from the next frame on.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest(Load(path, typeof(T)));
            request.CompleteNextFrame();
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.CompleteNextFrame();
            return op;
        }

        /// <summary>Placeholder assets hold no data to free, so this does nothing.</summary>
        public static void UnloadAsset(Object assetToUnload) { }

        private static TextAsset LoadTextAsset(string path)
        {
            string file = Path.Combine(Root, path + ".bytes");
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }

        /// <summary>
        /// A prefab file names the root's component classes, one a line; "-Field" makes the child made
        /// for that field start inactive. The result is an asset: out of the scene, no lifecycle.
        /// </summary>
        private static GameObject LoadPrefab(string path)
        {
            string file = Path.Combine(Root, path + ".prefab");
            if (!File.Exists(file)) return null;
            var root = new GameObject(Path.GetFileName(path), true);
            var inactive = new List<string>();
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal)) continue;
                if (line.StartsWith("-", StringComparison.Ordinal))
                {
                    inactive.Add(line.Substring(1).Trim());
                    continue;
                }
                Type type = FindType(line);
                if (type == null)
                {
                    Debug.LogError("Prefab " + path + ": no component class named " + line);
                    continue;
                }
                root.AddComponent(type);
            }
            foreach (string name in inactive)
            {
                Transform child = root.transform.Find(name);
                if (child != null) child.gameObject.SetActive(false);
                else Debug.LogError("Prefab " + path + ": no child named " + name);
            }
            return root;
        }

        /// <summary>A component class by full or simple name, in any loaded assembly.</summary>
        private static Type FindType(string name)
        {
            if (s_types.TryGetValue(name, out Type found) && found != null) return found;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(name, false);
                if (t != null && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
            }
            if (found == null)
            {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                    {
                        if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
                    }
                    if (found != null) break;
                }
            }
            s_types[name] = found;
            return found;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        private readonly Object m_asset;

        internal ResourceRequest(Object asset) { m_asset = asset; }

        public Object asset => m_asset;
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }

        public byte[] bytes => m_bytes;
    }

    /// <summary>A blank placeholder texture.</summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>A placeholder is 100 x 100 pixels.</summary>
        internal Texture2D(string name) : this(100, 100) { this.name = name; }

        public int width { get; private set; }

        public int height { get; private set; }
    }

    /// <summary>A blank placeholder sprite (100 x 100 pixels); its name is the path or sprite name it was asked for.</summary>
    public class Sprite : Object
    {
        internal Sprite(string name)
        {
            this.name = name;
            rect = new Rect(0, 0, 100, 100);
        }

        public Rect rect { get; private set; }

        /// <summary>A sprite over the texture, named after it.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite(texture != null ? texture.name : "") { rect = rect };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
    }

    /// <summary>PlayerPrefs kept in memory; Save writes them to a file in Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static readonly object s_lock = new object();
        private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (s_lock) return s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value) { lock (s_lock) s_values[key] = value; }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (s_lock) return s_values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static void SetFloat(string key, float value) { lock (s_lock) s_values[key] = value; }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (s_lock) return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value) { lock (s_lock) s_values[key] = value ?? ""; }

        public static bool HasKey(string key) { lock (s_lock) return s_values.ContainsKey(key); }

        public static void DeleteAll() { lock (s_lock) s_values.Clear(); }

        /// <summary>Writes every pref to &lt;persistentDataPath&gt;/PlayerPrefs.txt as "key&lt;TAB&gt;type&lt;TAB&gt;value" lines.</summary>
        public static void Save()
        {
            var sb = new StringBuilder();
            lock (s_lock)
            {
                foreach (KeyValuePair<string, object> pair in s_values)
                {
                    string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                    string value = pair.Value is float f
                        ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture)
                        : Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture);
                    sb.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
                }
            }
            try
            {
                File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), sb.ToString(), Encoding.UTF8);
            }
            catch (IOException e)
            {
                Debug.LogWarning("PlayerPrefs.Save: " + e.Message);
            }
        }

        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A placeholder atlas: every sprite asked for exists, a blank one named as asked.</summary>
    public class SpriteAtlas : Object
    {
        private readonly Dictionary<string, Sprite> m_sprites = new Dictionary<string, Sprite>();

        internal SpriteAtlas(string name) { this.name = name; }

        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            if (!m_sprites.TryGetValue(name, out Sprite sprite))
            {
                sprite = new Sprite(name);
                m_sprites[name] = sprite;
            }
            return sprite;
        }
    }

    public static class SpriteAtlasManager
    {
        /// <summary>Unity raises this for late-bound atlases; there are none here, so it is never raised.</summary>
#pragma warning disable CS0067
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
#pragma warning restore CS0067
    }
}
