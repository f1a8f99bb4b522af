/*
 * Gives each MonoBehaviour type one lazily resolved instance. GetInstance first uses a cached
 * instance, then searches the scene, and only then adds the component to a host object. The host's
 * slash-separated path comes from SingletonMonoAttribute, or from the class name if none is given.
 * Instances and hosts are cached in two static dictionaries keyed by type and by path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galletor.Hunter.Framework.Common
{
    /// <summary>
    /// 标记 MonoBehaviour 单例：Hierarchy 为它所在的 GameObject 路径（如 "Framework"），空则以类名建一个根节点
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class SingletonMonoAttribute : System.Attribute
    {
        public string Hierarchy { get; set; }
    }

    /// <summary>
    /// MonoBehaviour 单例：第一次取时找场景里已有的，没有就挂到 [SingletonMono] 指定的节点上（切场景不销毁）
    /// </summary>
    public static class SingletonMono
    {
        private static readonly Dictionary<Type, MonoBehaviour> mInstances = new Dictionary<Type, MonoBehaviour>();
        private static readonly Dictionary<string, GameObject> mHosts = new Dictionary<string, GameObject>();

        public static T GetInstance<T>() where T : MonoBehaviour
        {
            MonoBehaviour instance;
            // Unity's overloaded != treats a destroyed component as null, so a destroyed instance
            // is resolved again.
            if (mInstances.TryGetValue(typeof(T), out instance) && instance != null)
            {
                return (T)instance;
            }
            // An instance already in the scene takes priority over creating a new one.
            T result = UnityEngine.Object.FindObjectOfType<T>();
            if (result == null)
            {
                result = getHost(typeof(T)).AddComponent<T>();
            }
            mInstances[typeof(T)] = result;
            return result;
        }

        private static GameObject getHost(Type type)
        {
            var attribute = (SingletonMonoAttribute)System.Attribute.GetCustomAttribute(type, typeof(SingletonMonoAttribute));
            // A missing attribute or an empty Hierarchy uses the type name as the path, so
            // TimeManager without the attribute would get a root named "TimeManager".
            string hierarchy = attribute != null && !string.IsNullOrEmpty(attribute.Hierarchy) ? attribute.Hierarchy : type.Name;
            GameObject host;
            if (mHosts.TryGetValue(hierarchy, out host) && host != null)
            {
                return host;
            }
            host = null;
            // Walks the path one segment at a time; for "Framework/Audio", it makes a root
            // "Framework" and then finds or creates "Audio" under it.
            foreach (string name in hierarchy.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The first segment never finds an existing object and always becomes a new root,
                // so only the mHosts cache keeps a path from being built twice.
                Transform child = host == null ? null : host.transform.Find(name);
                GameObject next = child != null ? child.gameObject : new GameObject(name);
                if (host == null)
                {
                    // Only the root is marked DontDestroyOnLoad; its children survive because
                    // their parent does.
                    UnityEngine.Object.DontDestroyOnLoad(next);
                }
                else if (child == null)
                {
                    next.transform.SetParent(host.transform, false);
                }
                host = next;
            }
            mHosts[hierarchy] = host;
            return host;
        }
    }
}
