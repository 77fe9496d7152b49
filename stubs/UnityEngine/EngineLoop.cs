// Stand-in for the Unity engine (UnityEngine): plain replacement so the game runs without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Runs the frames the Unity player would run: Start, 2D physics, Update, coroutines, end-of-frame destroys.
    public static class EngineLoop
    {
        static readonly List<Component> components = new List<Component>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> pending = new List<Object>();
        static int frame;
        static double scaledTime;

        internal static void Register(Component c) { components.Add(c); }

        public static void RunFrame(float dt)
        {
            frame++;
            Time.Advance(dt);
            scaledTime += Time.deltaTime;
            Input.BeginFrame();
            var snapshot = components.ToArray();
            foreach (var c in snapshot)
            {
                var mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.started && mb.enabled && mb.Live) { mb.started = true; Messages.Send(mb, "Start"); }
            }
            // Physics2D.Step is called once a frame, before Update, with every registered
            // component, where Unity steps physics on a fixed timestep, zero or more times a
            // frame.
            Physics2D.Step(components);
            foreach (var c in snapshot)
            {
                var mb = c as MonoBehaviour;
                if ((object)mb != null && mb.started && mb.enabled && mb.Live) Messages.Send(mb, "Update");
            }
            foreach (var r in routines.ToArray())
                if (r.lastFrame != frame && !r.Stopped && r.Ready(scaledTime) && !Step(r)) routines.Remove(r);
            // No LateUpdate is sent, where Unity sends it after Update and the resumed coroutines.
            FlushDestroys();
            Input.EndFrame();
        }

        public static void Reset()
        {
            components.Clear();
            routines.Clear();
            pending.Clear();
            frame = 0;
            scaledTime = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Drop();
            Application.Reset();
            Physics2D.Reset();
            AudioListener.volume = 1f;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            if (Step(r)) routines.Add(r);
        }

        // Runs a coroutine up to its next yield; false when it has ended (or thrown).
        static bool Step(Routine r)
        {
            r.lastFrame = frame;
            while (true)
            {
                var top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); return false; }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) return false;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
                r.wait = y;
                r.resumeAt = y is WaitForSeconds ? scaledTime + ((WaitForSeconds)y).seconds : 0;
                return true;
            }
        }

        internal static void Destroy(Object obj)
        {
            // A Transform is skipped silently, where Unity refuses it with an error message.
            if ((object)obj == null || obj.destroyed || obj.pendingDestroy || obj is Transform) return;
            obj.pendingDestroy = true;
            pending.Add(obj);
        }

        static void FlushDestroys()
        {
            while (pending.Count > 0)
            {
                var batch = pending.ToArray();
                pending.Clear();
                foreach (var obj in batch)
                {
                    if (obj is GameObject) DestroyTree((GameObject)obj);
                    else if (obj is Component) DestroyComponent((Component)obj);
                    else obj.destroyed = true;
                }
            }
            components.RemoveAll(c => c.destroyed);
            routines.RemoveAll(r => r.Stopped);
        }

        static void DestroyTree(GameObject root)
        {
            if (root.destroyed) return;
            var tree = new List<GameObject>();
            Collect(root.transform, tree);
            var behaviours = new List<MonoBehaviour>();
            foreach (var go in tree)
            {
                go.pendingDestroy = true;
                foreach (var c in go.components) if (c is MonoBehaviour && !c.destroyed) behaviours.Add((MonoBehaviour)c);
            }
            foreach (var mb in behaviours) if (mb.enabled) Messages.Send(mb, "OnDisable");
            foreach (var mb in behaviours) Messages.Send(mb, "OnDestroy");
            if ((object)root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
            foreach (var go in tree)
            {
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
        }

        static void Collect(Transform t, List<GameObject> into)
        {
            if (t.gameObject.destroyed) return;
            into.Add(t.gameObject);
            foreach (var child in t.children.ToArray()) Collect(child, into);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            var mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                if (mb.enabled) Messages.Send(mb, "OnDisable");
                Messages.Send(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        sealed class Routine
        {
            internal MonoBehaviour owner;
            internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            internal object wait;
            internal double resumeAt;
            internal int lastFrame;

            internal bool Stopped { get { return owner.destroyed || owner.gameObject.destroyed; } }

            internal bool Ready(double now)
            {
                if (wait is WaitForSeconds) return now >= resumeAt;
                if (wait is WWW) return ((WWW)wait).isDone;
                // Every other yielded value, null included, resumes on the next frame; in Unity a
                // WaitForEndOfFrame resumes later in the same frame.
                return true;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Unity messages: methods found by name (any access) on a component's class, looked up once per type.
    internal static class Messages
    {
        static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Find(Type type, string name, int argc)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + argc;
            MethodInfo found;
            if (cache.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
            cache[key] = found;
            return found;
        }

        internal static bool Call(object target, MethodInfo m, object[] args, out object result)
        {
            result = null;
            try { result = m.Invoke(target, args); return true; }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
            return false;
        }

        internal static void Send(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name, 0);
            object result;
            if (m != null) Call(mb, m, null, out result);
        }

        // A new behaviour wakes as in Unity: Awake, then OnEnable when it is enabled.
        internal static void Wake(MonoBehaviour mb)
        {
            Send(mb, "Awake");
            if (mb.enabled) Send(mb, "OnEnable");
        }

        // Every behaviour of the object: the method with one parameter gets the value, one without gets called bare.
        internal static void SendToObject(GameObject go, string name, bool hasValue, object value)
        {
            object result;
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if ((object)mb == null || mb.destroyed) continue;
                var one = Find(mb.GetType(), name, 1);
                var none = Find(mb.GetType(), name, 0);
                if (one != null && (hasValue || none == null))
                {
                    var pt = one.GetParameters()[0].ParameterType;
                    var arg = value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value;
                    Call(mb, one, new[] { arg }, out result);
                }
                else if (none != null) Call(mb, none, null, out result);
            }
        }
    }
}
