// Stands in for the Unity engine: UnityEngine.Object (destroyed objects equal null, Destroy, Instantiate, find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Treats destroyed objects as null in comparisons and bool tests, defers Destroy to Engine's
    /// end-of-frame list, and clones hierarchies by copying fields and remapping references to the
    /// copies.
    /// </summary>
    public class Object
    {
        internal bool dead;
        string _name;
        internal virtual Object named => this;
        public string name { get => named._name; set => named._name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.dead, bn = b is null || b.dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.dead;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && dead;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // The object goes at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj) Engine.doomed.Add(obj);
        }

        public static Object Instantiate(Object original) => Clone(original);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Clone(original, position, rotation);

        // Copies a GameObject (or a component's GameObject) with its components, children and serialized
        // field values; references into the copied hierarchy point at the copies.
        static Object Clone(Object original, Vector3? position = null, Quaternion? rotation = null)
        {
            if (original is not GameObject && original is not Component)
            {
                var o = (Object)original.MemberwiseClone();
                o.name = original.name + "(Clone)";
                return o;
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject Make(GameObject g, Transform parent)
            {
                var d = new GameObject(g.name) { activeSelf = g.activeSelf, layer = g.layer, tag = g.tag };
                map[g] = d;
                map[g.transform] = d.transform;
                d.transform.CopyFrom(g.transform, parent);
                foreach (var c in g.components)
                    if (c is not Transform && !c.dead)
                    {
                        var n = (Component)Activator.CreateInstance(c.GetType(), true);
                        n.gameObject = d;
                        d.components.Add(n);
                        map[c] = n;
                    }
                foreach (var ch in g.transform.children) Make(ch.gameObject, d.transform);
                return d;
            }
            var root = Make(src, null);
            root.name = src.name + "(Clone)";
            if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
            foreach (var kv in map.ToArray())
                if (kv.Key is Component c && c is not Transform) CopyFields(c, kv.Value, map, 0);
            foreach (var g in root.Tree().ToList())
                foreach (var c in g.components.ToList()) { Engine.Fill(c); Engine.Refresh(c); }
            return (Object)map[original];
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool all = t.Assembly == typeof(Object).Assembly || src is not Component;
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!all && !f.IsPublic && !f.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField")) continue;
                    var v = f.GetValue(src);
                    if (Copyable(v, depth)) f.SetValue(dst, Remap(v, map, depth));
                }
            }
        }

        static bool Copyable(object v, int depth)
        {
            if (v == null || v is string || v is Object || v.GetType().IsValueType) return true;
            if (depth > 6 || v is Delegate) return false;
            var t = v.GetType();
            return t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
        }

        static object Remap(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) n.Add(Remap(e, map, depth + 1));
                return n;
            }
            if (v.GetType().IsValueType) return v;
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjects<T>().ToArray();
        internal static IEnumerable<T> FindObjects<T>() =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.dead).OfType<T>().ToList();
    }
}
