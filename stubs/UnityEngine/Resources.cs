// Stand-in for UnityEngine.Resources and UnityEngine.TextAsset (Unity engine): files beside the build, registered assets, placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; } = new byte[0];
        public string text { get { using (var r = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true)) return r.ReadToEnd(); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        // For hosts and tests: the asset Resources.Load returns for `path`. A GameObject becomes a prefab-like asset:
        // taken out of the scene (no messages, not found, kept on loads) and active, so Instantiate gives active clones.
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) go.MakeAsset();
            registered[path] = asset;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object r) && r && type.IsInstanceOfType(r)) return r;
            if (loaded.TryGetValue((path, type), out Object l) && l) return l;
            Object made = null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(path);
                if (file != null) made = new TextAsset { bytes = File.ReadAllBytes(file) };
                else if (type == typeof(TextAsset)) return null;
            }
            // A missing path still gives a new placeholder named after it, unlike Unity, which
            // returns null.
            if (made == null)
            {
                bool component = typeof(Component).IsAssignableFrom(type);
                if (type == typeof(GameObject) || type == typeof(Object) || component)
                {
                    var go = new GameObject(Path.GetFileName(path));
                    go.MakeAsset();
                    made = component ? go.AddComponent(type) : go;
                }
                else made = (Object)Object.CreateInstance(type);
            }
            made.name = Path.GetFileName(path);
            return loaded[(path, type)] = made;
        }

        static string FindFile(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && !f.EndsWith(".meta")) return f;
            return null;
        }

        /// <summary>
        /// Unloads nothing and returns a finished operation, unlike Unity, which unloads
        /// unreferenced assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        internal static void Reset()
        {
            registered.Clear();
            loaded.Clear();
        }
    }
}
