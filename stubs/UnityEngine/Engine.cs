// Stand-in for the Unity engine: objects, messages, the frame loop, scenes, input and time.
// No rendering, no sound and no physics simulation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Makes a shallow copy of just this component on a new object that has only a Transform,
        /// unlike Unity, which clones the whole GameObject with all its components.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
        {
            var go = new GameObject(original.name + "(Clone)");
            go.transform.position = position;
            go.transform.rotation = rotation;
            var copy = (T)original.MemberwiseClone();
            go.Add(copy);
            Console.WriteLine("spawn " + go.name);
            return copy;
        }

        /// <summary>
        /// Removes a GameObject at once and does nothing for a component, unlike Unity, which
        /// destroys either kind at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => GameObject.all.Remove(obj as GameObject);
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new();
        internal List<Component> components = new();
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public static GameObject Find(string name) => all.FirstOrDefault(go => go.activeSelf && go.name == name);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Console.WriteLine(name + (value ? " on" : " off"));
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component c)
        {
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray()) c.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal int phase;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;

        internal void Call(string methodName, object value = null)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length > 0 ? new[] { value } : null);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new(1, 1, 1);
    }

    public class MonoBehaviour : Component
    {
        internal static List<(MonoBehaviour target, string method, int frame)> invokes = new();

        public void Invoke(string methodName, float time) =>
            invokes.Add((this, methodName, Time.frameCount + (int)MathF.Round(time / Time.deltaTime)));
    }

    public enum KeyCode { Space, LeftArrow, RightArrow, P }

    public static class Input
    {
        static HashSet<KeyCode> held = new(), last = new();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && last.Contains(key);
        public static float GetAxisRaw(string axisName) => (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);

        internal static void Hold(KeyCode[] keys)
        {
            last = held;
            held = new HashSet<KeyCode>(keys);
        }
    }

    public static class Time
    {
        public static int frameCount;
        public const float deltaTime = 0.02f;
        public static float time => frameCount * deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            Console.WriteLine("quit");
            quitting?.Invoke();
        }

        // One frame with these keys held: what Unity's player loop does each frame.
        public static void RunFrame(params KeyCode[] held)
        {
            // Calls FixedUpdate exactly once per frame with a fixed Time.deltaTime, whereas Unity
            // may run it zero or several times in a frame.
            Time.frameCount++;
            Input.Hold(held);
            string[] messages = { "Awake", "Start", "FixedUpdate", "Update" };
            for (int i = 0; i < messages.Length; i++) {
                foreach (var c in GameObject.all.Where(go => go.activeSelf).SelectMany(go => go.components).ToArray()) {
                    if (i < 2) {
                        if (c.phase > i) continue;
                        c.phase = i + 1;
                    }
                    c.Call(messages[i]);
                }
            }
            foreach (var due in MonoBehaviour.invokes.Where(i => i.frame <= Time.frameCount).ToArray()) {
                MonoBehaviour.invokes.Remove(due);
                due.target.Call(due.method);
            }
            SceneManagement.SceneManager.LoadPending();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The scenes of the build, by index: each builds its objects.
        public static List<Action> buildScenes = new();
        static int active = -1, pending = -1;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        public static void LoadScene(int sceneBuildIndex)
        {
            Console.WriteLine("load scene " + sceneBuildIndex);
            pending = sceneBuildIndex;
        }

        internal static void LoadPending()
        {
            if (pending < 0) return;
            GameObject.all.Clear();
            MonoBehaviour.invokes.Clear();
            active = pending;
            pending = -1;
            buildScenes[active]();
        }
    }
}
