// The host's side of the Unity stand-in (UnityEngine): what the Unity player does and the game's scripts never call.
// It loads a scene anew, steps frames (a fixed 1/60 s each), puts a finger or a mouse button down and lifts it,
// sets the layer names, and delivers a collision by calling OnTriggerEnter itself (there is no physics).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(GameObject gameObject, int frame)> destroys = new List<(GameObject, int)>();
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly bool[] mouseDown = new bool[3], mouseHeld = new bool[3], mouseUp = new bool[3];
        internal static int frame;

        // The project's layers, as its settings name them; Unity's own come first.
        public static readonly string[] layerNames = new string[32];

        public static IEnumerable<GameObject> Objects => scene;

        internal static int Frames(float seconds) => (int)Math.Ceiling(seconds / FrameTime - 1e-3);

        // The scripts' static fields as the first launch found them.
        private static readonly Dictionary<FieldInfo, object> launchValues = new Dictionary<FieldInfo, object>();

        // Quits the running scene (OnApplicationQuit) and starts an empty one, as a new launch: the scripts' statics
        // start over, as Unity's domain reload makes them.
        public static void Reset()
        {
            foreach (var behaviour in Behaviours())
            {
                behaviour.Send("OnApplicationQuit");
            }
            foreach (var field in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Assembly-CSharp").SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                if (!launchValues.TryAdd(field, field.GetValue(null)))
                {
                    field.SetValue(null, launchValues[field]);
                }
            }
            scene.Clear();
            destroys.Clear();
            touches.Clear();
            Array.Clear(mouseDown);
            Array.Clear(mouseHeld);
            Array.Clear(mouseUp);
            frame = 0;
            Array.Clear(layerNames);
            new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }.CopyTo(layerNames, 0);
            Application.platform = RuntimePlatform.Android;
            Social.Active = null;
        }

        private static IEnumerable<MonoBehaviour> Behaviours() =>
            scene.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray());

        private static bool IsUnder(Transform t, Transform root) => t == root || (t.parent != null && IsUnder(t.parent, root));

        // One frame: Start before a behaviour's first Update, then Update, then the coroutines.
        public static void Step()
        {
            frame++;
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.gameObject.activeInHierarchy && behaviour.enabled && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.gameObject.activeInHierarchy && behaviour.enabled && behaviour.started)
                {
                    behaviour.Send("Update");
                }
            }
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.RunCoroutines();
                }
            }
            foreach (var due in destroys.Where(d => d.frame <= frame).ToArray())
            {
                destroys.Remove(due);
                due.gameObject.SetActive(false);
                due.gameObject.transform.SetParent(null);
                scene.RemoveAll(go => IsUnder(go.transform, due.gameObject.transform));
            }
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (var i = 0; i < touches.Count; i++)
            {
                touches[i] = new Touch { position = touches[i].position, phase = TouchPhase.Stationary };
            }
            Array.Clear(mouseDown);
            Array.Clear(mouseUp);
        }

        public static void TouchDown(float x)
        {
            touches.Add(new Touch { position = new Vector2(x, 0f), phase = TouchPhase.Began });
            Step();
        }

        public static void TouchUp()
        {
            if (touches.Count > 0)
            {
                touches[touches.Count - 1] = new Touch { position = touches[touches.Count - 1].position, phase = TouchPhase.Ended };
            }
            Step();
        }

        public static void MouseDown(int button)
        {
            mouseDown[button] = mouseHeld[button] = true;
            Step();
        }

        public static void MouseUp(int button)
        {
            mouseHeld[button] = false;
            mouseUp[button] = true;
            Step();
        }

        // A collider enters a trigger: both objects' scripts get OnTriggerEnter, if both colliders are on.
        public static void Collide(Collider a, Collider b)
        {
            if (a.enabled && b.enabled && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
            {
                foreach (var (collider, other) in new[] { (a, b), (b, a) })
                {
                    foreach (var behaviour in collider.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    {
                        behaviour.Send("OnTriggerEnter", other);
                    }
                }
            }
        }
    }
}
