// Stand-in for Unity's engine: objects, components, the transform hierarchy, prefabs and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Equality here is plain reference equality, so a destroyed object never equals null, unlike
    /// Unity, whose Object overrides == to treat destroyed objects as null.
    /// </summary>
    public class Object
    {
        private string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>
        /// Only GameObjects are handled; a component passed here stays in place, unlike Unity,
        /// which removes it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.MarkDestroyed();
        }

        // A copy of the object and its children in the scene; serialized fields are copied and
        // references inside the copied hierarchy point at the copies.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject copy = Copy(original, map, pairs);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            var found = new List<T>();
            foreach (GameObject go in GameObject.all)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) found.Add(t);
            return found.ToArray();
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.activeSelf = original.activeSelf;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                Component made = copy.AddComponent(c.GetType());
                made.enabledState = c.enabledState;
                map[c] = made;
                pairs.Add((c, made));
            }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, map, pairs).transform.SetParent(copy.transform, false);
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType))
                        f.SetValue(to, Remap(f.GetValue(from), f.FieldType, map));
        }

        private static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object Remap(object value, Type type, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    Array array = Array.CreateInstance(type.GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), type.GetElementType(), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (object item in l) list.Add(Remap(item, type.GetGenericArguments()[0], map));
                    return list;
                default:
                    return value;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool destroyed;
        internal bool dying;
        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, which throws for a tag that is not
        /// defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        // A root built outside the scene: never started nor updated, only copied by Instantiate.
        public bool prefab;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes. No OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) PlayerLoop.behaviours.Add(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        public bool CompareTag(string value) => tag == value;

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            all.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();

        /// <summary>
        /// Matches the whole name only, unlike Unity, which reads a name containing slashes as a
        /// path.
        /// </summary>
        public static GameObject Find(string name) => all.Find(go => go.name == name && go.activeInHierarchy);

        internal void MarkDestroyed()
        {
            if (dying) return;
            dying = true;
            PlayerLoop.dying.Add(this);
            foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
        }
    }

    public class Component : Object
    {
        internal bool enabledState = true;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled
        {
            get => enabledState;
            set
            {
                bool was = enabledState;
                enabledState = value;
                // Only switching from on to off sends a message; switching a behaviour on sends no
                // OnEnable, unlike Unity.
                if (was && !value && gameObject.activeInHierarchy) PlayerLoop.Send(this, "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) => PlayerLoop.Schedule(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.Schedule(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => PlayerLoop.invokes.RemoveAll(i => i.target == this && i.method == methodName);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; private set; }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (!worldPositionStays) return;
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Searches direct children by exact name only, unlike Unity, which also accepts a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.name == name);

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void LookAt(Transform target)
        {
            Vector3 direction = target.position - position;
            if (direction.magnitude > 0f) rotation = Quaternion.LookRotation(direction);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
