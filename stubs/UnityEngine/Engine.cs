// Stand-in for the Unity engine's player loop: lifecycle messages, the frame loop, coroutines, Invoke, Destroy, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The frame loop the host (the player, or a test) drives: Engine.Step() runs one frame.</summary>
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        static List<(float at, Action action)> timers = new List<(float, Action)>();
        public static float FrameTime = 1 / 30f;

        /// <summary>Unloads every object (a new scene): used by the host between runs.</summary>
        public static void Reset()
        {
            foreach (var g in roots.ToList()) DestroyNow(g);
            roots.Clear(); destroyQueue.Clear(); timers.Clear();
            Time.time = 0; Time.timeScale = 1; Time.frameCount = 0;
            Input.axes.Clear();
        }

        internal static void After(float seconds, Action action) => timers.Add((Time.time + seconds, action));

        public static IEnumerable<GameObject> AllObjects()
        {
            IEnumerable<GameObject> Walk(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Walk(c.gameObject)));
            return roots.ToList().SelectMany(Walk);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        /// <summary>
        /// Only methods without parameters are matched, so messages that take an argument, such as
        /// OnApplicationPause(bool), are never found.
        /// </summary>
        static MethodInfo Find(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            return methods[(t, name)] = m;
        }
        internal static object Call(object target, string name)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        /// <summary>A component became active and enabled in the hierarchy: Awake once, then OnEnable.</summary>
        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable");
        }
        internal static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            // This also runs on enabled = false, so disabling a script stops its coroutines here;
            // in Unity only deactivating or destroying the GameObject stops them.
            mb.StopAllCoroutines();
            Call(mb, "OnDisable");
        }

        internal static void HierarchyChanged(GameObject g, bool nowActive)
        {
            var all = new List<GameObject>();
            void Walk(GameObject x) { all.Add(x); foreach (var c in x.transform.children.ToList()) if (c.gameObject.active) Walk(c.gameObject); }
            Walk(g);
            foreach (var x in all)
                foreach (var c in x.components.ToList())
                {
                    if (c.destroyed || x.destroyed) continue;
                    if (nowActive) Activate(c);
                    else if (c is Behaviour b && b.enabled) Deactivate(c);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToList()) DestroyComponent(c, g.activeInHierarchy);
                if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform); else roots.Remove(g);
                g.destroyed = true;
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject in this stub; Unity refuses
                // and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (active && mb.enabled) Deactivate(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                mb.invokes.Clear();
            }
            c.destroyed = true;
        }

        /// <summary>One frame: timers, Start, Update, coroutines, Invoke, LateUpdate, then the frame's Destroy calls.</summary>
        public static void Step(float dt = -1)
        {
            if (dt < 0) dt = FrameTime;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.frameCount++;
            Time.realtimeSinceStartup += dt;

            foreach (var t in timers.Where(t => t.at <= Time.time).ToList()) { timers.Remove(t); t.action(); }
            var live = AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var mb in live)
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in live)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "Update");
            foreach (var mb in live)
            {
                if (mb.destroyed) continue;
                foreach (var co in mb.coroutines.ToList()) if (!co.done && co.Ready()) co.Step();
                foreach (var inv in mb.invokes.Where(i => i.at <= Time.time).ToList())
                {
                    if (!mb.invokes.Remove(inv)) continue;
                    if (inv.repeat >= 0) mb.invokes.Add((inv.name, inv.at + Math.Max(inv.repeat, 1e-3f), inv.repeat));
                    if (mb.isActiveAndEnabled || inv.repeat < 0) Call(mb, inv.name);
                }
            }
            foreach (var mb in live)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "LateUpdate");
            while (destroyQueue.Count > 0)
            {
                var queue = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in queue) DestroyNow(o);
            }
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            do Step(); while (Time.time < end - 1e-4f);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1 / 30f;
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// Advances by each Step's dt, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }
    public class CustomYieldInstruction : YieldInstruction, IEnumerator
    {
        public virtual bool keepWaiting => false;
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    /// <summary>
    /// Resumes like yield return null, at the next frame's coroutine pass, not at the end of the
    /// current frame as in Unity.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    /// <summary>A running coroutine: runs to its first yield at once, then resumes each frame its yield allows.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator Routine;
        internal string MethodName;
        internal bool done;
        object waiting;
        float resumeAt;
        int startFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Routine = routine;
            MethodName = routine?.GetType().Name is string n && n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : null;
            if (routine != null) stack.Push(routine);
            else done = true;
        }

        internal bool Ready()
        {
            switch (waiting)
            {
                case WaitForSeconds _: return Time.time >= resumeAt - 1e-5f;
                case Coroutine c: return c.done;
                case WWW w: return w.isDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return Time.frameCount > startFrame;
            }
        }

        internal void Step()
        {
            startFrame = Time.frameCount;
            while (!done && stack.Count > 0)
            {
                bool more;
                try { more = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                waiting = stack.Peek().Current;
                switch (waiting)
                {
                    case WaitForSeconds w: resumeAt = Time.time + w.seconds; return;
                    case IEnumerator inner when !(waiting is CustomYieldInstruction): stack.Push(inner); continue;
                    default: return;
                }
            }
            if (stack.Count == 0) Finish();
        }

        void Finish() { done = true; owner.coroutines.Remove(this); }
    }
}
