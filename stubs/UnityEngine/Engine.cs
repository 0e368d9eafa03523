// Stand-in for the Unity engine (not the engine itself): the frame loop that the host runs, the scripts'
// life cycle, coroutines, invokes, scene loads and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Func<bool> ready;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        /// <summary>
        /// Unity's AsyncOperation also has progress and a completion event; this one has only
        /// isDone, which RunFrame sets after building the requested scene at the end of the frame
        /// the load was asked in.
        /// </summary>
        public bool isDone { get; internal set; }
    }

    /// <summary>What the host runs: frames of simulated time, scene loads, a fresh start.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingOperation;

        internal static double now;
        internal static int frameCount;

        /// <summary>Builds a scene by name: the host registers one for each scene it knows.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        public static string ActiveScene { get; private set; }

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        /// <summary>A fresh start of the engine: no objects, no scenes, time 0.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray())
            {
                DestroyTree(go);
            }
            roots.Clear();
            routines.Clear();
            invokes.Clear();
            SceneBuilders.Clear();
            pendingScene = null;
            pendingOperation = null;
            ActiveScene = null;
            now = 0;
            frameCount = 0;
            Application.targetFrameRate = -1;
            QualitySettings.vSyncCount = 1;
            Input.EndFrame();
            Random.InitState(Environment.TickCount);
        }

        /// <summary>Runs frames until the given simulated seconds have passed.</summary>
        public static void Run(float seconds)
        {
            double end = now + seconds - 1e-6;
            while (now < end)
            {
                RunFrame();
            }
        }

        public static void RunFrame()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            List<Component> ticked = new List<Component>();
            foreach (GameObject go in AllObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b)
                    {
                        scripts.Add(b);
                    }
                    else
                    {
                        ticked.Add(c);
                    }
                }
            }
            // Each frame sends scripts only Start and Update; Unity also sends FixedUpdate and
            // LateUpdate, which this loop never calls.
            foreach (MonoBehaviour b in scripts)
            {
                if (!b.started && IsRunning(b))
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            foreach (MonoBehaviour b in scripts)
            {
                if (b.started && IsRunning(b))
                {
                    Call(b, "Update", null);
                }
            }
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.owner.destroyed)
                {
                    invokes.Remove(inv);
                }
                else if (now >= inv.due - 1e-6 && invokes.Contains(inv))
                {
                    inv.due += Math.Max(inv.repeat, 1e-3);
                    Call(inv.owner, inv.method, null);
                }
            }
            foreach (Coroutine co in routines.ToArray())
            {
                if (routines.Contains(co) && co.ready())
                {
                    Step(co);
                }
            }
            foreach (Component c in ticked)
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy)
                {
                    c.EngineTick();
                }
            }
            Input.EndFrame();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                AsyncOperation operation = pendingOperation;
                pendingScene = null;
                pendingOperation = null;
                LoadScene(scene);
                operation.isDone = true;
            }
            now += Time.deltaTime;
            frameCount++;
        }

        /// <summary>
        /// Unity gives neither Start nor Update to a script whose enabled is false, but this test
        /// looks only at destroyed and activeInHierarchy, so such a script still runs here.
        /// </summary>
        static bool IsRunning(MonoBehaviour b)
        {
            return !b.destroyed && b.gameObject.activeInHierarchy;
        }

        /// <summary>Destroys what is not kept across loads, then builds the scene at once.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in roots.ToArray())
            {
                if (!go.kept)
                {
                    DestroyTree(go);
                }
            }
            // A name with no builder still leaves the old scene's objects destroyed and
            // ActiveScene changed, whereas Unity refuses to load a scene it doesn't know and keeps
            // the current one.
            ActiveScene = sceneName;
            if (!SceneBuilders.TryGetValue(sceneName, out Action build))
            {
                Debug.Log("Scene '" + sceneName + "' couldn't be loaded: no builder for it");
                return;
            }
            build();
        }

        internal static AsyncOperation RequestScene(string sceneName)
        {
            pendingScene = sceneName;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        /// <summary>Every live game object, roots first, each followed by its children.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject go in Tree(root))
                {
                    yield return go;
                }
            }
        }

        public static IEnumerable<GameObject> Roots()
        {
            return roots.ToArray();
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject sub in Tree(child.gameObject))
                {
                    yield return sub;
                }
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool active = go.activeInHierarchy;
            if (active != wasActive)
            {
                Propagate(go, active);
            }
        }

        static void Propagate(GameObject go, bool active)
        {
            if (!go.activeFlag || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || go.activeInHierarchy != active)
                {
                    continue;
                }
                if (active)
                {
                    c.EngineEnable();
                }
                else
                {
                    c.EngineDisable();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Propagate(child.gameObject, active);
            }
        }

        internal static void DestroyTree(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            if (go.transform.parent == null)
            {
                roots.Remove(go);
            }
            else
            {
                go.transform.parent.children.Remove(go.transform);
            }
            // Unlike a scene change in Unity, objects here are only flagged as destroyed: their
            // scripts get no OnDisable or OnDestroy.
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b);
                    CancelInvokes(b);
                }
            }
        }

        /// <summary>Calls a script's method by name, public or not; nothing when it has none.</summary>
        internal static void Call(MonoBehaviour target, string methodName, object argument)
        {
            Type type = target.GetType();
            int arguments = argument == null ? 0 : 1;
            if (!methods.TryGetValue((type, methodName + arguments), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == methodName && m.GetParameters().Length == arguments)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                methods[(type, methodName + arguments)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a script is logged and the frame goes on.
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return co;
            }
            routines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (co.owner.destroyed || !co.routine.MoveNext())
            {
                routines.Remove(co);
                return;
            }
            object wait = co.routine.Current;
            int startFrame = frameCount;
            if (wait is WaitForSeconds w)
            {
                double until = now + w.seconds;
                co.ready = () => now >= until - 1e-6;
            }
            else if (wait is AsyncOperation op)
            {
                co.ready = () => op.isDone;
            }
            else
            {
                co.ready = () => frameCount > startFrame;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            routines.RemoveAll(co => co.owner == (object)owner);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = now + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            invokes.RemoveAll(inv => inv.owner == (object)owner);
        }
    }

    /// <summary>Instantiate: a copy of the whole object, its children and components.</summary>
    static class Cloner
    {
        public static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, from.GetType(), map);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.activeFlag = source.activeFlag;
            Engine.ActivationChanged(copy, false);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeFlag = false;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
                copy.activeFlag = source.activeFlag;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component made = (Component)Activator.CreateInstance(c.GetType());
                    made.owner = copy;
                    copy.components.Add(made);
                    map[c] = made;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            // Every instance field that isn't readonly is copied, private ones too, and an object
            // of a class without [Serializable], such as a Dictionary, is shared by reference;
            // Unity's Instantiate carries only serialized fields over to the clone.
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly)
                    {
                        f.SetValue(to, Map(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
            {
                return value;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            if (value is Array array)
            {
                Array made = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    made.SetValue(Map(array.GetValue(i), map), i);
                }
                return made;
            }
            if (value is IList list)
            {
                IList made = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    made.Add(Map(item, map));
                }
                return made;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                object made = Activator.CreateInstance(value.GetType());
                CopyFields(value, made, value.GetType(), map);
                return made;
            }
            return value;
        }
    }
}
