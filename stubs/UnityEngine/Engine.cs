// Stand-in for the Unity engine (it can't run here): the host's side, which gives the build list,
// runs the frames in the engine's order and loads scenes, with time, input and the scene manager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> unawoken = new List<MonoBehaviour>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine)> _coroutines = new List<(MonoBehaviour, IEnumerator)>();
        private static HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();
        private static string[] _buildList;
        private static Action<string> _buildScene;
        internal static string activeScene;
        internal static object pendingScene;

        /// <summary>
        /// Ends whatever ran before, then loads the first scene of the build list with the host's builder.
        /// </summary>
        public static void Start(string[] buildList, Action<string> buildScene)
        {
            objects.ToList().ForEach(Kill);
            unawoken.Clear();
            _coroutines.Clear();
            _contacts.Clear();
            Input.axes.Clear();
            Input.keysDown.Clear();
            _buildList = buildList;
            _buildScene = buildScene;
            Load(buildList[0]);
        }

        /// <summary>
        /// Physics steps once per frame here, with the frame's own delta and before Update, where
        /// Unity steps it at a fixed interval, possibly several times or not at all in a frame.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var resuming = _coroutines.ToList();
            List<MonoBehaviour> waking = unawoken.ToList();
            unawoken.Clear();
            foreach (MonoBehaviour behaviour in waking)
            {
                behaviour.awake = true;
                if (!behaviour.gameObject.dying) { Call(behaviour, "Awake"); }
            }
            foreach (MonoBehaviour behaviour in Running().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            Step(deltaTime);
            foreach (MonoBehaviour behaviour in Running()) { Call(behaviour, "Update"); }
            foreach (var coroutine in resuming)
            {
                if (!coroutine.owner || !coroutine.routine.MoveNext()) { _coroutines.Remove(coroutine); }
            }
            objects.Where(g => g.dying).ToList().ForEach(Kill);
            if (pendingScene != null) { Load(pendingScene as string ?? _buildList[(int)pendingScene]); }
            Input.keysDown.Clear();
        }

        /// <summary>
        /// Sets a field by name, private [SerializeField] ones too, as a scene load does.
        /// </summary>
        public static T Set<T>(this T target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
            return target;
        }

        internal static object Call(MonoBehaviour behaviour, string name, object argument = null)
        {
            MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object[] arguments = method?.GetParameters().Length > 0 ? new[] { argument } : null;
            return method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        /// <summary>
        /// Whatever the routine yields is ignored: it resumes once each frame after Update, where
        /// Unity waits as the yielded instruction says, such as for WaitForSeconds.
        /// </summary>
        internal static void StartCoroutine(MonoBehaviour owner, string methodName)
        {
            IEnumerator routine = (IEnumerator)Call(owner, methodName);
            if (routine.MoveNext()) { _coroutines.Add((owner, routine)); }
        }

        internal static IEnumerable<Collider> Colliders() =>
            objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled);

        private static List<MonoBehaviour> Running() => objects.Where(g => g.activeSelf && !g.dying)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awake && b.enabled).ToList();

        private static void Kill(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.awake))
            {
                Call(behaviour, "OnDestroy");
            }
            gameObject.destroyed = true;
            gameObject.components.ForEach(c => c.destroyed = true);
            objects.Remove(gameObject);
        }

        private static void Load(string scene)
        {
            pendingScene = null;
            objects.Where(g => !g.kept).ToList().ForEach(Kill);
            activeScene = scene;
            _buildScene(scene);
        }

        // Moves bodies and agents, then sends the physics messages of the pairs that touch.
        private static void Step(float deltaTime)
        {
            foreach (GameObject gameObject in objects.Where(g => g.activeSelf).ToList())
            {
                Transform transform = gameObject.transform;
                Rigidbody body = gameObject.GetComponent<Rigidbody>();
                if (body)
                {
                    body.velocity.y -= 9.81f * deltaTime;
                    transform.position += body.velocity * deltaTime;
                    if (transform.position.y < 0f)
                    {
                        transform.position.y = 0f;
                        body.velocity = new Vector3();
                    }
                }
                NavMeshAgent agent = gameObject.GetComponent<NavMeshAgent>();
                if (agent && agent.enabled && agent.destination is Vector3 destination)
                {
                    transform.position = Vector3.MoveTowards(transform.position, destination, agent.speed * deltaTime);
                }
            }

            List<Collider> colliders = Colliders().ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Contacts here need no Rigidbody on either side, where Unity sends trigger
                    // and collision messages only when one of the pair has one; OnCollisionEnter
                    // is the only collision message sent.
                    if (a.gameObject == b.gameObject || !a.Touches(b.transform.position, b.radius)) { continue; }
                    touching.Add((a, b));
                    bool met = !_contacts.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (met) { Send(a, b, "OnTriggerEnter"); }
                        Send(a, b, "OnTriggerStay");
                    }
                    else if (met)
                    {
                        a.gameObject.SendMessage("OnCollisionEnter", new Collision(b));
                        b.gameObject.SendMessage("OnCollisionEnter", new Collision(a));
                    }
                }
            }
            foreach (var (a, b) in _contacts.Where(p => !touching.Contains(p)).ToList())
            {
                if ((a.isTrigger || b.isTrigger) && colliders.Contains(a) && colliders.Contains(b)) { Send(a, b, "OnTriggerExit"); }
            }
            _contacts = touching;
        }

        private static void Send(Collider a, Collider b, string message)
        {
            a.gameObject.SendMessage(message, b);
            b.gameObject.SendMessage(message, a);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    // The host sets the axes and the keys pressed for the frame; a key is down only in that frame.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public enum KeyCode { Space = 32 }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // A load takes effect at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
