// Stand-in for the Unity engine's UnityEngine.Resources, TextAsset and ScriptableObject: text assets are the files under the
// output's Resources/ folder (any extension); prefabs and other assets are those the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, TextAsset> files = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);

        public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Register(string path, Object asset)
        {
            registered[path] = asset;
        }

        internal static void Clear()
        {
            registered.Clear();
            files.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            string directory = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(directory) || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string file = Directory.GetFiles(directory, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            return file == null ? null : TextFile(file);
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        /// <summary>Every asset in the folder and its subfolders.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string prefix = path.TrimEnd('/') + "/";
            var found = registered.Where(p => p.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && systemTypeInstance.IsInstanceOfType(p.Value))
                .Select(p => p.Value).ToList();
            string directory = Path.Combine(Folder, path);
            if (Directory.Exists(directory) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                found.AddRange(Directory.GetFiles(directory, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(TextFile));
            }
            return found.ToArray();
        }

        /// <summary>Every object of the type in the loaded scenes, on inactive GameObjects too; of the assets, none is
        /// searched.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Engine.LiveGameObjects().SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Unloads nothing and hands back a new AsyncOperation; Unity frees the assets that nothing
        /// references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        private static TextAsset TextFile(string file)
        {
            if (!files.TryGetValue(file, out TextAsset asset))
            {
                asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                files[file] = asset;
            }
            return asset;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
        {
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // Only the constructor runs, non-public ones included; Unity's CreateInstance also
            // calls the new object's Awake and OnEnable.
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
