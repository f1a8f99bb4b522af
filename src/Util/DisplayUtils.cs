/*
 * Helpers for building and arranging UI and scene objects: loading prefabs from Resources and
 * parenting them with reset local transforms, switching children on or off, setting layers
 * recursively and removing children. They also build a horizontal row of character sprites from a
 * string, in which each copy of a prefab shows a single character by keeping only the child named
 * after it active. The string-building methods and CreateUiToParent rely on ActiveAllChild and
 * SetParentTo.
 */
using System.Linq;
using Galletor.Framework.Log;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Util
{
    public class DisplayUtils
    {
        /// <summary>
        /// On an empty value or a missing prefab it logs and returns an empty "Num" object, so
        /// callers still get a GameObject; otherwise that placeholder is destroyed and the prefab
        /// overload builds the real one.
        /// </summary>
        public static GameObject CreateStrGameObj(string prefabPath, string value)
        {
            GameObject result= new GameObject("Num");
            if (string.IsNullOrEmpty(value))
            {
                MLogger.LogWarning("创建空字符");
                return result;
            }
           
            var prefab = Resources.Load(prefabPath) as GameObject;
            if (prefab == null)
            {
                MLogger.LogError("创建字符找不到预设: " + prefabPath);
                return result;
            }
            Object.Destroy(result);
            return CreateStrGameObj(prefab, value);
        }

        /// <summary>
        /// Makes one prefab copy per character, named by its index ("0", "1", ...), under a "Num"
        /// object. It needs at least one character, which the string overload checks before calling
        /// it.
        /// </summary>
        public static GameObject CreateStrGameObj(GameObject prefab, string value)
        {
            GameObject result = new GameObject("Num");
            var chars = value.ToCharArray();
            var charCount = chars.Length;
            
            // Adding the layout group gives the new object a RectTransform, which the cast in the
            // sizeDelta assignment below depends on, so this must come first.
            var layout=result.AddComponent<HorizontalLayoutGroup>();
            layout.childAlignment = TextAnchor.MiddleCenter;
            var go = Object.Instantiate(prefab);
            go.name = "0";
            setCharValue(go, chars[0]);
            go.transform.SetParent(result.transform);
            // Width scales with the character count: three characters on a 20 by 30 prefab give a
            // 60 by 30 parent.
            var baseSizeDeta = ((RectTransform)go.transform).sizeDelta;
            //需要重挂载附加长度
            ((RectTransform)result.transform).sizeDelta = new Vector2(baseSizeDeta.x * charCount,baseSizeDeta.y);
            for (int i = 1; i < chars.Length; i++)
            {
                var go2 = Object.Instantiate(prefab);
                go2.name = "" + i;
                setCharValue(go2, chars[i]);
                go2.transform.SetParent(result.transform);
            }
            return result;
        }

        /// <summary>
        /// For '5' it keeps only the child named "5" active and switches off its siblings; an
        /// unknown character logs an error and leaves the children as they were.
        /// </summary>
        private static void setCharValue(GameObject go, char value)
        {
            var t = go.transform.Find(value.ToString());
            if (t != null)
            {
                ActiveAllChild(go.transform, false, new Transform[] { t });
            }
            else
            {
                MLogger.LogError("创建字符失败: " + value);
            }
        }
        
    /// <summary>
    /// Sets each direct child to active and each child listed in exceptions to the opposite, from
    /// the last child to the first; deeper descendants are not touched.
    /// </summary>
    public static void ActiveAllChild(Transform parent, bool active = false,params Transform[] exceptions)
		{
			int i = parent.childCount;

			while (i-->0)
            {
                Transform transform = parent.GetChild(i);
                var activeChild = active;
                if (exceptions != null&&exceptions.Contains(transform))
                {
                    activeChild = !activeChild;
                }
                transform.gameObject.SetActive(activeChild);
                 
			}
		}
        /// <summary>
        /// Resets local scale to one, rotation to zero and position to the origin even when parent
        /// is null, in which case the child keeps its current parent.
        /// </summary>
        public static void SetParentTo(Transform child, Transform parent)
        {
            if (parent != null)
            {
                child.SetParent(parent);
            }
            child.localScale = Vector3.one;
            child.localEulerAngles = Vector3.zero;
            if (child is RectTransform)
            {
                // UI elements are placed through anchoredPosition3D so the zero is measured from
                // their anchors rather than the parent's pivot.
                child.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            }
            else
            {
                child.localPosition = Vector3.zero;
            }

        }
        
        public static  GameObject CreateUiToParent(string prefabPath, Transform parent)
        {
            var prefab = Resources.Load(prefabPath);
            var obj = Object.Instantiate(prefab) as GameObject;
            SetParentTo(obj.transform, parent);
            return obj;
        }

        public static void SetGameObjectLayer(GameObject go, int layer)
        {
            go.layer = layer;
            var t = go.transform;
            var i = t.childCount;
            while (i-- > 0)
            {
                // Recurses depth-first, so every descendant gets the layer, not just the direct
                // children.
                SetGameObjectLayer(t.GetChild(i).gameObject, layer);
            }
        }

        public static void DestoryAllChildren(Transform tf)
        {
            while (tf.childCount > 0)
            {
                var child = tf.GetChild(0);
                // Destroy only takes effect at the end of the frame, so detaching first is what
                // lowers childCount and lets the loop end.
                child.SetParent(null);
                GameObject.Destroy(child.gameObject);
            }
        }
    
    
    }
}
