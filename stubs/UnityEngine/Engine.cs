// Stand-in for the Unity engine (not served by any registry): the player loop that the host drives
// one fixed step at a time. It keeps Unity's order: Awake once when an object is first active
// (for a loaded scene every Awake before any Start), OnEnable on each activation, Start before the
// first Update, then tweens, Invoke and coroutines in scaled time, and at the end of the frame the
// destroys, the UI mesh rebuilds and the scene load. An exception from a script callback is
// logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object target, double at)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly HashSet<Graphic> dirtyGraphics = new HashSet<Graphic>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static event Action tweens;
        internal static event Action reset;
        static bool building;
        static string pendingScene;
        static AsyncOperation pendingOperation;
        internal static double time;
        internal static int frame;

        /// <summary>The name of the scene last loaded.</summary>
        public static string sceneName { get; private set; }

        /// <summary>Every live GameObject, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToList();

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Added(Component c)
        {
            if (building || !c.gameObject.activeInHierarchy)
                return;
            c.awoken = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy)
                Send(c, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (building || !go.activeInHierarchy)
                return;
            foreach (Component c in go.Live.ToList())
            {
                if (!go.activeInHierarchy)
                    return;
                if (!c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
                if (c is Behaviour b && b.enabled && go.activeInHierarchy && !c.destroyed)
                    Send(c, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    Activate(child.gameObject);
        }

        /// <summary>Calls a script callback by name, public or not; an exception is logged, as Unity does.</summary>
        internal static void Send(Component c, string method)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                messages[(type, method)] = m;
            }
            if (m == null)
                return;
            try
            {
                // A callback declared to return IEnumerator, such as a Start that yields, only has
                // its iterator created here and never stepped. Unity runs such a callback as a
                // coroutine.
                m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.Live.OfType<MonoBehaviour>()).ToList();

        /// <summary>Runs one frame of deltaTime seconds, scaled by Time.timeScale.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            time += Time.deltaTime;
            Input.BeginFrame();
            foreach (MonoBehaviour b in Behaviours())
                if (b.awoken && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled)
                    Send(b, "Update");
            tweens?.Invoke();
            foreach (var call in invokes.Where(i => i.at <= time + 1e-6).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed && call.owner.gameObject.activeInHierarchy)
                    Send(call.owner, call.method);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(co);
                else if (co.frameRun != frame && time + 1e-6 >= co.resumeAt)
                    Advance(co);
            }
            EndOfFrame();
        }

        /// <summary>Runs frames of the given step for the given seconds of unscaled time.</summary>
        public static void Run(float seconds, float step = 0.02f)
        {
            for (int i = 0; i < (int)Math.Round(seconds / step); i++)
                Step(step);
        }

        static void EndOfFrame()
        {
            foreach (var d in destroys.Where(d => d.at <= time + 1e-6).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
            foreach (Graphic g in dirtyGraphics.ToList())
                if (!g.destroyed && g.gameObject.activeInHierarchy)
                {
                    dirtyGraphics.Remove(g);
                    g.Rebuild();
                }
            if (pendingScene != null)
                LoadNow();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.frameRun = frame;
            try
            {
                if (co.routine.MoveNext())
                {
                    // Only WaitForSeconds delays the routine by time. A yield of null or of any
                    // other value, including a nested IEnumerator or Coroutine, resumes the
                    // routine on the next frame. Unity instead waits for a nested routine to
                    // finish.
                    co.resumeAt = co.routine.Current is WaitForSeconds w ? time + w.seconds : time;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            coroutines.Remove(co);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, time + delay));

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && i.method == method);

        internal static void Destroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null))
                destroys.Add((obj, delay > 0 ? time + delay : double.MinValue));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            // A Transform passed here is skipped without a message, whereas Unity refuses to
            // destroy a Transform and logs an error.
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.Live.ToList())
                    DestroyNow(c);
                go.transform.parentField?.children.Remove(go.transform);
                go.destroyed = go.transform.destroyed = true;
                objects.Remove(go);
                kept.Remove(go);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                // Only OnDestroy is sent here, whereas Unity first sends OnDisable to an enabled
                // script on an active object that is being destroyed.
                if (c.awoken)
                    Send(c, "OnDestroy");
                c.destroyed = true;
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                kept.Add(go);
        }

        internal static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = original.transform.position;
            copy.transform.localRotation = original.transform.rotation;
            // Only fields whose declared type derives from Object are pointed at the copies.
            // References held inside arrays, lists or nested serializable classes keep pointing at
            // the originals, whereas Unity remaps those to the clone as well.
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object v && map.TryGetValue(v, out Object mapped))
                            f.SetValue(c, mapped);
            Activate(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.layer = original.layer;
            copy.tag = original.tag;
            copy.selfActive = original.selfActive;
            Transform from = original.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rf)
                ((RectTransform)to).sizeDelta = rf.sizeDelta;
            map[original] = copy;
            map[from] = to;
            foreach (Component c in original.Live.Where(c => !(c is Transform)))
            {
                var cc = (Component)c.ShallowCopy();
                cc.gameObject = copy;
                cc.awoken = cc.started = false;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in from.children)
            {
                Transform childCopy = Copy(child.gameObject, map).transform;
                childCopy.parentField = to;
                to.children.Add(childCopy);
            }
            return copy;
        }

        internal static void LoadScene(string name, AsyncOperation operation)
        {
            pendingScene = name;
            pendingOperation = operation;
        }

        static void LoadNow()
        {
            string name = pendingScene;
            AsyncOperation operation = pendingOperation;
            pendingScene = null;
            pendingOperation = null;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !kept.Contains(o)).ToList())
                DestroyNow(go);
            destroys.RemoveAll(d => d.target.destroyed);
            sceneName = name;
            int first = objects.Count;
            building = true;
            try
            {
                // A scene name that was never registered throws KeyNotFoundException out of Step,
                // whereas Unity logs an error and loads nothing.
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.Skip(first).Where(o => o.transform.parent == null).ToList())
                Activate(go);
            if (operation != null)
                operation.progress = 1;
        }

        /// <summary>Sends OnApplicationQuit to every script, as Unity does when the player closes.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.awoken)
                    Send(b, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and starts the clock and the time scale afresh.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
                DestroyNow(go);
            objects.Clear();
            kept.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            dirtyGraphics.Clear();
            pendingScene = null;
            sceneName = null;
            time = 0;
            frame = 0;
            Time.timeScale = 1;
            Input.Clear();
            reset?.Invoke();
        }
    }
}
