// Stand-in for Unity: the player loop. Lifecycle messages by reflection, coroutines, frames, scenes and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> _pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool _runtimeInitialized;

        internal static string ActiveScene;
        internal static string BuildingScene;
        internal static bool EndOfFrame;

        internal static void Reset()
        {
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            Objects.Clear();
            Builders.Clear();
            Coroutines.Clear();
            _toDestroy.Clear();
            _pendingLoads.Clear();
            _runtimeInitialized = false;
            Input.Reset();
            Physics2D.Reset();
            ActiveScene = null;
            BuildingScene = null;
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform._children.ToList())
            {
                foreach (GameObject go in Tree(child.gameObject))
                {
                    yield return go;
                }
            }
        }

        internal static object Call(object target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!_methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                _methods[(type, message)] = method;
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // Brings a component's Awake / OnEnable / OnDisable in line with its GameObject's state.
        internal static void Refresh(Component component)
        {
            if (!(component is Behaviour b) || component._destroyed || BuildingScene != null)
            {
                return;
            }
            if (!b.gameObject.activeInHierarchy)
            {
                Disable(b);
                return;
            }
            if (!b._awoken)
            {
                b._awoken = true;
                Call(b, "Awake");
                if (b._destroyed || !b.gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (b.enabled != b._onEnabled)
            {
                b._onEnabled = b.enabled;
                Call(b, b.enabled ? "OnEnable" : "OnDisable");
            }
        }

        // OnDisable for a behaviour that had OnEnable; its coroutines stop, as when its GameObject goes inactive.
        private static void Disable(Behaviour b)
        {
            if (b._onEnabled)
            {
                b._onEnabled = false;
                StopCoroutines(c => c.Owner == b);
                Call(b, "OnDisable");
            }
        }

        internal static void Refresh(GameObject go)
        {
            foreach (GameObject node in Tree(go).ToList())
            {
                foreach (Component component in node._components.ToList())
                {
                    Refresh(component);
                }
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                Coroutines.Add(new Coroutine(null, DestroyLater(obj, delay), null));
            }
            else if (!Object.IsNull(obj))
            {
                _toDestroy.Add(obj);
            }
        }

        private static IEnumerator DestroyLater(Object obj, float delay)
        {
            yield return new WaitForSeconds(delay);
            Destroy(obj, 0f);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (GameObject node in Tree(go).Reverse().ToList())
                {
                    foreach (Component component in node._components.ToList())
                    {
                        DestroyNow(component);
                    }
                    node._destroyed = true;
                    Objects.Remove(node);
                }
                go.transform.parent?._children.Remove(go.transform);
                return;
            }
            if (obj is Behaviour b)
            {
                Disable(b);
                if (b._awoken)
                {
                    Call(b, "OnDestroy");
                }
                StopCoroutines(c => c.Owner == b);
            }
            obj._destroyed = true;
            (obj as Component)?.gameObject._components.Remove((Component)obj);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine, parent);
            Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine coroutine in Coroutines.Where(which).ToList())
            {
                coroutine.Done = true;
                Coroutines.Remove(coroutine);
            }
        }

        private static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (coroutine.Done)
            {
                return;
            }
            if (!more)
            {
                coroutine.Done = true;
                Coroutines.Remove(coroutine);
                if (coroutine.Parent != null && !coroutine.Parent.Done)
                {
                    Step(coroutine.Parent);
                }
                return;
            }
            object current = coroutine.Routine.Current;
            coroutine.Wait = current;
            coroutine.Frame = Time.frameCount;
            if (current is WaitForSeconds wait)
            {
                coroutine.ResumeTime = Time.time + wait.Seconds;
            }
            else if (current is IEnumerator nested)
            {
                coroutine.Wait = new Coroutine(coroutine.Owner, nested, coroutine);
                Coroutines.Add((Coroutine)coroutine.Wait);
                Step((Coroutine)coroutine.Wait);
            }
        }

        private static bool Ready(Coroutine coroutine)
        {
            switch (coroutine.Wait)
            {
                case Coroutine child:
                    return child.Done && child.Parent == null;
                case WaitForSeconds _:
                    return Time.time >= coroutine.ResumeTime - 1e-5f;
                case WaitForEndOfFrame _:
                    return EndOfFrame;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return !EndOfFrame && coroutine.Frame < Time.frameCount;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in Coroutines.ToList())
            {
                if (!coroutine.Done && Ready(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        // The scripts as they stand at the start of a frame step; each is checked again when its turn comes.
        private static List<MonoBehaviour> Scripts()
        {
            return Objects.SelectMany(go => go._components.OfType<MonoBehaviour>()).ToList();
        }

        internal static void Send(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Scripts())
            {
                if (b.isActiveAndEnabled && b._started)
                {
                    Call(b, message, args);
                }
            }
        }

        internal static void Frame(float deltaTime)
        {
            foreach (var load in _pendingLoads.ToList())
            {
                if (load.op != null && load.op.progress < 0.9f)
                {
                    // Async progress rises by 0.45 a frame up to 0.9: from 0 it becomes 0.45, then
                    // 0.9, and the third frame loads the scene and finishes, where Unity's
                    // progress follows the real loading work.
                    load.op.progress = Mathf.Min(0.9f, load.op.progress + 0.45f);
                    continue;
                }
                _pendingLoads.Remove(load);
                Load(load.name, load.mode);
                load.op?.Finish();
            }
            Time.Advance(deltaTime);
            foreach (MonoBehaviour b in Scripts())
            {
                if (b.isActiveAndEnabled && !b._started)
                {
                    b._started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                    {
                        b.StartCoroutine(routine);
                    }
                }
            }
            // FixedUpdate is sent exactly once per frame, whatever deltaTime is, whereas Unity
            // runs it zero or more times a frame to keep a fixed timestep.
            Send("FixedUpdate");
            Physics2D.SendTriggers();
            Physics2D.SendMouse();
            Send("Update");
            RunCoroutines();
            Send("LateUpdate");
            // OnGUI is sent once per frame, where Unity calls it several times a frame, for
            // layout, for repaint and for each input event.
            Send("OnGUI");
            GUI.Pressed = null;
            EndOfFrame = true;
            RunCoroutines();
            EndOfFrame = false;
            foreach (Object obj in _toDestroy.ToList())
            {
                DestroyNow(obj);
            }
            _toDestroy.Clear();
            Input.Down.Clear();
            Input.Up.Clear();
        }

        internal static AsyncOperation RequestLoad(string name, LoadSceneMode mode, bool async)
        {
            var op = async ? new AsyncOperation() : null;
            _pendingLoads.Add((name, mode, op));
            return op;
        }

        internal static void Load(string name, LoadSceneMode mode)
        {
            if (!Builders.TryGetValue(name, out Action builder))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                ActiveScene = name;
                foreach (GameObject go in Objects.Where(o => o.transform.parent == null && o._scene != DontDestroyScene).ToList())
                {
                    DestroyNow(go);
                }
            }
            BuildingScene = name;
            try
            {
                builder();
            }
            finally
            {
                BuildingScene = null;
            }
            foreach (GameObject go in Objects.Where(o => o._scene == name && o.transform.parent == null).ToList())
            {
                Refresh(go);
            }
            Debug.Log($"Scene '{name}' loaded");
            SceneManager.OnLoaded(new Scene(name), mode);
            if (!_runtimeInitialized)
            {
                _runtimeInitialized = true;
                RunInitializeOnLoadMethods();
            }
        }

        private static void RunInitializeOnLoadMethods()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !a.GetName().Name.StartsWith("System") && !a.GetName().Name.StartsWith("Microsoft")))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (MethodInfo method in types.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
                {
                    if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                    {
                        try
                        {
                            method.Invoke(null, null);
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogException(e.InnerException);
                        }
                    }
                }
            }
        }
    }
}
