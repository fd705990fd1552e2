// Stand-in for the Unity engine (UnityEngine): objects and components in a scene hierarchy,
// coroutines on simulated frames, raycasts against sphere colliders, and the log. Only the members
// that the plugin calls, plus what the host needs to build a scene and step its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx.Logging;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0
    }

    public class Object
    {
        private string _name;

        internal bool destroyed;

        public string name
        {
            get { return this is Component component ? component.gameObject.name : _name; }
            // Setting the name on a component here stores it apart, and the getter still gives the
            // GameObject's name. In Unity, setting a component's name renames its GameObject.
            set { _name = value; }
        }

        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// Moves the object's root into the scene that is never unloaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.transform.root.gameObject.sceneHandle = SceneManager.KeptSceneHandle;
        }

        /// <summary>
        /// Destruction happens at once here, children and components included. Unity instead delays
        /// it until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
                gameObject.DestroyNow();
            else if (obj is Component component)
                component.gameObject.RemoveComponent(component);
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();

        private readonly List<Component> _components = new List<Component>();

        internal int sceneHandle;

        /// <summary>
        /// The new object is a root of the active scene.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            sceneHandle = SceneManager.GetActiveScene().handle;
            transform = new Transform { gameObject = this };
            _components.Add(transform);
            live.Add(this);
        }

        public Transform transform { get; }

        public int layer { get; set; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Scene scene => new Scene(transform.root.gameObject.sceneHandle);

        internal IEnumerable<Component> components => _components;

        /// <summary>
        /// Only the flag changes here, and no OnEnable or OnDisable is called. Unity calls them.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// Active objects only, by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            // A name containing '/' is compared whole here. Unity treats such a name as a path
            // through the hierarchy.
            return live.FirstOrDefault(gameObject => gameObject.activeInHierarchy && gameObject.name == name);
        }

        /// <summary>
        /// Creates the component and calls its Awake, as Unity does.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            _components.Add(component);
            // Awake runs here even on an inactive object, and OnEnable and Start are never called.
            // Unity runs Awake only once the object is active, follows it with OnEnable, and calls
            // Start before the first Update.
            component.CallMessage("Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Searches this object, then its children depth-first.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return default;

            T found = GetComponent<T>();
            if (found != null)
                return found;

            foreach (Transform child in transform)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }

            return default;
        }

        internal void RemoveComponent(Component component)
        {
            _components.Remove(component);
            component.destroyed = true;
            component.CallMessage("OnDestroy");
        }

        internal void DestroyNow()
        {
            foreach (Transform child in transform)
                child.gameObject.DestroyNow();

            foreach (Component component in _components.ToList())
                RemoveComponent(component);

            transform.parent = null;
            live.Remove(this);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        /// <summary>
        /// Calls a parameterless message method such as Awake, private ones included, the most
        /// derived first.
        /// </summary>
        internal void CallMessage(string methodName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            for (Type type = GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                _parent?._children.Remove(this);
                _parent = value;
                _parent?._children.Add(this);
            }
        }

        public Transform root => _parent == null ? this : _parent.root;

        public Vector3 position { get; set; }

        public Vector3 forward { get; set; } = new Vector3(0f, 0f, 1f);

        /// <summary>
        /// Follows a '/' path of child names; inactive children are found too.
        /// </summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current._children.FirstOrDefault(child => child.name == part);
                if (current == null)
                    return null;
            }

            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToList().GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine to its first yield; the rest runs as the host steps the frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even on an inactive object and ends only when stopped or when
            // its owner is destroyed. Unity refuses to start one on an inactive object and stops
            // it when the object is deactivated.
            return EngineLoop.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.stopped = true;
        }
    }

    public sealed class Coroutine
    {
        internal readonly Object owner;
        internal readonly IEnumerator routine;
        internal float wakeTime;
        internal bool stopped;

        internal Coroutine(Object owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float waitTime;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    /// <summary>
    /// Not part of Unity: the host steps the frames through it. Time is simulated, one frame at a
    /// time, so a run gives the same result every time.
    /// </summary>
    public static class EngineLoop
    {
        internal const float FrameLength = 1f / 60f;

        private static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static long frameCount;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                frameCount++;
                foreach (Coroutine coroutine in _running.ToList())
                {
                    bool alive = !coroutine.stopped && !coroutine.owner.destroyed;
                    if (alive && coroutine.wakeTime > Time.time)
                        continue;
                    if (!alive || !Resume(coroutine))
                        _running.Remove(coroutine);
                }
            }
        }

        public static void Advance(float seconds)
        {
            Step((int)Math.Ceiling(seconds / FrameLength));
        }

        internal static Coroutine Start(Object owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            if (Resume(coroutine))
                _running.Add(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Runs to the next yield: null waits one frame, WaitForSecondsRealtime its time.
        /// </summary>
        private static bool Resume(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
                return false;

            coroutine.wakeTime = coroutine.routine.Current is WaitForSecondsRealtime wait ? Time.time + wait.waitTime : 0f;
            return true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// A frame here is a fixed 1/60 s, so time and unscaledDeltaTime follow the frame count
        /// rather than the real clock as in Unity.
        /// </summary>
        public static float time => EngineLoop.frameCount * EngineLoop.FrameLength;

        public static float unscaledDeltaTime => EngineLoop.FrameLength;
    }

    public static class Debug
    {
        private static readonly ManualLogSource _unityLog = new ManualLogSource("Unity Log");

        public static void Log(object message)
        {
            _unityLog.LogInfo(message);
        }

        public static void LogWarning(object message)
        {
            _unityLog.LogWarning(message);
        }

        public static void LogError(object message)
        {
            _unityLog.LogError(message);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Every live object of the type, inactive ones included.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            // Only live scene objects are searched here. Unity also returns assets and objects
            // that are not in any scene.
            return GameObject.live
                .SelectMany(gameObject => new Object[] { gameObject }.Concat(gameObject.components))
                .OfType<T>()
                .ToArray();
        }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public float magnitude => (float)Math.Sqrt(Dot(this, this));

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
        {
            return vector - planeNormal * (Dot(vector, planeNormal) / Dot(planeNormal, planeNormal));
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    public struct LayerMask
    {
        private int _mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { _mask = intVal };
        }
    }

    public class Collider : Component
    {
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, float distance)
        {
            this.collider = collider;
            this.distance = distance;
        }

        public Collider collider { get; }

        public float distance { get; }
    }

    public static class Physics
    {
        /// <summary>
        /// Tests the ray against the sphere colliders of active objects on the mask's layers and
        /// gives the nearest hit within maxDistance. A ray that starts inside a sphere misses it.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool hit = false;
            Vector3 unit = direction * (1f / direction.magnitude);

            foreach (SphereCollider sphere in Resources.FindObjectsOfTypeAll<SphereCollider>())
            {
                if (!sphere.gameObject.activeInHierarchy || (layerMask & (1 << sphere.gameObject.layer)) == 0)
                    continue;

                Vector3 toCenter = sphere.transform.position - origin;
                float along = Vector3.Dot(toCenter, unit);
                float offAxisSquared = Vector3.Dot(toCenter, toCenter) - along * along;
                float radiusSquared = sphere.radius * sphere.radius;
                if (offAxisSquared > radiusSquared)
                    continue;

                float distance = along - (float)Math.Sqrt(radiusSquared - offAxisSquared);
                if (distance < 0f || distance > maxDistance || (hit && distance >= hitInfo.distance))
                    continue;

                hitInfo = new RaycastHit(sphere, distance);
                hit = true;
            }

            return hit;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
