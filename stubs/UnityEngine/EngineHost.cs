// The host's part of the engine stand-in, not engine API: the scene, its frames, input, prefabs and reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene as the engine would: a fixed frame of FRAME_TIME runs Start for new
    /// behaviours, Update, the coroutines, the physics step, LateUpdate, the animators' time and
    /// then the destroys asked for during the frame.
    /// </summary>
    public static class EngineHost
    {
        public const float FRAME_TIME = 1f / 60f;
        private const BindingFlags DECLARED = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<Object> s_destroys = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool s_inFrame;
        private static int s_frame;
        private static bool s_mouseNext;
        private static bool s_backNext;

        /// <summary>
        /// The prefab and its children leave the scene: never updated, found or moved. Resources
        /// finds it by path, and Instantiate clones it into the scene.
        /// </summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            foreach (GameObject go in Hierarchy(prefab))
            {
                go.m_prefab = true;
                s_objects.Remove(go);
            }
            s_prefabs[path] = prefab;
        }

        /// <summary>
        /// Sets a field by name on the object's class or a base class, private included.
        /// </summary>
        public static void SetField(Object target, string fieldName, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(fieldName, DECLARED);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, fieldName);
        }

        public static void Frame()
        {
            s_inFrame = true;
            s_frame++;
            Time.s_deltaTime = FRAME_TIME * Time.timeScale;
            Time.s_time += Time.s_deltaTime;
            Input.s_down = s_mouseNext && !Input.s_held;
            Input.s_held = s_mouseNext;
            Input.s_back = s_backNext;
            s_backNext = false;

            // Behaviours made during the frame are not in this list, so they first run next frame
            List<MonoBehaviour> behaviours = FindAll<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.m_started && Runs(behaviour))
                {
                    behaviour.m_started = true;
                    Send(behaviour, "Start");
                }
            }
            SendAll(behaviours.Where(b => b.m_started), "Update");
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (!coroutine.m_done && coroutine.m_frame < s_frame && Time.s_time + 1E-05 >= coroutine.m_resumeAt)
                {
                    Step(coroutine);
                }
            }
            if (Time.s_deltaTime > 0f)
            {
                Rigidbody.Step(Time.s_deltaTime);
            }
            SendAll(behaviours.Where(b => b.m_started), "LateUpdate");
            foreach (Animator animator in FindAll<Animator>())
            {
                animator.m_time += animator.enabled ? Time.s_deltaTime * animator.speed : 0f;
            }

            Input.s_down = false;
            Input.s_back = false;
            s_inFrame = false;
            for (; s_destroys.Count > 0; s_destroys.RemoveAt(0))
            {
                DestroyNow(s_destroys[0]);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // Mouse button 0 (the touch) is held, or not, from the next frame on
        public static void SetMouseButton(bool held)
        {
            s_mouseNext = held;
        }

        // The device back key: GetKeyDown(KeyCode.Escape) is true in the next frame only
        public static void PressBack()
        {
            s_backNext = true;
        }

        public static void SendApplicationPause(bool paused) => SendAll(FindAll<MonoBehaviour>(), "OnApplicationPause", paused);

        /// <summary>
        /// Every component of T (or a subclass) on an active object of the scene.
        /// </summary>
        public static List<T> FindAll<T>() where T : Component
        {
            return s_objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_components.OfType<T>()).ToList();
        }

        /// <summary>
        /// A fresh world for tests: every object destroyed (OnDestroy runs), prefabs forgotten,
        /// prefs deleted, time, input, application and random back to their start, store reset.
        /// </summary>
        public static void Reset()
        {
            // OnDestroy may make new objects, which go too
            while (s_objects.Count > 0)
            {
                DestroyNow(s_objects[0]);
            }
            s_prefabs.Clear();
            s_coroutines.Clear();
            s_destroys.Clear();
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1f;
            Time.s_deltaTime = 0f;
            Time.s_time = 0.0;
            s_mouseNext = s_backNext = Input.s_held = Input.s_down = Input.s_back = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.platform = RuntimePlatform.Android;
            Application.version = "1.0";
            Random.Reseed();
            Stubs.AppStore.Reset();
        }

        internal static GameObject GetPrefab(string path) => s_prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;

        // Calls the message by name on the behaviour, if its class or a base has it
        internal static void Send(MonoBehaviour behaviour, string message, object arg = null)
        {
            int count = arg == null ? 0 : 1;
            if (!s_messages.TryGetValue((behaviour.GetType(), message), out MethodInfo method))
            {
                for (Type type = behaviour.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethods(DECLARED).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == count);
                }
                s_messages[(behaviour.GetType(), message)] = method;
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, count == 0 ? null : new[] { arg }, null);
        }

        internal static void SendToObject(GameObject target, string message, object arg)
        {
            if (target && target.activeInHierarchy)
            {
                foreach (MonoBehaviour behaviour in target.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    Send(behaviour, message, arg);
                }
            }
        }

        // Runs the coroutine to its next yield
        internal static void Step(Coroutine coroutine)
        {
            coroutine.m_frame = s_frame;
            if (!coroutine.m_routine.MoveNext())
            {
                coroutine.m_done = true;
                return;
            }
            coroutine.m_resumeAt = coroutine.m_routine.Current is WaitForSeconds wait ? Time.s_time + wait.m_seconds : 0;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine coroutine in s_coroutines.Where(which))
            {
                coroutine.m_done = true;
            }
        }

        // Coroutines stop when their object is deactivated or destroyed
        internal static void StopInactiveCoroutines() => StopCoroutines(c => !c.m_owner || !c.m_owner.gameObject.activeInHierarchy);

        internal static void Destroy(Object obj)
        {
            if (!s_inFrame)
            {
                DestroyNow(obj);
            }
            else if (!s_destroys.Contains(obj))
            {
                s_destroys.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj || obj.m_destroying || obj is Transform)
            {
                return;
            }
            obj.m_destroying = true;
            if (obj is GameObject go)
            {
                List<GameObject> all = Hierarchy(go);
                all.ForEach(g => g.m_destroying = true);
                foreach (MonoBehaviour behaviour in all.SelectMany(g => g.m_components.OfType<MonoBehaviour>()).ToArray())
                {
                    SendOnDestroy(behaviour);
                }
                foreach (GameObject g in all)
                {
                    g.m_destroyed = true;
                    g.m_components.ForEach(c => c.m_destroyed = true);
                    s_objects.Remove(g);
                }
                go.transform.m_parent?.m_children.Remove(go.transform);
            }
            else if (obj is Component component)
            {
                SendOnDestroy(component as MonoBehaviour);
                component.m_destroyed = true;
                component.gameObject.m_components.Remove(component);
            }
            obj.m_destroyed = true;
            StopInactiveCoroutines();
        }

        private static void SendOnDestroy(MonoBehaviour behaviour)
        {
            if (behaviour != null && behaviour.m_awoken)
            {
                Send(behaviour, "OnDestroy");
            }
        }

        private static bool Runs(MonoBehaviour behaviour) => behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        // The message to each of the behaviours that is enabled on an active object
        private static void SendAll(IEnumerable<MonoBehaviour> behaviours, string message, object arg = null)
        {
            foreach (MonoBehaviour behaviour in behaviours.Where(Runs))
            {
                Send(behaviour, message, arg);
            }
        }

        // The object and all its descendants
        private static List<GameObject> Hierarchy(GameObject go)
        {
            List<GameObject> all = new List<GameObject> { go };
            for (int i = 0; i < all.Count; i++)
            {
                all.AddRange(all[i].transform.m_children.Select(t => t.gameObject));
            }
            return all;
        }

        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component component ? component.gameObject : original as GameObject;
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, null, clones);
            foreach (KeyValuePair<Object, Object> pair in clones)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, clones);
                }
            }
            root.transform.position = source.transform.position;
            root.transform.rotation = source.transform.rotation;
            root.SetActive(true);
            return (T)clones[original];
        }

        // New objects and components (their field initializers run) for the source and its
        // children; the root stays inactive until the fields are copied.
        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> clones)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, m_active = parent != null && source.m_active };
            go.transform.m_parent = parent;
            parent?.m_children.Add(go.transform);
            clones[source] = go;
            clones[source.transform] = go.transform;
            foreach (Component component in source.m_components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                clones[component] = copy;
            }
            foreach (Transform child in source.transform.m_children)
            {
                CloneTree(child.gameObject, go.transform, clones);
            }
            return go;
        }

        // Copies the serialized fields: public or [SerializeField] ones, and the engine's own
        // components' state.
        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> clones)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(DECLARED))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                        && (field.IsPublic || type.Assembly == typeof(Object).Assembly || field.IsDefined(typeof(SerializeField), false)))
                    {
                        field.SetValue(copy, Remap(field.GetValue(source), clones));
                    }
                }
            }
        }

        // A reference into the cloned hierarchy becomes its clone, also inside arrays and lists;
        // other references are kept.
        private static object Remap(object value, Dictionary<Object, Object> clones)
        {
            if (value is Object obj)
            {
                return clones.TryGetValue(obj, out Object clone) ? clone : obj;
            }
            if (value is IList list && (value is Array || value.GetType().IsGenericType))
            {
                // An array's copy has its length already; a list's copy starts empty
                IList copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType());
                for (int i = 0; i < list.Count; i++)
                {
                    if (value is Array)
                    {
                        copy[i] = Remap(list[i], clones);
                    }
                    else
                    {
                        copy.Add(Remap(list[i], clones));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
