// Stand-in for the Unity engine (UnityEngine.AssetBundle): bundles are missing art; a bundle hands out blank
// placeholders named after the asset's last path part (text assets come from the game's Resources folder, else from
// a downloaded bundle's body).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

        /// <summary>A downloaded bundle: the body the server sent, its text asset when the Resources folder has none (a registry).</summary>
        internal byte[] Body;

        private AssetBundle(string name)
        {
            this.name = name;
        }

        internal static AssetBundle Placeholder(string path)
        {
            return new AssetBundle(Path.GetFileNameWithoutExtension(path.TrimEnd('/')));
        }

        public static AssetBundle LoadFromFile(string path)
        {
            return Placeholder(path);
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        /// <summary>
        /// A TextAsset is read from the Resources folder ("Assets/Resources/" and the extension dropped), else from a
        /// downloaded bundle's body; anything else is a placeholder. The same name gives the same object until Unload.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            string key = type.FullName + "|" + name;
            Object asset;
            if (m_Assets.TryGetValue(key, out asset) && asset)
            {
                return asset;
            }
            if (type == typeof(TextAsset))
            {
                string path = name.StartsWith("Assets/Resources/") ? name.Substring("Assets/Resources/".Length) : name;
                string ext = Path.GetExtension(path);
                asset = Resources.Load<TextAsset>(ext.Length > 0 ? path.Substring(0, path.Length - ext.Length) : path);
                if (asset == null && Body != null && Body.Length > 0)
                {
                    asset = new TextAsset(name, Body);
                }
            }
            else
            {
                asset = Resources.Placeholder(Path.GetFileNameWithoutExtension(name), type);
            }
            if (asset != null)
            {
                m_Assets[key] = asset;
            }
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            return new AssetBundleRequest(LoadAsset(name, type));
        }

        /// <summary>With true the loaded assets are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in m_Assets.Values)
                {
                    PlayerLoop.DestroyNow(asset);
                }
            }
            m_Assets.Clear();
            m_Destroyed = true;
        }
    }

    /// <summary>AssetBundle.LoadAssetAsync: done at once; asset is the loaded object.</summary>
    public class AssetBundleRequest : AsyncOperation
    {
        private readonly Object m_Asset;

        internal AssetBundleRequest(Object asset)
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
