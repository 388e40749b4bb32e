// Stand-in for the Unity player: boots the game's start object and drives its screens by text commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityPlayer
{
    public class Player
    {
        /// <summary>
        /// Engine.Frame always gets a fixed 1/30 s step, unlike a real player's measured frame
        /// time; RealTime only sleeps off what is left of it.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        public bool RealTime = true;

        /// <summary>
        /// Unlike a real player, no scene is loaded: one GameMain object is built from
        /// Assembly-CSharp, then one frame runs.
        /// </summary>
        public static Player Boot(string dataFolder, IDictionary<string, string> hostMap)
        {
            Engine.Init(dataFolder);
            foreach (var kv in hostMap) Engine.HostMap[kv.Key] = kv.Value;
            Type main = Assembly.Load("Assembly-CSharp").GetType("GameMain", true);
            new GameObject("GameMain").AddComponent(main);
            var player = new Player();
            player.Frame();
            return player;
        }

        public void Frame()
        {
            var start = DateTime.UtcNow;
            Engine.Frame(FrameTime);
            if (RealTime)
            {
                var left = TimeSpan.FromSeconds(FrameTime) - (DateTime.UtcNow - start);
                if (left > TimeSpan.Zero) Thread.Sleep(left);
            }
        }

        public void Wait(float seconds)
        {
            for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / FrameTime)); i++) Frame();
        }

        /// <summary>Runs one command line and returns what it prints.</summary>
        public string Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "show": return Show(rest);
                    case "click": Click(Need(rest)); break;
                    case "type":
                        {
                            string[] a = rest.Split(new[] { ' ' }, 2);
                            Type(Need(a[0]), a.Length > 1 ? a[1] : "");
                            break;
                        }
                    case "select":
                        {
                            string[] a = rest.Split(' ');
                            Own<Dropdown>(Need(a[0])).value = int.Parse(a[1]);
                            break;
                        }
                    case "drag":
                        {
                            string[] a = rest.Split(' ');
                            Drag(Need(a[0]), float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture));
                            break;
                        }
                    case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); return "";
                    default: return "unknown command: " + parts[0] + "\n";
                }
            }
            catch (Exception e)
            {
                return "error: " + e.Message + "\n";
            }
            Frame();
            return "ok\n";
        }

        GameObject Need(string path)
        {
            GameObject go = FindObject(path);
            if (go == null) throw new ArgumentException("no active object at " + path);
            return go;
        }

        static IEnumerable<Transform> Children(Transform t)
        {
            for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
        }

        static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + NameOf(t);
        }

        // The second and later active siblings of one name are told apart as Name#2, Name#3...
        static string NameOf(Transform t)
        {
            int n = t.parent == null ? 1 : Children(t.parent).Where(c => c.gameObject.activeSelf && c.name == t.name).TakeWhile(c => c != t).Count() + 1;
            return n > 1 ? t.name + "#" + n : t.name;
        }

        /// <summary>Finds an active object by its full path, or by the end of its path; never creates one.</summary>
        public static GameObject FindObject(string path)
        {
            string[] names = path.Trim('/').Split('/');
            foreach (GameObject root in Engine.Roots.Where(r => r != null && r.activeInHierarchy))
            {
                Transform t = root.transform;
                if (t.name == names[0])
                {
                    for (int i = 1; i < names.Length && t != null; i++)
                        t = Children(t).FirstOrDefault(c => c.gameObject.activeSelf && NameOf(c) == names[i]);
                    if (t != null) return t.gameObject;
                }
            }
            string tail = "/" + path.Trim('/');
            string last = names[names.Length - 1].Split('#')[0];
            foreach (GameObject root in Engine.Roots.Where(r => r != null && r.activeInHierarchy))
            {
                Transform hit = Active(root.transform).FirstOrDefault(c => c.name == last && PathOf(c).EndsWith(tail, StringComparison.Ordinal));
                if (hit != null) return hit.gameObject;
            }
            return null;
        }

        static IEnumerable<Transform> Active(Transform t)
        {
            yield return t;
            foreach (Transform c in Children(t).Where(c => c.gameObject.activeSelf))
                foreach (Transform d in Active(c)) yield return d;
        }

        public static string Show(string path)
        {
            var sb = new StringBuilder();
            IEnumerable<GameObject> tops = string.IsNullOrEmpty(path)
                ? Engine.Roots.Where(r => r != null && r.activeSelf)
                : new[] { FindObject(path) }.Where(g => g != null);
            foreach (GameObject top in tops) Show(top.transform, 0, sb);
            return sb.Length == 0 ? "nothing active at " + path + "\n" : sb.ToString();
        }

        static void Show(Transform t, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(NameOf(t)).Append(Describe(t.gameObject)).Append('\n');
            foreach (Transform c in Children(t).Where(c => c.gameObject.activeSelf)) Show(c, depth + 1, sb);
        }

        // The object's own component, never one added on a placeholder for the asking.
        static T Own<T>(GameObject go)
        {
            return go.GetComponentsInChildren<T>().FirstOrDefault(c => ((Component)(object)c).gameObject == go);
        }

        public static string Describe(GameObject go)
        {
            var sb = new StringBuilder();
            Text text = Own<Text>(go);
            if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append(" text=\"").Append(text.text.Replace("\n", "\\n")).Append('"');
            InputField input = Own<InputField>(go);
            if (input != null) sb.Append(" input=\"").Append(input.text).Append('"');
            Toggle toggle = Own<Toggle>(go);
            if (toggle != null) sb.Append(toggle.isOn ? " [on]" : " [off]");
            Dropdown drop = Own<Dropdown>(go);
            if (drop != null)
                sb.Append(" dropdown=").Append(drop.value).Append(" [")
                  .Append(string.Join(", ", drop.options.Select(o => o.text))).Append(']');
            Slider slider = Own<Slider>(go);
            if (slider != null) sb.Append(" slider=").Append(slider.value.ToString(CultureInfo.InvariantCulture));
            Button button = Own<Button>(go);
            if (button != null) sb.Append(button.interactable ? " (button)" : " (button, disabled)");
            return sb.ToString();
        }

        /// <summary>
        /// The object's world position serves as the screen point, with no camera; Unity's input
        /// modules report screen pixels.
        /// </summary>
        static PointerEventData Pointer(GameObject go)
        {
            var data = new PointerEventData(null);
            Vector3 p = go.transform.position;
            data.position = new Vector2(p.x, p.y);
            data.pressPosition = data.position;
            return data;
        }

        // As Unity's event system: each pointer event goes to the nearest object up the hierarchy that handles it.
        public static void Click(GameObject go)
        {
            PointerEventData data = Pointer(go);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// Unlike typing in Unity, the text is set at once and onEndEdit is raised directly, with
        /// no focus, no interactable check and no character validation.
        /// </summary>
        public static void Type(GameObject go, string text)
        {
            InputField input = Own<InputField>(go);
            input.text = text;
            input.onEndEdit.Invoke(input.text);
        }

        /// <summary>
        /// Unlike Unity, drag events go to the given object itself rather than the nearest drag
        /// handler above it, and begin-drag comes at once with no threshold.
        /// </summary>
        public void Drag(GameObject go, float dx, float dy)
        {
            PointerEventData data = Pointer(go);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.beginDragHandler);
            Frame();
            const int steps = 5;
            for (int i = 0; i < steps; i++)
            {
                data.delta = new Vector2(dx / steps, dy / steps);
                data.position += data.delta;
                ExecuteEvents.Execute(go, data, ExecuteEvents.dragHandler);
                Frame();
            }
            ExecuteEvents.Execute(go, data, ExecuteEvents.endDragHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
        }
    }
}
