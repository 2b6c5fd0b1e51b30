// A stand-in for the Unity engine, not the engine: objects, components, transforms and the frame loop
// that the start drives. No renderer and no sound device.
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => a is null ? Dead(b) : b is null ? Dead(a) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destroys at once, children first, unlike Unity, which waits until the end of the frame;
        /// anything that is not a live GameObject, a component included, is left as it is, whereas
        /// Unity can remove a lone component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g && g != null)
            {
                foreach (Transform child in g.transform.children.ToArray()) Destroy(child.gameObject);
                g.transform.parent?.children.Remove(g.transform);
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
                Engine.objects.Remove(g);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (target is GameObject g) g.kept = true;
        }

        /// <summary>
        /// Also returns components on inactive objects, unlike Unity, which skips them by default.
        /// </summary>
        public static Object FindObjectOfType(Type type) =>
            Engine.objects.SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject copy = Copy(original);
            copy.name += "(Clone)";
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            return copy;
        }

        static GameObject Copy(GameObject original)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? [typeof(RectTransform)] : []);
            copy.tag = original.tag;
            copy.active = original.active;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Where(c => c is not Transform))
            {
                // The clone keeps the original's references and its awoken and started flags, so a
                // copy of a running script gets no Awake or Start; Unity wakes each copy and
                // points references inside the copied hierarchy at the copies.
                var clone = (Component)c.MemberwiseClone();
                // Arrays such as line positions and collider points belong to the copy alone.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(c) is Array a) f.SetValue(clone, a.Clone());
                copy.Attach(clone);
            }
            foreach (Transform child in original.transform.children.ToArray())
                Copy(child.gameObject).transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform { get; }
        internal readonly List<Component> components = new();
        internal bool active = true, kept;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Only RectTransform is taken from the type list; Unity also adds every other listed
            // component.
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) Engine.behaviours.Add(b);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// No OnEnable or OnDisable is called, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            return c;
        }

        /// <summary>
        /// An undefined tag gives an empty array, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((Engine.time + time, this, methodName));

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);
    }

    public enum Space { Self }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (value == parentTransform) return;
                Vector3 worldPosition = position, worldScale = lossyScale;
                Quaternion worldRotation = rotation;
                SetParent(value);
                position = worldPosition;
                rotation = worldRotation;
                localScale = Unscale(worldScale, value == null ? Vector3.one : value.lossyScale);
            }
        }

        internal void SetParent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        static Vector3 Unscale(Vector3 v, Vector3 scale) => new Vector3(v.x / scale.x, v.y / scale.y, v.z / scale.z);

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPosition + localRotation * Vector3.Scale(p, localScale);
            return parent == null ? q : parent.TransformPoint(q);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parent != null) p = parent.InverseTransformPoint(p);
            return Unscale(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        /// <summary>Turns about the object's own axes.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) =>
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    /// <summary>The frame loop that the start drives: one call of Frame is one frame of 0.02 s.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<MonoBehaviour> behaviours = new();
        internal static readonly List<(double due, MonoBehaviour behaviour, string method)> invokes = new();
        internal static double time;
        internal static int sceneToLoad = -1;

        static bool Live(MonoBehaviour b) => b != null && b.gameObject.activeInHierarchy;

        /// <summary>
        /// Unlike Unity, a script's Awake waits for the next frame instead of running when the
        /// script is created, and FixedUpdate runs once per frame.
        /// </summary>
        public static void Frame()
        {
            behaviours.RemoveAll(b => b == null);
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour b in all.Where(b => !b.awoken))
                if (Live(b)) { b.awoken = true; b.Call("Awake"); }
            foreach (MonoBehaviour b in all.Where(b => b.awoken && !b.started))
                if (Live(b)) { b.started = true; b.Call("Start"); }
            foreach (MonoBehaviour b in all.Where(b => b.started))
                if (Live(b)) b.Call("FixedUpdate");
            foreach (MonoBehaviour b in all.Where(b => b.started))
                if (Live(b)) b.Call("Update");

            time += 0.02;
            var due = invokes.Where(i => i.due <= time + 1e-6).ToArray();
            invokes.RemoveAll(due.Contains);
            foreach (var i in due)
                if (i.behaviour != null) i.behaviour.Call(i.method);

            if (sceneToLoad >= 0)
            {
                int scene = sceneToLoad;
                sceneToLoad = -1;
                foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.kept).ToArray()) Object.Destroy(g);
                SceneManager.builders[scene]();
            }
            Input.before = new HashSet<string>(Input.held);
        }
    }
}
