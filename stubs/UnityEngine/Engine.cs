// Stand-in for the Unity player loop (no Unity here): the host's handle. It starts the first scene,
// runs frames with their messages and coroutines, loads scenes, and takes the host's touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameSeconds = 1f / 30;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Rect, string>> guiButtons = new List<KeyValuePair<Rect, string>>();
        internal static bool makingAsset;
        internal static int frameCount, tapFrame = -1;
        internal static Vector2? guiClick;
        static bool building;
        static string pendingLevel;
        static GameObject touched;
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        // Builds the named scene's objects, as the Unity player loads a scene.
        public static Action<string> SceneBuilder;

        // Starts the game afresh at its first scene, with PlayerPrefs kept in prefsFile (null: kept in memory).
        public static void Start(string firstScene, string prefsFile)
        {
            foreach (var go in objects.ToArray()) DestroyTree(go);
            routines.Clear();
            destroyQueue.Clear();
            pendingLevel = null;
            PlayerPrefs.Open(prefsFile);
            LoadScene(firstScene);
        }

        // Runs frames in real time, about 30 a second.
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / FrameSeconds)); i++)
            {
                Frame();
                Thread.Sleep((int)(FrameSeconds * 1000));
            }
        }

        // A touch of the screen, seen by Input in the next frame.
        public static void Tap() { tapFrame = frameCount + 1; }

        // A touch of an object (its collider): OnMouseDown, then OnMouseUp, in the next frame.
        public static void Touch(GameObject go) { touched = go; }

        // A click at a point of the OnGUI screen, seen by GUI.Button in the next frame.
        public static void Click(float x, float y) { guiClick = new Vector2(x, y); }

        public static void Frame()
        {
            frameCount++;
            Time.time += FrameSeconds;
            var live = Behaviours();
            foreach (var b in live)
                if (!b.started && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
            // OnMouseDown and OnMouseUp go to every component of the touched object in one frame,
            // with no collider check; in Unity they need a collider, and OnMouseUp waits for the
            // release.
            if (touched)
                foreach (var message in new[] { "OnMouseDown", "OnMouseUp" })
                    foreach (var c in touched.components.ToArray()) Send(c, message);
            touched = null;
            foreach (var b in live)
                if (b && b.gameObject.activeInHierarchy) Send(b, "Update");
            foreach (var r in routines.ToArray())
                if (!r.done && r.frame < frameCount && Ready(r)) Step(r);
            routines.RemoveAll(r => r.done);
            guiButtons.Clear();
            // OnGUI is sent once per frame here; Unity calls it once per GUI event, several times
            // a frame.
            foreach (var b in Behaviours()) Send(b, "OnGUI");
            guiClick = null;
            EndOfFrame();
        }

        static List<Behaviour> Behaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Behaviour>()
                .Where(b => b.enabled && !b.destroyed).ToList();
        }

        static void EndOfFrame()
        {
            foreach (var o in destroyQueue.ToArray())
            {
                if (o is GameObject go) DestroyTree(go);
                else if (o is Component c && !c.destroyed) { c.destroyed = true; c.gameObject.components.Remove(c); }
                else o.destroyed = true;
            }
            destroyQueue.Clear();
            if (pendingLevel == null) return;
            var level = pendingLevel;
            pendingLevel = null;
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.keep) DestroyTree(go);
            LoadScene(level);
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            go.transform.SetParent(null);
            objects.Remove(go);
        }

        internal static void LoadLevel(string name) { pendingLevel = name; }

        static void LoadScene(string name)
        {
            Application.loadedLevelName = name;
            Console.WriteLine("== scene " + name + " loaded");
            building = true;
            try { SceneBuilder?.Invoke(name); }
            finally { building = false; }
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) AwakenTree(go);
        }

        // Awake, once, for each behaviour of an active object (after the whole scene is built).
        internal static void Awaken(Behaviour b)
        {
            if (building || b.awoken || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Send(b, "Awake");
        }

        internal static void AwakenTree(GameObject go)
        {
            if (building || go.isAsset || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b) Awaken(b);
            foreach (var child in go.transform.children.ToArray()) AwakenTree(child.gameObject);
        }

        // Calls a message found by name at any visibility; an exception ends only that call.
        internal static void Send(Component c, string message)
        {
            var key = c.GetType().FullName + "." + message;
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = c.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == 0);
                messages[key] = method;
            }
            if (method == null) return;
            try { method.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var r = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            routines.Add(r);
            Step(r);
            return r;
        }

        static bool Ready(Coroutine r)
        {
            if (!r.owner || !r.owner.gameObject || !r.owner.gameObject.activeInHierarchy) { r.done = true; return false; }
            if (r.waitUntil > Time.time) return false;
            if (r.current is WWW www) return www.isDone;
            if (r.current is Coroutine inner) return inner.done;
            // A yielded WaitForEndOfFrame counts as ready here, so the routine resumes in the next
            // frame's coroutine pass, not at the end of the current frame as in Unity.
            return true;
        }

        static void Step(Coroutine r)
        {
            r.frame = frameCount;
            try
            {
                if (!r.routine.MoveNext()) { r.done = true; return; }
                r.current = r.routine.Current;
                r.waitUntil = r.current is WaitForSeconds w ? Time.time + w.seconds : 0;
            }
            catch (Exception e) { r.done = true; Debug.LogException(e); }
        }

        // The screen: each active object with its texts, sprites, sounds, animator flags and GUI buttons.
        public static string Show()
        {
            var sb = new StringBuilder("== " + Application.loadedLevelName + " at " + Time.time.ToString("0.0") + "s\n");
            foreach (var go in objects.Where(o => o.transform.parent == null)) Describe(go, 0, sb);
            foreach (var b in guiButtons) sb.Append("GUI button \"" + b.Value + "\" at " + b.Key + "\n");
            return sb.ToString();
        }

        static void Describe(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            foreach (var c in go.components)
            {
                if (c is UI.Text t) sb.Append(" text=\"" + t.text?.Replace("\n", "\\n") + "\"");
                else if (c is SpriteRenderer sr && sr.sprite) sb.Append(" sprite=" + sr.sprite.name);
                else if (c is UI.Image im && im.sprite) sb.Append(" sprite=" + im.sprite.name);
                else if (c is UI.RawImage ri && ri.texture) sb.Append(" texture=" + ri.texture.name);
                else if (c is UI.Slider sl) sb.Append(" slider=" + sl.value.ToString("0.00"));
                else if (c is UI.Button) sb.Append(" [button]");
                else if (c is AudioSource a && a.isPlaying) sb.Append(" playing=" + a.clip.name);
                else if (c is Animator an && an.flags.Any(f => f.Value))
                    sb.Append(" animator=" + string.Join(",", an.flags.Where(f => f.Value).Select(f => f.Key)));
            }
            sb.Append('\n');
            foreach (var child in go.transform.children) Describe(child.gameObject, depth + 1, sb);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object current;
        internal float waitUntil;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
