// Stand-in for Unity's player loop (not the real engine): lifecycle calls, the frame loop,
// coroutines, scene loads, input, time and logging, with what a host program needs to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it registers scene builders, runs frames and feeds input.
    /// </summary>
    public static class Host
    {
        public static Action<string> Log = Console.WriteLine;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string ActiveScene { get; private set; }
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<GameObject> loadingCreated = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static bool loading, endOfFrame;
        private static string pendingScene;
        private static GameObject hovered;

        public static int FrameCount { get; private set; }
        public static IEnumerable<GameObject> SceneObjects => objects.Where(g => !g.destroyed);

        /// <summary>Turns a built hierarchy into an asset (a prefab): outside the scene, no lifecycle.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (Transform t in go.transform.Walk())
            {
                t.gameObject.asset = true;
                objects.Remove(t.gameObject);
                behaviours.RemoveAll(b => b.gameObject == t.gameObject);
            }
            return go;
        }

        /// <summary>Loads a scene at once (the first scene); later loads go through SceneManager.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject root in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
            {
                DestroyNow(root);
            }
            ActiveScene = name;
            loading = true;
            try
            {
                Scenes[name]();
            }
            finally
            {
                loading = false;
            }
            var created = loadingCreated.ToList();
            loadingCreated.Clear();
            foreach (GameObject go in created) Sync(go, false);
        }

        /// <summary>Destroys everything, kept objects too, and clears time and input: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(root);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            touching.Clear();
            pendingScene = null;
            hovered = null;
            QuitRequested = false;
            Time.time = 0;
            Input.Release();
            Input.EndFrame();
            Input.mousePosition = Vector3.zero;
        }

        /// <summary>Runs one frame: triggers, mouse events, Start and Update, coroutines, end of frame.</summary>
        public static void Frame(float deltaTime = 0.05f)
        {
            FrameCount++;
            // The clock moves only by the deltaTime the host passes, 0.05 s unless given, not by
            // the real time between frames as in Unity.
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Triggers();
            MouseEvents();
            var ordered = behaviours.OrderBy(b => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0).ToList();
            foreach (MonoBehaviour b in ordered)
            {
                if (b.live && !b.started && !pendingDestroy.Contains(b) && !Leaving(b.transform))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in ordered)
            {
                if (b.live && b.started) Call(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && c.Ready()) Step(c);
            }
            endOfFrame = true;
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && c.endOfFrameAt != 0 && c.endOfFrameAt <= FrameCount) Step(c);
            }
            endOfFrame = false;
            ProcessDestroys();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
                ProcessDestroys();
            }
            Input.EndFrame();
        }

        internal static void RequestScene(string name) => pendingScene = name;

        // Destroyed this frame, itself or above.
        private static bool Leaving(Transform t) => t != null && (pendingDestroy.Contains(t.gameObject) || Leaving(t.parent));

        internal static void Created(GameObject root)
        {
            foreach (Transform t in root.transform.Walk())
            {
                t.gameObject.registered = true;
                objects.Add(t.gameObject);
                if (loading) loadingCreated.Add(t.gameObject);
            }
            if (!loading) Sync(root);
        }

        /// <summary>Registers behaviours and calls Awake, OnEnable and OnDisable as activity changes.</summary>
        internal static void Sync(GameObject root, bool tree = true)
        {
            foreach (Transform t in tree ? root.transform.Walk() : new[] { root.transform })
            {
                GameObject go = t.gameObject;
                if (!go.registered || go.asset || go.destroyed) continue;
                foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!behaviours.Contains(m) && !m.destroyed) behaviours.Add(m);
                    if (loading || m.destroyed) continue;
                    if (go.activeInHierarchy && !m.awoken)
                    {
                        m.awoken = true;
                        Call(m, "Awake");
                    }
                    bool live = m.awoken && m.enabled && go.activeInHierarchy && !go.destroyed;
                    if (!go.activeInHierarchy)
                    {
                        StopCoroutines(m);
                    }
                    if (live != m.live)
                    {
                        m.live = live;
                        Call(m, live ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }

        internal static void Call(MonoBehaviour b, string method, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                }
                methods[(type, method)] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c && Object.Alive(c))
                {
                    if (c is MonoBehaviour m && m.live) Call(m, "OnDisable");
                    if (c is MonoBehaviour stopped) StopCoroutines(stopped);
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    if (c is MonoBehaviour mb) behaviours.Remove(mb);
                }
            }
        }

        private static void DestroyNow(GameObject root)
        {
            if (root.destroyed) return;
            var all = root.transform.Walk().ToList();
            foreach (Transform t in all)
            {
                foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>())
                {
                    if (m.live)
                    {
                        m.live = false;
                        Call(m, "OnDisable");
                    }
                    StopCoroutines(m);
                }
            }
            root.transform.Detach();
            foreach (Transform t in all)
            {
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(t.gameObject);
                behaviours.RemoveAll(b => b.gameObject == t.gameObject);
            }
        }

        // OnTriggerEnter goes to both objects when a collider comes to overlap a trigger.
        private static void Triggers()
        {
            // Only box colliders are tested, no Rigidbody is needed, and only OnTriggerEnter is
            // sent; Unity checks every collider shape, needs a Rigidbody on one of the pair and
            // also sends OnTriggerStay and OnTriggerExit.
            var live = Physics.LiveColliders().OfType<BoxCollider>().ToList();
            touching.RemoveWhere(p => !live.Contains(p.Item1) || !live.Contains(p.Item2));
            foreach (BoxCollider a in live.Where(c => c.isTrigger))
            {
                foreach (BoxCollider b in live)
                {
                    if (a == b || (b.isTrigger && touching.Contains((b, a)))) continue;
                    bool overlap = a.Overlaps(b);
                    if (overlap && touching.Add((a, b)))
                    {
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    else if (!overlap)
                    {
                        touching.Remove((a, b));
                    }
                }
            }
        }

        private static void Send(Collider to, string method, Collider other)
        {
            if (!Object.Alive(to) || !Object.Alive(other)) return;
            foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour>().Where(m => m.live).ToList())
            {
                Call(m, method, other);
            }
        }

        // OnMouseOver goes each frame to the object under the mouse, seen by the first active
        // camera that sees one, OnMouseExit when the mouse leaves it.
        private static void MouseEvents()
        {
            // Only OnMouseOver and OnMouseExit are sent here; Unity also sends OnMouseEnter,
            // OnMouseDown, OnMouseUp and the drag messages.
            GameObject over = null;
            foreach (Camera cam in objects.Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.isActiveAndEnabled).ToList())
            {
                if (over == null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 1000f))
                {
                    over = hit.transform.gameObject;
                }
            }
            if (hovered != null && hovered != over)
            {
                foreach (MonoBehaviour m in hovered.components.OfType<MonoBehaviour>().Where(m => m.live).ToList()) Call(m, "OnMouseExit");
            }
            hovered = over;
            if (over != null)
            {
                foreach (MonoBehaviour m in over.components.OfType<MonoBehaviour>().Where(m => m.live).ToList()) Call(m, "OnMouseOver");
            }
        }

        // As in Unity, deactivating or destroying an object stops its coroutines; whoever waits on
        // them waits on.
        private static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs a coroutine to its next yield and records what it waits for.
        private static void Step(Coroutine c)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (!more)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    foreach (Coroutine w in c.waiters.Where(w => !w.done).ToList()) Step(w);
                    return;
                }
                object y = c.routine.Current;
                c.nextFrame = FrameCount + 1;
                c.endOfFrameAt = 0;
                c.time = 0;
                c.until = null;
                c.child = null;
                if (y is IEnumerator nested)
                {
                    y = StartCoroutine(c.owner, nested);
                }
                if (y is Coroutine child)
                {
                    if (child.done) continue;
                    c.child = child;
                    child.waiters.Add(c);
                }
                else if (y is WaitForSeconds w)
                {
                    c.time = Time.time + w.seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.endOfFrameAt = endOfFrame ? FrameCount + 1 : FrameCount;
                }
                else if (y is WaitUntil u)
                {
                    c.until = u.predicate;
                }
                return;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int nextFrame, endOfFrameAt;
        internal float time;
        internal Func<bool> until;
        internal Coroutine child;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal bool Ready()
        {
            if (child != null || endOfFrameAt != 0 || Host.FrameCount < nextFrame) return false;
            if (until != null) return until();
            return Time.time >= time;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { C, F, M, Z, UpArrow, DownArrow }

    /// <summary>What the player's devices hold this frame; the host sets it between frames.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<int> buttonsHeld = new HashSet<int>(), buttonsDown = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButton(int button) => buttonsHeld.Contains(button);
        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);

        /// <summary>Presses a key and holds it until Release; it is down only in the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            if (keysHeld.Add(key)) keysDown.Add(key);
        }

        public static void PressMouseButton(int button)
        {
            if (buttonsHeld.Add(button)) buttonsDown.Add(button);
        }

        /// <summary>Lets go of every key and button.</summary>
        public static void Release()
        {
            keysHeld.Clear();
            buttonsHeld.Clear();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, whereas Unity reports the current window or display size.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log(message?.ToString());
        /// <summary>
        /// Errors and exceptions become plain lines through Host.Log with a text prefix, where
        /// Unity's console keeps them as separate log types.
        /// </summary>
        public static void LogError(object message) => Host.Log("Error: " + message);
        public static void LogException(Exception exception) => Host.Log("Exception: " + exception);
    }

    public static class Application
    {
        /// <summary>
        /// Only sets QuitRequested for the host to read; Unity closes the player, and ignores the
        /// call in the editor.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame every object not kept on load goes and the host builds the scene.</summary>
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);
    }
}
