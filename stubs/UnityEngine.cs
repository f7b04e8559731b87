// A stand-in for the Unity engine, not the engine itself: objects, components and transforms, the
// frame loop and scene host calls. No physics simulation, rendering or animation playback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

#pragma warning disable SYSLIB0050 // [NonSerialized] marks what Instantiate leaves out, as Unity's serializer does

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal virtual bool destroyed => false;

        // Unity counts a destroyed object as null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destroys at once and only GameObjects; Unity defers destruction to the end of the frame
        /// and also destroys a component passed in.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g && !g.dead)
            {
                g.transform.SetParent(null, false);
                g.Kill();
            }
        }

        /// <summary>
        /// Unlike Unity, the copy's scripts get Awake only at the next Frame, not during
        /// Instantiate.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = (original as GameObject ?? (original as Component).gameObject).Copy(copies, parent);
            copy.name += "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies)
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, copies);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)copies[original];
        }

        // Engine components keep all their state; scripts keep their public and [SerializeField] fields.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> copies)
        {
            for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
            {
                bool script = type.Namespace == null || !type.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || script && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    object value = field.GetValue(from);
                    field.SetValue(to, value is Object obj && copies.TryGetValue(obj, out Object copy) ? copy : value);
                }
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool dead;
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            all.Add(this);
        }

        internal override bool destroyed => dead;
        public GameObject gameObject => this;
        public bool activeInHierarchy => !dead && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Unity logs an error for an undefined tag; this stub just compares.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;
        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable or OnDisable and may run Awake at once.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unity runs Awake at once on an active object; here it waits for the next Frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        Component Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                components.Remove(transform);
                components.Insert(0, transform = t);
            }
            else
                components.Add(component);
            return component;
        }

        /// <summary>
        /// No receiver gives silence here; Unity's default options log an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
                MonoBehaviour.Call(script, methodName, value);
        }

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.Tree(includeInactive))
                    yield return g;
        }

        internal GameObject Copy(Dictionary<Object, Object> copies, Transform parent)
        {
            GameObject copy = new GameObject(name) { layer = layer, tag = tag, activeSelf = activeSelf };
            copies[this] = copy;
            foreach (Component component in components)
                copies[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            copy.transform.SetParent(parent, false);
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copies, copy.transform);
            return copy;
        }

        internal void Kill()
        {
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Kill();
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>())
                if (script.awoken)
                    MonoBehaviour.Call(script, "OnDestroy");
            dead = true;
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        [field: NonSerialized]
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool destroyed => gameObject.dead;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            gameObject.Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool awoken, started;

        internal static void Call(MonoBehaviour script, string methodName, params object[] args) =>
            script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);

        // Host: one frame of Unity's loop. Objects made during the frame join in the next.
        public static void Frame()
        {
            MonoBehaviour[] scripts = GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour script in scripts)
                if (!script.awoken && script.gameObject.activeInHierarchy)
                {
                    script.awoken = true;
                    Call(script, "Awake");
                }
            foreach (MonoBehaviour script in scripts)
                if (script.awoken && !script.started && script.isActiveAndEnabled)
                {
                    script.started = true;
                    Call(script, "Start");
                }
            foreach (MonoBehaviour script in scripts)
                if (script.started && script.isActiveAndEnabled)
                    Call(script, "Update");
            // Time.time grows by a fixed deltaTime and timeScale is ignored; in Unity deltaTime
            // varies per frame and is scaled by timeScale.
            Time.time += Time.deltaTime;
            Input.EndFrame();
        }
    }

    public class Transform : Component
    {
        [NonSerialized]
        Transform parent_;
        [NonSerialized]
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parent_; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children by exact name; Unity's Find also takes slash-separated paths.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 lossyScale => parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale);

        public Vector3 position
        {
            get => parent_ == null ? localPosition : parent_.ToWorld(localPosition);
            set => localPosition = parent_ == null ? value : parent_.ToLocal(value);
        }

        public Quaternion rotation
        {
            get => parent_ == null ? localRotation : parent_.rotation * localRotation;
            set => localRotation = parent_ == null ? value.orIdentity : parent_.rotation.inverse * value.orIdentity;
        }

        internal void SetParent(Transform parent, bool keepWorldPose)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parent_?.children.Remove(this);
            parent_ = parent;
            parent?.children.Add(this);
            if (!keepWorldPose)
                return;
            position = pos;
            rotation = rot;
            localScale = parent == null ? scale : Vector3.Divide(scale, parent.lossyScale);
        }

        Vector3 ToWorld(Vector3 p)
        {
            Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parent_ == null ? q : parent_.ToWorld(q);
        }

        Vector3 ToLocal(Vector3 p) =>
            Vector3.Divide(localRotation.inverse * ((parent_ == null ? p : parent_.ToLocal(p)) - localPosition), localScale);

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void Translate(Vector3 translation) => position = position + rotation * translation;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Vector3 size = Vector3.one; // host: the local box that stands for the mesh
        public Bounds bounds => Bounds.Of(transform, size);
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 size = Vector3.one; // host
        public Bounds bounds => Bounds.Of(transform, size);
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force; // Impulse, mass 1
    }

    public class Animator : Behaviour
    {
        [NonSerialized]
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetTrigger(string name) => bools[name] = true;
        /// <summary>
        /// SetInteger and Play do nothing here; Unity stores the parameter and changes state.
        /// </summary>
        public void SetInteger(string name, int value) { }
        public void Play(string stateName) { }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Ignores tags; Unity's Camera.main is the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Collision(Collider collider) => this.collider = collider; // host
    }

    public class Material : Object
    {
        public Color color;
    }

    public class Sprite : Object { }

    public class ScriptableObject : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    public class HideInInspector : Attribute { }

    public class SerializeField : Attribute { }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The attribute does nothing here; Unity adds the named component when this one is added.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    public enum KeyCode { Space = 32, Mouse0 = 323 }

    public enum ForceMode { Impulse = 1 }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        // The nearest enabled collider box that the ray meets within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction / direction.magnitude;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || (layerMask & 1 << collider.gameObject.layer) == 0)
                    continue;
                // Uses the axis-aligned world box, so a rotated collider is tested by its larger
                // enclosing box; Unity tests the collider's own shape.
                Bounds b = collider.bounds;
                // near starts at 0, so a ray starting inside a box hits it; Unity's Raycast
                // ignores colliders that contain the origin.
                float near = 0f, far = maxDistance;
                Slab(origin.x, d.x, b.center.x, b.size.x / 2f, ref near, ref far);
                Slab(origin.y, d.y, b.center.y, b.size.y / 2f, ref near, ref far);
                Slab(origin.z, d.z, b.center.z, b.size.z / 2f, ref near, ref far);
                if (near <= far)
                {
                    maxDistance = near;
                    hitInfo.transform = collider.transform;
                }
            }
            return hitInfo.transform != null;
        }

        static void Slab(float origin, float direction, float center, float half, ref float near, ref float far)
        {
            if (direction == 0f)
            {
                if (Math.Abs(origin - center) > half)
                    far = -1f;
                return;
            }
            float t1 = (center - half - origin) / direction, t2 = (center + half - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
        }
    }

    public struct LayerMask
    {
        public static readonly string[] names = new string[32]; // host: the project's layer names
        public static int GetMask(params string[] layerNames) => names.Select((n, i) => layerNames.Contains(n) ? 1 << i : 0).Sum();
    }

    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static float time;
        public static float timeScale = 1f;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Vector3 mousePosition; // host moves the mouse
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        public static void Press(KeyCode key) // host
        {
            held.Add(key);
            down.Add(key);
        }

        public static void Release(KeyCode key) // host
        {
            held.Remove(key);
            up.Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    /// <summary>
    /// Held in memory for this run only; Unity keeps PlayerPrefs between runs.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear(); // host
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? JsonSerializer.Deserialize<T>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true }) : null;
        }
    }
}
