// The host's part of the Unity player (stands in for what the engine does around the game's scripts): a clean
// scene, frames on demand, and the touch screen (find, click, type, tree). Shared by stubs/Player and the tests.
using System;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public class EngineHost
    {
        /// <summary>
        /// A clean scene at time 0; PlayerPrefs and persistentDataPath live in dataFolder (null: a new temp folder, removed
        /// when the player quits).
        /// </summary>
        public EngineHost(string dataFolder = null)
        {
            PlayerLoop.Reset();
            Application.isQuitting = false;
            Application.dataFolder = dataFolder;
        }

        /// <summary>A new root GameObject named after T, with T added (Awake and OnEnable run now, Start on the first frame).</summary>
        public T Start<T>() where T : MonoBehaviour
        {
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        public void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.RunFrame();
            }
        }

        /// <summary>Whether a network request (WWW) was sent that the next frame waits for (answered yet or not).</summary>
        public bool NetworkBusy
        {
            get { return PlayerLoop.RequestsInFlight > 0; }
        }

        /// <summary>
        /// While busy holds (a stand-in server still handling what the game sent it, or a notice of it due and not yet sent),
        /// each frame waits in real time before the scripts run, so the game hears it at the same frame at any load; until
        /// StopWaiting(busy).
        /// </summary>
        public static void WaitWhile(Func<bool> busy)
        {
            PlayerLoop.SetBusy(busy, true);
        }

        public static void StopWaiting(Func<bool> busy)
        {
            PlayerLoop.SetBusy(busy, false);
        }

        /// <summary>Frames for that many virtual seconds.</summary>
        public void RunSeconds(float seconds)
        {
            float end = PlayerLoop.unscaledTime + seconds;
            while (PlayerLoop.unscaledTime < end - 1e-4f)
            {
                PlayerLoop.RunFrame();
            }
        }

        /// <summary>Frames until the condition holds (true) or maxSeconds of virtual time pass (false).</summary>
        public bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = PlayerLoop.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (PlayerLoop.unscaledTime >= end - 1e-4f)
                {
                    return false;
                }
                PlayerLoop.RunFrame();
            }
            return true;
        }

        /// <summary>
        /// The active object at path from a root, e.g. "LoginView/loginBtn"; throws when there is none. A part "name@n"
        /// picks the n-th (from 0) active one of the children with that name, e.g. "Grid/PackageItem(Clone)@2".
        /// </summary>
        public GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject root in PlayerLoop.roots)
            {
                GameObject found = FindActive(root, parts, 0);
                if (found != null)
                {
                    return found;
                }
            }
            throw new InvalidOperationException("No active object at '" + path + "'");
        }

        private static GameObject FindActive(GameObject go, string[] parts, int index)
        {
            if (go.name != parts[index] || !go.activeInHierarchy)
            {
                return null;
            }
            if (index == parts.Length - 1)
            {
                return go;
            }
            string next = parts[index + 1];
            int at = next.LastIndexOf('@');
            int nth;
            if (at > 0 && int.TryParse(next.Substring(at + 1), out nth))
            {
                foreach (Transform child in go.transform.m_Children)
                {
                    GameObject c = child.m_GameObject;
                    if (c.name == next.Substring(0, at) && c.activeInHierarchy && nth-- == 0)
                    {
                        parts[index + 1] = c.name;
                        GameObject picked = FindActive(c, parts, index + 1);
                        parts[index + 1] = next;
                        return picked;
                    }
                }
                return null;
            }
            foreach (Transform child in go.transform.m_Children)
            {
                GameObject found = FindActive(child.m_GameObject, parts, index + 1);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// A touch on the object: pointer down, up and click to its handlers (Button.onClick when interactable),
        /// then a frame. Throws when nothing there takes a touch.
        /// </summary>
        public void Click(string path)
        {
            CheckInput(path);
            Input.Touch();
            if (!EventSystem.current.Click(Find(path)))
            {
                throw new InvalidOperationException("Nothing at '" + path + "' takes a click");
            }
            PlayerLoop.RunFrame();
        }

        /// <summary>A touch held down on the object for that many virtual seconds (frames run meanwhile), then released.</summary>
        public void Hold(string path, float seconds)
        {
            CheckInput(path);
            Input.Touch();
            if (!EventSystem.current.Click(Find(path), () => RunSeconds(seconds)))
            {
                throw new InvalidOperationException("Nothing at '" + path + "' takes a touch");
            }
            PlayerLoop.RunFrame();
        }

        /// <summary>Types into the InputField at path (text set, onValueChanged and onEndEdit raised), then a frame.</summary>
        public void Type(string path, string text)
        {
            CheckInput(path);
            if (!EventSystem.current.Type(Find(path), text))
            {
                throw new InvalidOperationException("No interactable InputField at '" + path + "'");
            }
            PlayerLoop.RunFrame();
        }

        /// <summary>A disabled event system (the game locks the input while it changes screens) takes no touch.</summary>
        private static void CheckInput(string path)
        {
            if (!EventSystem.current.isActiveAndEnabled)
            {
                throw new InvalidOperationException("Input is locked: '" + path + "' not touched");
            }
        }

        /// <summary>The active hierarchy, one object a line indented by depth, with Text, InputField, Toggle and Button.</summary>
        public string Tree()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in PlayerLoop.roots)
            {
                Tree(root, 0, sb);
            }
            return sb.ToString();
        }

        private static void Tree(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.m_Components)
            {
                if (c.m_Destroyed)
                {
                    continue;
                }
                if (c is Button)
                {
                    sb.Append(((Button)c).IsInteractable() ? " [Button]" : " [Button off]");
                }
                else if (c is Text)
                {
                    sb.Append(" Text=\"").Append(OneLine(((Text)c).text)).Append('"');
                }
                else if (c is InputField)
                {
                    sb.Append(" InputField=\"").Append(OneLine(((InputField)c).text)).Append('"');
                }
                else if (c is Toggle)
                {
                    sb.Append(((Toggle)c).isOn ? " [Toggle on]" : " [Toggle off]");
                }
            }
            sb.Append('\n');
            foreach (Transform child in go.transform.m_Children)
            {
                Tree(child.m_GameObject, depth + 1, sb);
            }
        }

        private static string OneLine(string text)
        {
            return (text ?? "").Replace("\r", "").Replace("\n", "\\n");
        }
    }
}
