// Stand-in for the game engine's scene objects: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. As in the engine, a destroyed object equals null and is false.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] internal bool m_destroying;
        private string m_name;

        public virtual string name { get => m_name; set => m_name = value; }

        public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null) && !exists.m_destroyed;

        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Clones the object (or a component's object) with its children and components into the
        /// scene, as an active root. References inside the clone point at the clone.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => EngineHost.Instantiate(original);

        /// <summary>
        /// During a frame the object goes at the end of the frame; outside a frame at once.
        /// </summary>
        public static void Destroy(Object obj) => EngineHost.Destroy(obj);

        public static T FindObjectOfType<T>() where T : Object => EngineHost.FindAll<Component>().OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_prefab;

        /// <summary>
        /// A new object is in the scene and active.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { m_gameObject = this };
            m_components.Add(transform);
            EngineHost.s_objects.Add(this);
        }

        public Transform transform { get; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf => m_active;

        public bool activeInHierarchy => m_active && (transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            m_active = value;
            ActiveChanged(was);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.m_gameObject = this;
            m_components.Add(component);
            if (activeInHierarchy)
            {
                Awaken();
            }
            return component;
        }

        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// This object's component or the first in its children, depth first, on active objects only.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = activeInHierarchy ? GetComponent<T>() : default;
            for (int i = 0; found == null && i < transform.m_children.Count; i++)
            {
                found = transform.m_children[i].gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        internal void ActiveChanged(bool was)
        {
            if (activeInHierarchy == was)
            {
                return;
            }
            if (was)
            {
                EngineHost.StopInactiveCoroutines();
            }
            else
            {
                Awaken();
            }
        }

        /// <summary>
        /// Awake, once, for each behaviour of this object and its active children.
        /// </summary>
        private void Awaken()
        {
            if (m_prefab)
            {
                return;
            }
            foreach (Component component in m_components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_awoken && activeInHierarchy)
                {
                    behaviour.m_awoken = true;
                    EngineHost.Send(behaviour, "Awake");
                }
            }
            foreach (Transform child in transform.m_children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    child.gameObject.Awaken();
                }
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;

        public Transform transform => m_gameObject.transform;

        public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// Messages (Awake, Start, Update, LateUpdate, OnDestroy, OnCollisionEnter, OnTriggerEnter,
    /// OnApplicationPause) are found by name, public or private, in the class or its bases.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;

        /// <summary>
        /// Runs the routine to its first yield at once.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            EngineHost.s_coroutines.Add(coroutine);
            EngineHost.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.m_done = true;
        }

        /// <summary>
        /// Stops only the coroutine running this same enumerator instance.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutines(c => ReferenceEquals(c.m_owner, this) && c.m_routine == routine);

        public void StopAllCoroutines() => EngineHost.StopCoroutines(c => ReferenceEquals(c.m_owner, this));
    }

    /// <summary>
    /// Position and rotation relative to the parent (no scale).
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        private Vector3 m_localPosition;
        private Quaternion m_localRotation = Quaternion.IDENTITY;

        public Transform parent { get => m_parent; set => SetParent(value); }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.position + m_parent.rotation * m_localPosition;
            set => m_localPosition = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }

        /// <summary>
        /// Keeps the world position and rotation, as the engine does by default.
        /// </summary>
        public void SetParent(Transform parent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool was = gameObject.activeInHierarchy;
            m_parent?.m_children.Remove(this);
            m_parent = parent;
            parent?.m_children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
            gameObject.ActiveChanged(was);
        }

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }
    }
}
