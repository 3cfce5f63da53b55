// Stand-in for the Unity engine (UnityEngine), a host program that can't be had here: the objects, components,
// order of calls and coroutines that the game's scripts rely on. No physics, no rendering, no sound output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = Clone(source, map, null);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            copy.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name) { layer = source.layer, tag = source.tag };
            if (parent == null)
            {
                copy.SetActive(false);
            }
            else
            {
                copy.transform.SetParent(parent, false);
                copy.SetActive(source.activeSelf);
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children.ToArray())
            {
                Clone(child.gameObject, map, copy.transform);
            }
            return copy;
        }

        // Copies what Unity serializes: public and [SerializeField] fields; references into the copied tree follow the copy.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        var value = field.GetValue(from);
                        if (value is Object reference && map.TryGetValue(reference, out var mapped))
                        {
                            value = mapped;
                        }
                        // Any other value is assigned as it is, so an array or list field is
                        // shared by the original and the copy, while Unity's instantiation gives
                        // the copy its own serialized arrays and lists.
                        field.SetValue(to, value);
                    }
                }
            }
        }

        /// <summary>
        /// Only a GameObject may be passed: a component fails the cast, whereas Unity destroys just
        /// that component. The object leaves the scene at the end of the Step in which its delay,
        /// rounded up to whole frames, runs out.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            Host.destroys.Add(((GameObject)obj, Host.frame + Host.Frames(t)));
        }

        /// <summary>
        /// The body is empty: nothing is kept, whereas Unity keeps the object across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.scene.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.scene.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform { get; }
        public GameObject gameObject => this;

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour)
            {
                behaviour.Wake();
            }
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            var wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                if (value)
                {
                    Activate();
                }
                else
                {
                    Deactivate();
                }
            }
        }

        // Awake the first time, then OnEnable, for the object and then its children; a script that turns the object
        // off meanwhile ends the round.
        private void Activate()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (!activeInHierarchy)
                {
                    return;
                }
                behaviour.Wake();
            }
            foreach (var child in transform.children.ToArray())
            {
                if (activeInHierarchy && child.gameObject.activeSelf)
                {
                    child.gameObject.Activate();
                }
            }
        }

        private void Deactivate()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Sleep();
            }
            foreach (var child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Deactivate();
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => FindInChildren<T>(gameObject);

        private static T FindInChildren<T>(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return default;
            }
            var found = go.GetComponent<T>();
            return found != null ? found : go.transform.children.Select(child => FindInChildren<T>(child.gameObject)).FirstOrDefault(c => c != null);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so setting it calls neither OnEnable nor OnDisable, while Unity's
        /// enabled property does; Step still checks it before Start and Update.
        /// </summary>
        public bool enabled = true;
    }

    public sealed class Coroutine
    {
        internal readonly IEnumerator routine;
        internal readonly string name;
        internal int resumeFrame;

        internal Coroutine(IEnumerator routine, string name)
        {
            this.routine = routine;
            this.name = name;
        }

        // Runs to the next yield: null waits one frame, WaitForSeconds waits game time.
        internal bool Advance()
        {
            if (!routine.MoveNext())
            {
                return false;
            }
            resumeFrame = Host.frame + (routine.Current is WaitForSeconds wait ? Host.Frames(wait.seconds) : 1);
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        private readonly List<Coroutine> coroutines = new List<Coroutine>();
        private bool awake;
        private bool live;
        internal bool started;

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Method(methodName).Invoke(this, null), methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string name)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(routine, name);
            if (coroutine.Advance())
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            coroutines.RemoveAll(c => c.name == methodName);
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }

        internal void RunCoroutines()
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutines.Contains(coroutine) && Host.frame >= coroutine.resumeFrame && !coroutine.Advance())
                {
                    coroutines.Remove(coroutine);
                }
            }
        }

        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Send("Awake");
            }
            if (gameObject.activeInHierarchy && enabled && !live)
            {
                live = true;
                Send("OnEnable");
            }
        }

        internal void Sleep()
        {
            coroutines.Clear();
            if (live)
            {
                live = false;
                Send("OnDisable");
            }
        }

        private MethodInfo Method(string name)
        {
            var key = (GetType(), name);
            if (!messages.TryGetValue(key, out var method))
            {
                messages[key] = method = GetType().GetMethod(name, Flags);
            }
            return method;
        }

        // A message (Awake, Start, Update, OnTriggerEnter, ...) goes to the method of that name, private ones too.
        internal void Send(string message, params object[] args)
        {
            Method(message)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Quaternion localRotation = Quaternion.identity;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        internal Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        private Vector3 TransformPoint(Vector3 point)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? local : parent.TransformPoint(local);
        }

        private Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            // Only position and rotation are kept here; localScale is left as it is, whereas Unity
            // also adjusts the scale to keep the world scale.
            if (worldPositionStays)
            {
                rotation = worldRotation;
                position = worldPosition;
            }
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
            {
                localRotation = localRotation * Quaternion.Euler(eulers);
            }
            else
            {
                rotation = Quaternion.Euler(eulers) * rotation;
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Each frame counts as exactly 1/60 s, so deltaTime never varies and fixedTime is the
        /// frame count times that step. Unity advances fixedTime by its own fixed timestep.
        /// </summary>
        public static float deltaTime => Host.FrameTime;
        public static float fixedTime => Host.frame * Host.FrameTime;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static int touchCount => Host.touches.Count;

        public static Touch GetTouch(int index) => Host.touches[index];

        public static bool GetMouseButtonDown(int button) => Host.mouseDown[button];
        public static bool GetMouseButton(int button) => Host.mouseHeld[button];
        public static bool GetMouseButtonUp(int button) => Host.mouseUp[button];
    }

    public static class Screen
    {
        /// <summary>
        /// This is a fixed value; Unity gives the real screen or window width in pixels.
        /// </summary>
        public static int width => 1080;
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        // Set by the host (Android unless set).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The Camera component's enabled flag isn't checked here, while Unity's Camera.main takes
        /// only an enabled camera.
        /// </summary>
        public static Camera main => Host.scene.Where(go => go.activeInHierarchy && go.CompareTag("MainCamera"))
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // Looks in Resources/ beside the build; a Sprite or an AudioClip is made from the file found there.
        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue(path, out var asset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                var folder = Path.GetDirectoryName(file);
                var found = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(file) + ".*").FirstOrDefault() : null;
                // CreateInstance fails for a type without an internal constructor taking the file
                // path, while Unity loads any asset type.
                asset = found == null ? null : (Object)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { found }, null);
                loaded[path] = asset;
            }
            return asset as T;
        }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; }

        // From the PNG's pixel size, at 100 pixels a unit.
        internal Sprite(string file)
        {
            name = Path.GetFileNameWithoutExtension(file);
            var header = File.ReadAllBytes(file);
            float Size(int at) => (header[at] << 24 | header[at + 1] << 16 | header[at + 2] << 8 | header[at + 3]) / 100f;
            // The size in units is the width and height at a fixed 100 pixels per unit, whereas
            // Unity takes pixels per unit from the sprite's import settings.
            bounds = new Bounds { size = new Vector3(Size(16), Size(20), 0f) };
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip(string file)
        {
            name = Path.GetFileNameWithoutExtension(file);
        }
    }

    public class AudioSource : Behaviour
    {
        // The sound device's stand-in: it prints what it plays.
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("[sound] " + clip.name);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }

    public class ParticleSystem : Component
    {
        public int maxParticles = 1000;
        public bool loop = true;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only the isPlaying flag changes; no particles are made or simulated.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) => Array.IndexOf(Host.layerNames, layerName);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
