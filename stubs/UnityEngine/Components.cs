// Stands in for the Unity engine: Component, Behaviour, Transform and the plain rendering, sound, camera and physics components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken, started, live;
        public GameObject gameObject { get; internal set; }
        internal override Object named => gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public Animation animation => GetComponent<Animation>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Camera camera => GetComponent<Camera>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; Engine.Refresh(this); } }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        internal Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        internal Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            return Vector3.Scale(Quaternion.Inverse(localRotation) * (p - localPosition), Inverse(localScale));
        }
        static Vector3 Inverse(Vector3 s) => new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);

        // Keeps the world position, rotation and scale, as Unity does when the parent is assigned.
        public Transform parent
        {
            get => _parent;
            set
            {
                if (value == _parent) return;
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                Attach(value);
                position = p;
                rotation = r;
                localScale = value == null ? s : Vector3.Scale(s, Inverse(value.lossyScale));
                Engine.RefreshTree(gameObject);
            }
        }
        void Attach(Transform p)
        {
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
        }
        internal void Detach() => Attach(null);
        internal void CopyFrom(Transform t, Transform parent)
        {
            Attach(parent);
            localPosition = t.localPosition;
            localRotation = t.localRotation;
            localScale = t.localScale;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
        public Transform FindChild(string name) => Find(name);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public int renderQueue { get; set; }
        public Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
        }
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
    }

    public class Renderer : Component
    {
        bool instanced;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        // Reading material gives this renderer its own copy of the shared material, as in Unity.
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
                instanced = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class ParticleRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public static class Physics
    {
        // Ray against the enabled box colliders of active objects (axis-aligned boxes in world space).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (var b in Object.FindObjects<BoxCollider>())
            {
                if (!b.enabled) continue;
                Vector3 c = b.transform.position, h = Vector3.Scale(b.size, b.transform.lossyScale) / 2;
                // Because near starts at 0, a ray that begins inside a box hits it at the ray's
                // origin; Unity's Raycast skips colliders that the ray starts inside.
                float near = 0, far = float.MaxValue;
                bool hit = true;
                for (int i = 0; i < 3 && hit; i++)
                {
                    float o = Axis(ray.origin, i), d = Axis(ray.direction, i), lo = Axis(c, i) - Math.Abs(Axis(h, i)), hi = Axis(c, i) + Math.Abs(Axis(h, i));
                    if (Math.Abs(d) < 1e-7f) { hit = o >= lo && o <= hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    hit = near <= far;
                }
                // Only point is filled in, whereas Unity's RaycastHit also gives the collider,
                // normal and distance.
                if (hit && near < best) { best = near; hitInfo.point = ray.origin + ray.direction * near; }
            }
            return best < float.MaxValue;
        }
        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    public class Camera : Behaviour
    {
        public float depth { get; set; }
        public static Camera main => Object.FindObjects<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
        // Orthographic view, one world unit per pixel, centred on the screen.
        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.TransformPoint(new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0)), transform.rotation * Vector3.forward);
    }

    public class AnimationState
    {
        public float normalizedTime { get; set; }
    }

    // Plays nothing: a clip is over as soon as it is started.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        /// <summary>
        /// An unknown name makes a new state here; Unity's Animation indexer returns null when it
        /// has no clip of that name.
        /// </summary>
        public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();
        public bool isPlaying => false;
        public bool Play() => true;
        /// <summary>
        /// This returns true for any name; Unity returns false when there is no clip to play.
        /// </summary>
        public bool Play(string animation) { this[animation].normalizedTime = 1; return true; }
        public void Blend(string animation) => this[animation].normalizedTime = 1;
        public void Rewind() { foreach (var s in states.Values) s.normalizedTime = 0; }
        public void Sample() { }
        public void Stop() { }
    }

    public class AudioClip : Object
    {
        public bool isReadyToPlay => true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>
        /// time never advances while the source plays, but in Unity it runs on with playback.
        /// </summary>
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; time = 0; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public struct Particle
    {
        public float size { get; set; }
    }

    public class ParticleEmitter : Component
    {
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public Particle[] particles { get; set; } = new Particle[0];
        /// <summary>
        /// Nothing is emitted or moved, so particles changes only when it is set; Unity's legacy
        /// emitter fills it as it emits.
        /// </summary>
        public void Simulate(float deltaTime) { }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1;
        /// <summary>
        /// Clear does nothing here; in Unity it removes the system's live particles.
        /// </summary>
        public void Clear() { }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Gradient { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
}
