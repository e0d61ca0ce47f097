// Stands in for the Unity engine's player loop: scene loading, messages sent by name, the frame loop,
// coroutines, Invoke and deferred destruction. Host-facing (not a Unity name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object wait;      // null (next frame), WWW or Coroutine
        internal float resumeAt;   // WaitForSeconds
        internal int lastFrame;
    }

    public static class Runtime
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> all = new List<Component>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static float time, deltaTime, lastFrameTime;
        internal static int frameCount;
        static bool loading;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public float at;
            public int frame;
        }

        // Resets everything (objects, coroutines, invokes; the clock keeps running) and enters loading mode:
        // no messages until EndScene.
        public static void BeginScene()
        {
            // Old objects are only marked destroyed, with no OnDisable or OnDestroy, which Unity
            // sends to the objects of a scene it unloads.
            foreach (var c in all) c.destroyed = true;
            foreach (var c in all) c.gameObject.destroyed = true;
            roots.Clear(); all.Clear(); pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear();
            loading = true;
        }

        // Awake then OnEnable to each component of each object active in hierarchy, in the order they were added.
        public static void EndScene()
        {
            loading = false;
            foreach (var c in all.ToArray())
                if (c is MonoBehaviour mb && !mb.awake) Sync(mb);
        }

        // Marks go and its children as a prefab asset: out of the scene, no messages, copied by Instantiate.
        public static void MakePrefab(GameObject go)
        {
            roots.Remove(go);
            if (go.transform.parent_ != null) { go.transform.parent_.children.Remove(go.transform); go.transform.parent_ = null; }
            MarkPrefab(go);
        }

        static void MarkPrefab(GameObject go)
        {
            go.prefab = true;
            foreach (var c in go.components) all.Remove(c);
            foreach (var t in go.transform.children) MarkPrefab(t.gameObject);
        }

        static bool Runnable(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.on && mb.enabled_ && !mb.gameObject.prefab && mb.gameObject.activeInHierarchy;
        }

        // One frame: Start (before a behaviour's first Update), Update, coroutines, Invoke, LateUpdate, Destroy.
        public static void Frame()
        {
            // No FixedUpdate is ever sent in this loop, unlike Unity, which calls FixedUpdate at a
            // fixed rate ahead of Update.
            float now = (float)clock.Elapsed.TotalSeconds;
            deltaTime = Math.Min(now - lastFrameTime, 1f / 3f);
            lastFrameTime = time = now;
            frameCount++;
            var snapshot = all.ToArray();
            foreach (var c in snapshot)
                if (c is MonoBehaviour mb && !mb.started && Runnable(mb)) { mb.started = true; Send(mb, "Start", null, false); }
            foreach (var c in snapshot)
                if (c is MonoBehaviour mb && mb.started && Runnable(mb)) Send(mb, "Update", null, false);
            foreach (var co in coroutines.ToArray())
                if (!co.done && Due(co)) Step(co);
            coroutines.RemoveAll(co => co.done);
            foreach (var inv in invokes.ToArray())
            {
                if (inv.at > time || inv.frame >= frameCount || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Send(inv.owner, inv.name, null, false);
            }
            foreach (var c in snapshot)
                if (c is MonoBehaviour mb && mb.started && Runnable(mb)) Send(mb, "LateUpdate", null, false);
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        // Runs frames for that many real seconds, about 60 a second.
        public static void RunFor(float seconds)
        {
            var end = clock.Elapsed + TimeSpan.FromSeconds(seconds);
            while (clock.Elapsed < end)
            {
                var start = clock.Elapsed;
                Frame();
                var rest = TimeSpan.FromSeconds(1.0 / 60) - (clock.Elapsed - start);
                if (rest > TimeSpan.Zero) Thread.Sleep(rest);
            }
        }

        // OnApplicationQuit to every scene behaviour, then PlayerPrefs.Save().
        public static void Quit()
        {
            foreach (var c in all.ToArray())
                if (c is MonoBehaviour mb && mb.awake && !mb.destroyed) Send(mb, "OnApplicationQuit", null, false);
            // Behaviours stay as they are after this, where Unity follows OnApplicationQuit with
            // OnDisable and OnDestroy to the scene's objects.
            PlayerPrefs.Save();
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // An instance method by name (private too, searched up the class hierarchy) taking at most one parameter.
        internal static MethodInfo FindMethod(Type type, string name, bool anyParams)
        {
            var key = (type, anyParams ? "*" + name : name);
            if (methods.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && (anyParams || mi.GetParameters().Length <= 1)) { m = mi; break; }
            return methods[key] = m;
        }

        // Calls the method if the behaviour has it; exceptions are logged. True when a method was found.
        internal static bool Send(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            var m = FindMethod(mb.GetType(), name, false);
            if (m == null) return false;
            try
            {
                // A message returning IEnumerator (IEnumerator Start) runs as a coroutine, as in Unity.
                if (m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }) is IEnumerator e) StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        // Brings a behaviour's messages in line with its state: Awake the first time its object is active in the
        // scene, OnEnable/OnDisable as it turns on or off; an inactive object's coroutines stop.
        internal static void Sync(MonoBehaviour mb)
        {
            if (loading || mb.destroyed || mb.gameObject.prefab) return;
            bool act = mb.gameObject.activeInHierarchy;
            if (act && !mb.awake) { mb.awake = true; Send(mb, "Awake", null, false); }
            bool on = mb.awake && !mb.destroyed && mb.enabled_ && mb.gameObject.activeInHierarchy;
            if (on && !mb.on) { mb.on = true; Send(mb, "OnEnable", null, false); }
            else if (!on && mb.on) { mb.on = false; Send(mb, "OnDisable", null, false); }
            if (!mb.gameObject.activeInHierarchy) StopCoroutines(mb, c => true);
        }

        // After an object's active state or parent changed: its components, then its children.
        internal static void Refresh(GameObject go)
        {
            if (loading || go.prefab || go.destroyed) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Sync(mb);
            foreach (var t in go.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.Dead(obj)) return;
            // A Transform passed here is left untouched with no message, where Unity logs an error
            // that a Transform cannot be destroyed and points to destroying its GameObject.
            if (obj is GameObject go)
            {
                Teardown(go);
                var t = go.transform;
                if (t.parent_ != null) t.parent_.children.Remove(t);
                else roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) Leave(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                all.Remove(c);
            }
            else if (!(obj is Transform)) obj.destroyed = true;
        }

        static void Leave(MonoBehaviour mb)
        {
            if (mb.on) { mb.on = false; Send(mb, "OnDisable", null, false); }
            if (mb.awake && !mb.gameObject.prefab) Send(mb, "OnDestroy", null, false);
            StopCoroutines(mb, c => true);
            invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
        }

        static void Teardown(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Leave(mb);
            foreach (var t in go.transform.children.ToArray()) Teardown(t.gameObject);
            go.destroyed = true;
            foreach (var c in go.components) { c.destroyed = true; all.Remove(c); }
        }

        // ---- coroutines ----

        // Runs at once up to the first yield, as Unity does; null (with an error) on an inactive object.
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (Object.Dead(mb) || !mb.gameObject.activeInHierarchy || mb.gameObject.prefab)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.gameObject?.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, string methodName, object value, bool hasValue)
        {
            var m = FindMethod(mb.GetType(), methodName, true);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var ps = m.GetParameters();
            var args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                if (i == 0 && hasValue) args[i] = value;
                else if (ps[i].HasDefaultValue && ps[i].DefaultValue != null) args[i] = ps[i].DefaultValue;
                else args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
            }
            return StartCoroutine(mb, (IEnumerator)m.Invoke(mb, args), methodName);
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
        {
            foreach (var co in coroutines)
                if (ReferenceEquals(co.owner, mb) && which(co)) co.done = true;
        }

        static bool Due(Coroutine co)
        {
            if (Object.Dead(co.owner) || !co.owner.gameObject.activeInHierarchy) { co.done = true; return false; }
            if (co.lastFrame >= frameCount) return false;
            if (co.wait is WWW www) return www.isDone;
            if (co.wait is Coroutine child) return child.done;
            return time >= co.resumeAt;
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = frameCount;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.done) return;
            if (!more) { co.done = true; return; }
            object y = co.routine.Current;
            // Any yielded value other than WaitForSeconds, WWW, Coroutine or IEnumerator, such as
            // WaitForEndOfFrame, WaitForFixedUpdate or a CustomYieldInstruction like WaitUntil,
            // resumes on the next frame here, where Unity waits for the end of the frame, the next
            // fixed update or the instruction's condition.
            co.wait = null;
            co.resumeAt = 0;
            if (y is WaitForSeconds w) co.resumeAt = time + w.seconds;
            else if (y is WWW || y is Coroutine) co.wait = y;
            else if (y is IEnumerator e)
            {
                var child = StartCoroutine(co.owner, e, null);
                co.wait = child;
                if (child == null) co.done = true;
            }
        }
    }
}
