// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform), with just what the game, its console host and its
// tests call. It is not Unity: see shared/DESIGN.md for the rules it keeps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity adds every listed component type; this stub adds only the first Transform type found,
    /// or a plain Transform when none is given.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Clones the original's whole object (with its children): new instances of each component
        /// type, their public and [SerializeField] fields copied, and references into the original
        /// hierarchy pointed at the clone's parts. Returns the clone's counterpart of the original.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            return (T)map[original];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform transform = (copy as GameObject)?.transform ?? ((Component)(Object)copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component component in source.components.Skip(1))
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.parent = copy.transform;
            }
            copy.SetActive(source.activeSelf);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                    {
                        object value = field.GetValue(from);
                        // Unlike Unity, which gives the clone new copies of serialized lists and
                        // arrays, this stub hands the clone the same reference for any value that
                        // is not a mapped Object.
                        field.SetValue(to, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                    }
                }
            }
        }

        /// <summary>Removes the object at the end of the frame in which the delay runs out.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.destroys.Add((obj, Time.realtimeSinceStartup + t));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Active<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        /// <summary>Of the types given, only a Transform type is used: it replaces the plain Transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            all.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            // This stub also collects components on inactive children, unlike Unity, whose
            // parameterless GetComponentsInChildren and GetComponentInChildren skip inactive
            // objects.
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            // The routine goes to Engine without this behaviour and no Coroutine is returned.
            // Unlike in Unity, it is not stopped when this object is deactivated or destroyed.
            Engine.StartCoroutine(routine);
        }
    }

    /// <summary>Keeps local position and rotation; world values follow the parents.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Setting parent here keeps localPosition and localRotation, so the world position
                // shifts with the new parent, unlike Unity, whose parent setter keeps the world
                // position.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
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

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect;
    }
}
