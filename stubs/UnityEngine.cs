// A plain stand-in for the Unity engine, not Unity: only the members that src/ calls, plus what the
// engine does for them (scenes, frames, messages, coroutines, 2D triggers). Nothing is drawn or
// heard. Engine is the host's side, driven by the example program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// A copy of the object and its components, as active as the original, added to the scene.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.position = original.transform.position;
            copy.components.AddRange(original.components.Select(component => component.CopyFor(copy)));
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.roots.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(found => found.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal Component CopyFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    /// <summary>
    /// Position in the world is the parent's position plus its own offset; no rotation math.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition, eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>
        /// Set once, by the scene's builder: the object leaves the roots for its parent.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Engine.roots.Remove(gameObject);
                parentTransform = value;
                value.children.Add(this);
            }
        }

        public void Translate(float x, float y, float z) => localPosition = localPosition + new Vector3(x, y, z);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>
        /// Runs the named method, private ones included, up to its first yield; Engine resumes it.
        /// </summary>
        public void StartCoroutine(string methodName)
        {
            Engine.Routine routine = new Engine.Routine { steps = (IEnumerator)Engine.Call(this, methodName) };
            Engine.routines.Add(routine);
            Engine.Step(routine);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A box of its own size, x and y only, centred on its object.
    /// </summary>
    public class Collider2D : Component
    {
        public Vector3 size = new Vector3(1, 1, 0);

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Stands in for the speaker: Play() prints the clip's name.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool playOnAwake = true, loop;
        public float volume = 1;

        public void Play() => Console.WriteLine("sound: " + clip.name);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    /// <summary>
    /// Records the state it plays; the clips themselves are art, blank here.
    /// </summary>
    public class Animator : Component
    {
        public string state;

        public void Play(string stateName) => state = stateName;
    }

    public enum KeyCode
    {
        A,
        K
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60;
        public static float timeSinceLevelLoad => Engine.frames / 60f;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    /// <summary>
    /// Kept for the life of the process.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    /// <summary>
    /// The host's side: scenes by name, one frame at a time, keys and clicks.
    /// </summary>
    public static class Engine
    {
        internal class Routine
        {
            public IEnumerator steps;
            public float wakeAt;
        }

        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static List<GameObject> roots = new List<GameObject>();
        public static string scene;
        public static bool quit;
        internal static string pending;
        internal static int frames;
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Replaces the scene with the one built by the builder registered under that name.
        /// </summary>
        public static void Open(string name)
        {
            roots.Clear();
            routines.Clear();
            contacts.Clear();
            frames = 0;
            pending = null;
            scene = name;
            scenes[name]();
        }

        /// <summary>
        /// Keeps the object outside the scene, as a prefab: only its copies join it.
        /// </summary>
        public static GameObject Prefab(GameObject prefab)
        {
            roots.Remove(prefab);
            return prefab;
        }

        public static void Press(KeyCode key) => pressed.Add(key);

        /// <summary>
        /// Clicks the button on the active object of that name; false when there is none or it is
        /// disabled.
        /// </summary>
        public static bool Click(string name)
        {
            UI.Button button = GameObject.Find(name)?.GetComponent<UI.Button>();
            if (button == null || !button.interactable)
            {
                return false;
            }
            button.onClick();
            return true;
        }

        public static List<GameObject> Active()
        {
            List<GameObject> active = new List<GameObject>();
            foreach (GameObject root in roots.ToList())
            {
                Collect(root.transform, active);
            }
            return active;
        }

        static void Collect(Transform transform, List<GameObject> active)
        {
            if (transform.gameObject.activeSelf)
            {
                active.Add(transform.gameObject);
                transform.children.ForEach(child => Collect(child, active));
            }
        }

        internal static object Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(behaviour, args);
        }

        internal static void Step(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.wakeAt = Time.timeSinceLevelLoad + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
        }

        /// <summary>
        /// One frame of Time.deltaTime: Awake, Start, Update, coroutines, LateUpdate, then 2D
        /// triggers; a scene load asked for during the frame happens at its end.
        /// </summary>
        public static void Frame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
            List<MonoBehaviour> behaviours = Active().SelectMany(active => active.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => !behaviour.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => !behaviour.started && behaviour.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            Send(behaviours, "Update");
            foreach (Routine routine in routines.ToList())
            {
                if (Time.timeSinceLevelLoad >= routine.wakeAt)
                {
                    Step(routine);
                }
            }
            Send(behaviours, "LateUpdate");
            Triggers();
            frames++;
            if (pending != null)
            {
                Open(pending);
            }
        }

        static void Send(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => behaviour.started && behaviour.gameObject.activeInHierarchy))
            {
                Call(behaviour, message);
            }
        }

        /// <summary>
        /// OnTriggerEnter2D to every behaviour of both sides when two active colliders start to
        /// overlap; the contact ends when they part or either goes inactive.
        /// </summary>
        static void Triggers()
        {
            List<Collider2D> colliders = Active().SelectMany(active => active.components.OfType<Collider2D>()).ToList();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (colliders[i].Overlaps(colliders[j]))
                    {
                        touching.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in touching.Where(pair => !contacts.Contains(pair)).ToList())
            {
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => Call(behaviour, "OnTriggerEnter2D", b));
                    b.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => Call(behaviour, "OnTriggerEnter2D", a));
                }
            }
            contacts = touching;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    /// <summary>
    /// onClick is the script method that the scene wires to it; Engine.Click refuses a disabled
    /// one.
    /// </summary>
    public class Button : Component
    {
        public bool interactable = true;
        public Action onClick;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pending = sceneName;
    }
}
