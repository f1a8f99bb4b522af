// Stand-in for the Unity engine (UnityEngine.Resources): files of the game's Resources folder are read for real
// (TextAsset); any other asset is missing art: a blank placeholder named after the path's last part, of the kind
// its folder holds when the load names no type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        /// <summary>The build copies the game's Resources folder next to the program.</summary>
        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        internal static void ClearCache()
        {
            s_Loaded.Clear();
        }

        /// <summary>Untyped: a file, else a placeholder of the asset's kind (AssetKind).</summary>
        public static Object Load(string path)
        {
            return FindFile(path) != null ? Load(path, typeof(Object)) : Load(path, AssetKind(path));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// A file at path (any extension) -> TextAsset; a missing text asset -> null; anything else -> a
        /// placeholder of the asked type (untyped: a placeholder prefab). The same path gives the same object.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + "|" + path;
            Object asset;
            if (s_Loaded.TryGetValue(key, out asset) && asset)
            {
                return asset;
            }
            string name = Path.GetFileName(path.TrimEnd('/'));
            string file = FindFile(path);
            if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(name, File.ReadAllBytes(file));
            }
            else if (systemTypeInstance == typeof(TextAsset))
            {
                return null;
            }
            else
            {
                asset = Placeholder(name, systemTypeInstance);
                if (asset is GameObject)
                {
                    PrefabLayout.AddContent((GameObject)asset, path);
                }
            }
            if (asset != null)
            {
                s_Loaded[key] = asset;
            }
            return asset;
        }

        /// <summary>The kind of asset the game keeps in the path's top folder (materials, sounds, fonts); else a prefab.</summary>
        private static Type AssetKind(string path)
        {
            switch (path.Split('/')[0])
            {
                case "Materials":
                    return typeof(Material);
                case "Sounds":
                    return typeof(AudioClip);
                case "Fonts":
                    return typeof(Font);
                default:
                    return typeof(GameObject);
            }
        }

        /// <summary>A blank asset standing for missing art: a placeholder prefab, or a new object of the type.</summary>
        internal static Object Placeholder(string name, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(name, true, true, true);
                return type == typeof(Object) || type == typeof(GameObject) ? prefab : (Object)prefab.GetComponent(type);
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string name = Path.GetFileName(full);
            foreach (string file in Directory.GetFiles(dir, name + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) == name && !file.EndsWith(".cs") && !file.EndsWith(".meta"))
                {
                    return file;
                }
            }
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            return new ResourceRequest(Load(path, type));
        }

        /// <summary>Nothing to free here; the operation is done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }

        /// <summary>The next Load of the asset reads it again.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_Loaded))
            {
                if (ReferenceEquals(pair.Value, assetToUnload))
                {
                    s_Loaded.Remove(pair.Key);
                }
            }
        }
    }

    /// <summary>Resources.LoadAsync: done at once; asset is the loaded object.</summary>
    public class ResourceRequest : AsyncOperation
    {
        private readonly Object m_Asset;

        internal ResourceRequest(Object asset)
        {
            m_Asset = asset;
            isDone = true;
        }

        public Object asset
        {
            get { return m_Asset; }
        }
    }
}
