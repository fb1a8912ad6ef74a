// Stands in for the Unity engine: the player loop (harness used by the example and the tests) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Example")]

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.time;
        /// <summary>
        /// Every frame lasts exactly Engine.frameTime, 1/30 s unless it is changed; in Unity
        /// deltaTime follows the real length of each frame.
        /// </summary>
        public static float deltaTime => Engine.frameTime;
    }

    public static class Engine
    {
        public static float frameTime = 1f / 30;
        internal static double time;
        internal static int frame;
        static bool inStep;
        internal static int CurrentFrame => inStep ? frame : frame - 1;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal class Invocation { public MonoBehaviour owner; public string name; public double due; public float rate; }

        // One frame: pending Start()s, Update(), Invoke()s, coroutines, LateUpdate(), OnGUI(), end-of-frame
        // coroutines and destroys; then Time advances.
        public static void Step()
        {
            inStep = true;
            try
            {
                foreach (var b in Live()) if (!b.started && b.live) { b.started = true; Call(b, "Start"); }
                // No FixedUpdate or physics step runs in this loop, unlike Unity's loop.
                foreach (var b in Live()) if (b.started && b.live) Call(b, "Update");
                foreach (var i in invokes.ToList())
                {
                    if (!invokes.Contains(i) || i.due > time + 1e-6) continue;
                    if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                    if (!i.owner.dead && !Call(i.owner, i.name))
                        Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                }
                Resume(false);
                foreach (var b in Live()) if (b.started && b.live) Call(b, "LateUpdate");
                GUILayout.labels.Clear();
                // OnGUI runs once a frame here; Unity calls it once per GUI event, which is
                // usually several times a frame, for layout and repaint.
                foreach (var b in Live()) if (b.started && b.live) Call(b, "OnGUI");
                Resume(true);
                while (doomed.Count > 0) { var d = doomed[0]; doomed.RemoveAt(0); Kill(d); }
            }
            finally { inStep = false; }
            frame++;
            time += frameTime;
        }

        public static void RunSeconds(float s)
        {
            double end = time + s - 1e-6;
            while (time < end) Step();
        }

        // Drops every object at once (no callbacks), resets time, forgets the PlayerPrefs read into memory and seeds Random, so that a run repeats.
        public static void Reset()
        {
            foreach (var g in objects) { g.dead = true; foreach (var c in g.components) c.dead = true; }
            objects.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); GUILayout.labels.Clear();
            time = 0;
            frame = 0;
            PlayerPrefs.prefs = null;
            Random.rng = new System.Random(1);
        }

        static List<MonoBehaviour> Live() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Resume(bool endOfFrame)
        {
            foreach (var c in routines.ToList())
            {
                if (c.done) continue;
                if (c.owner.dead || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.Ready(endOfFrame)) c.Advance();
            }
            routines.RemoveAll(c => c.done);
        }

        internal static void StopRoutines(Predicate<Coroutine> which)
        {
            foreach (var c in routines) if (which(c)) c.done = true;
        }

        // Brings Awake/OnEnable/OnDisable in line with the object's activity and the behaviour's enabled flag.
        internal static void Refresh(Component c)
        {
            if (c is not MonoBehaviour b || b.dead) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken) { b.awoken = true; Call(b, "Awake"); active = b.gameObject.activeInHierarchy; }
            bool want = active && b.enabled && !b.dead;
            if (want == b.live) return;
            b.live = want;
            Call(b, want ? "OnEnable" : "OnDisable");
            if (!active) StopRoutines(r => r.owner == b);
        }

        internal static void RefreshTree(GameObject g)
        {
            foreach (var o in g.Tree().ToList())
                foreach (var c in o.components.ToList()) Refresh(c);
        }

        static void Kill(Object o)
        {
            if (o.dead) return;
            if (o is GameObject g)
            {
                var all = g.Tree().ToList();
                var comps = all.SelectMany(x => x.components).ToList();
                foreach (var b in comps.OfType<MonoBehaviour>()) if (b.live) { b.live = false; Call(b, "OnDisable"); }
                foreach (var c in comps) Drop(c);
                foreach (var x in all) { x.dead = true; objects.Remove(x); }
                g.transform.Detach();
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
                Drop(c);
                c.gameObject.components.Remove(c);
            }
            else o.dead = true;
        }

        static void Drop(Component c)
        {
            if (c is MonoBehaviour b)
            {
                StopRoutines(r => r.owner == b);
                invokes.RemoveAll(i => i.owner == b);
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.dead = true;
        }

        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        internal static MethodInfo[] Methods(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && list.Count == 0; t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1));
            return methods[(type, name)] = list.ToArray();
        }

        // Calls a message method by name (public or private); an IEnumerator result runs as a coroutine.
        internal static bool Call(MonoBehaviour b, string name, object value = null, bool withValue = false)
        {
            var ms = Methods(b.GetType(), name);
            if (ms.Length == 0) return false;
            var m = withValue ? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null
                ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value))) : null;
            m ??= ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) { Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name); return true; }
            try
            {
                if (m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null) is IEnumerator e && !b.dead) b.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
            return true;
        }

        internal static void Report(Exception ex) => Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);

        // What loading a scene does: a game script's empty public list or array field is empty, and an
        // empty field of an NGUI widget type gets a child object named after the field, carrying that widget.
        internal static void Fill(Component c)
        {
            if (c is not MonoBehaviour || c.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var t = f.FieldType;
                if (f.GetValue(c) == null && (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
                if (!typeof(Component).IsAssignableFrom(t) || t.Assembly != typeof(Engine).Assembly || t.Namespace == "UnityEngine" || t.IsAbstract
                    || f.GetValue(c) is Object o && o) continue;
                var child = new GameObject(f.Name);
                child.transform.parent = c.transform;
                f.SetValue(c, child.AddComponent(t));
            }
        }
    }
}
