// Stand-in for the Unity engine's player loop and scene loading, not the engine: the host registers scenes,
// gives microphones and runs frames; scripts get their messages by name, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroying = new List<Object>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static int frame, levelFrame, scene;
        internal static object loading;
        static readonly List<(string name, Action make)> scenes = new List<(string, Action)>();
        static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Set by Application.Quit: the host stops running frames.</summary>
        public static bool quit;
        public static IEnumerable<GameObject> Objects => objects;
        public static string SceneName => scenes[scene].name;

        /// <summary>Starts afresh with no scene, no object, and one microphone for each WAV file given.</summary>
        public static void Reset(params string[] microphones)
        {
            objects.Clear(); destroying.Clear(); keys.Clear(); scenes.Clear(); invokes.Clear();
            frame = levelFrame = scene = 0;
            loading = null;
            quit = false;
            Physics2D.Clear();
            Microphone.Use(microphones);
        }

        /// <summary>Adds a scene in build order, with the code that makes its objects.</summary>
        public static void AddScene(string name, Action make) => scenes.Add((name, make));

        /// <summary>Keeps a game object out of the scene, as a prefab is, so that only its copies act.</summary>
        public static void Prefab(GameObject prefab)
        {
            foreach (var t in prefab.transform.Tree()) objects.Remove(t.gameObject);
        }

        /// <summary>The key counts as pressed down in the next frame.</summary>
        public static void Press(KeyCode key) => keys.Add(key);

        public static void Frame()
        {
            frame++;
            foreach (var b in Behaviours().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            Physics2D.Step();
            foreach (var b in Behaviours().Where(b => b.started)) Call(b, "Update");
            foreach (var due in invokes.Where(i => i.due <= frame / 60.0 + 1e-6).ToList())
            {
                invokes.Remove(due);
                Call(due.target, due.method);
            }
            keys.Clear();
            Flush();
            if (loading == null) return;
            var next = loading;
            loading = null;
            Load(next);
            Flush();
        }

        /// <summary>Loads a scene by name or build index: every object goes but those kept by DontDestroyOnLoad.</summary>
        public static void Load(object sceneNameOrIndex)
        {
            int index = sceneNameOrIndex is int i ? i : scenes.FindIndex(s => s.name == (string)sceneNameOrIndex);
            if (index < 0 || index >= scenes.Count)
            {
                Debug.Log("Scene '" + sceneNameOrIndex + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var root in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) Remove(root);
            scene = index;
            levelFrame = frame;
            Physics2D.Clear();
            scenes[index].make();
            foreach (var o in objects.ToList()) Send(o, "OnLevelWasLoaded", index);
        }

        internal static void Invoke(MonoBehaviour target, string method, float seconds)
        {
            if (Method(target.GetType(), method) == null)
                Debug.Log("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
            else invokes.Add((target, method, frame / 60.0 + seconds));
        }

        internal static void Send(GameObject target, string message, object argument)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList()) Call(b, message, argument);
        }

        /// <summary>The components of the active objects.</summary>
        internal static IEnumerable<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components);

        static List<MonoBehaviour> Behaviours() => Live().OfType<MonoBehaviour>().ToList();

        static void Call(MonoBehaviour target, string message, object argument = null)
        {
            var method = Method(target.GetType(), message);
            if (method == null || target.destroyed || !target.gameObject.activeInHierarchy) return;
            try { method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var method))
                methods[(type, name)] = method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return method;
        }

        static void Flush()
        {
            foreach (var o in destroying.ToList())
            {
                if (o is GameObject g) Remove(g);
                else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            destroying.Clear();
        }

        static void Remove(GameObject target)
        {
            target.transform.parent?.children.Remove(target.transform);
            foreach (var t in target.transform.Tree())
            {
                objects.Remove(t.gameObject);
                t.gameObject.destroyed = true;
                foreach (var c in t.gameObject.components) c.destroyed = true;
            }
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
        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Host.loading = sceneName;
        public static void LoadScene(int sceneBuildIndex) => Host.loading = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Host.scene };
    }
}
