// Stand-in for Unity's player loop: Awake, Start, Update, OnGUI, coroutines, Invoke and end-of-frame
// Destroy, run by frames that the player (player/) drives. Engine itself is not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();
        internal static HashSet<string> buttons = new HashSet<string>(), pendingButtons = new HashSet<string>();
        static bool loading;

        public static bool QuitRequested { get; internal set; }

        /// <summary>True while a coroutine, an Invoke or a tween that ends is still running.</summary>
        public static bool Busy { get { return coroutines.Count > 0 || invokes.Count > 0 || DG.Tweening.DOTween.Running; } }

        /// <summary>Empties the scene, the registered prefabs, the clock and the input, as a new start of the program.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Concat(prefabs.Values))
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            prefabs.Clear();
            keys.Clear();
            pendingKeys.Clear();
            buttons.Clear();
            pendingButtons.Clear();
            DG.Tweening.DOTween.Reset();
            PlayerPrefs.values = null;
            Time.time = 0;
            Time.deltaTime = 0;
            QuitRequested = false;
        }

        /// <summary>Builds a scene: objects made inside build are woken only once it is all built, as a loaded scene is.</summary>
        public static void Load(Action build)
        {
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var go in objects.ToList()) AwakeTree(go, false);
        }

        /// <summary>Takes an object out of the scene: it becomes a prefab, which only copies of it bring to life.</summary>
        public static void MakePrefab(GameObject go, string resourcePath = null)
        {
            objects.Remove(go);
            go.isPrefab = true;
            foreach (Transform child in go.transform) MakePrefab(child.gameObject);
            if (resourcePath != null) prefabs[resourcePath] = go;
        }

        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

        public static void ClickButton(string text) { pendingButtons.Add(text); }

        internal static void Awake(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (loading || behaviour == null || behaviour.awoken) return;
            behaviour.awoken = true;
            // Only Awake is sent here. Unlike Unity, no OnEnable follows it, and nothing in this
            // engine sends OnDisable or OnDestroy, neither when an object is deactivated nor when
            // DestroyNow removes it.
            Call(behaviour, "Awake");
        }

        internal static void AwakeTree(GameObject go, bool children = true)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) Awake(c);
            if (!children) return;
            foreach (Transform child in go.transform) AwakeTree(child.gameObject);
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static object Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            for (Type t = behaviour.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, args.Select(a => a.GetType()).ToArray(), null);
                if (m == null) continue;
                try { return m.Invoke(behaviour, args); }
                catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
                return null;
            }
            return null;
        }

        /// <summary>One frame: Start, Update, due Invokes, coroutines, OnGUI, then the frame's Destroys.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            keys = pendingKeys;
            pendingKeys = new HashSet<KeyCode>();
            buttons = pendingButtons;
            pendingButtons = new HashSet<string>();

            foreach (var b in Live().Where(b => b.awoken && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Live().Where(b => b.started)) Call(b, "Update");
            foreach (var invoke in invokes.Where(i => i.Key <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                invoke.Value();
            }
            foreach (var routine in coroutines.ToList())
            {
                if (routine.resumeAt <= Time.time) Step(routine);
            }
            foreach (var b in Live()) Call(b, "OnGUI");
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
        }

        static void DestroyNow(Object o)
        {
            var go = o as GameObject;
            if (go == null)
            {
                o.destroyed = true;
                var c = o as Component;
                if (c != null) c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            go.transform.SetParentLocal(null);
            objects.Remove(go);
        }

        public static void Pause(bool paused)
        {
            foreach (var b in Live()) Call(b, "OnApplicationPause", paused);
        }

        /// <summary>What Unity does when the application quits: OnApplicationQuit on every live script.</summary>
        public static void Quit()
        {
            foreach (var b in Live()) Call(b, "OnApplicationQuit");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine c)
        {
            bool more = false;
            if (c.owner && c.owner.gameObject.activeInHierarchy)
            {
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); }
            }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            // A yielded WaitForSeconds delays the routine by its seconds. Any other yielded value
            // resumes the routine on the next frame, a yielded Coroutine included, whereas Unity
            // waits for a yielded Coroutine to finish.
            var wait = c.routine.Current as WaitForSeconds;
            c.resumeAt = Time.time + (wait != null ? wait.seconds : 0.0001f);
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            invokes.Add(new KeyValuePair<float, Action>(Time.time + time, () =>
            {
                if (owner) Call(owner, methodName);
            }));
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
    }

    public static class GUI
    {
        /// <summary>
        /// Draws nothing and ignores position. It returns true during the frame after ClickButton
        /// was called with the same text, so every button with that text reports the click in that
        /// frame, whereas Unity draws the button and reports only a real click on it.
        /// </summary>
        public static bool Button(Rect position, string text) { return Engine.buttons.Contains(text); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }
}
