// Stands in for the Unity engine: GameObject (components, activity, find, messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps components in a list and the hierarchy through Transform children, with activity, path
    /// and tag lookups, and message delivery to the MonoBehaviours of an object or its subtree;
    /// every new object registers itself with Engine.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, whereas Unity throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.RefreshTree(this);
        }

        // This object and its descendants, parents first.
        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var c in transform.children.ToList())
                foreach (var g in c.gameObject.Tree()) yield return g;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Fill(c);
            Engine.Refresh(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.dead && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        internal T[] Own<T>() => components.Where(c => !c.dead).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.Own<T>()).ToArray();

        public Renderer renderer => GetComponent<Renderer>();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.PathIs(name));
        bool PathIs(string path)
        {
            int i = path.LastIndexOf('/');
            if (i < 0) return name == path;
            if (path.Substring(i + 1) != name) return false;
            var p = transform.parent;
            return i == 0 ? p == null : p != null && p.gameObject.PathIs(path.Substring(0, i));
        }
        /// <summary>
        /// A tag that is not defined gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Deliver(new[] { this }, methodName, value, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Deliver(Tree(), methodName, value, options);
        static void Deliver(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            foreach (var g in targets.ToList())
                if (g.activeInHierarchy)
                    foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                        got |= !b.dead && Engine.Call(b, methodName, value, true);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
