// Stand-in for the Unity engine (not Unity's code): the engine's side of the run loop. The host
// program registers scenes and prefabs, then drives the frames: Awake, Start, Update, Invoke,
// coroutines and deferred destroys in Unity's order, and asynchronous scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Host
    {
        private static readonly List<GameObject> Roots = new List<GameObject>();
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        private static readonly List<(MonoBehaviour behaviour, string method, float due)> Invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(MonoBehaviour behaviour, IEnumerator routine, int frame)> Coroutines = new List<(MonoBehaviour, IEnumerator, int)>();
        private static readonly List<Object> PendingDestroys = new List<Object>();
        private static readonly Stopwatch Clock = new Stopwatch();
        private static bool _building = true;
        private static float _time;
        private static int _frame;
        private static AsyncOperation _loading;
        private static string _loadingScene;

        /// <summary>
        /// The root objects of the loaded scene, in order.
        /// </summary>
        public static IReadOnlyList<GameObject> roots
        {
            get { return Roots; }
        }

        public static void RegisterScene(string name, Action build)
        {
            Scenes[name] = build;
        }

        /// <summary>
        /// Takes the object out of the scene as a prefab that never wakes; with a path,
        /// Resources.Load finds it there.
        /// </summary>
        public static GameObject Prefab(GameObject go, string resourcePath = null)
        {
            Roots.Remove(go);
            if (resourcePath != null)
            {
                Prefabs[resourcePath] = go;
            }
            return go;
        }

        public static void PressKey(KeyCode key)
        {
            Input.pressed = key;
        }

        /// <summary>
        /// Calls the named method on each behaviour of the object that has it; false when none has.
        /// </summary>
        public static bool Send(GameObject go, string message, params object[] args)
        {
            var received = false;
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
            {
                received |= Call(behaviour, message, args);
            }
            return received;
        }

        /// <summary>
        /// Runs one frame with the real time since the last one, at most 1/3 s.
        /// </summary>
        public static void Frame()
        {
            var seconds = Clock.IsRunning ? Math.Min(Clock.Elapsed.TotalSeconds, 1.0 / 3) : 0;
            Clock.Restart();
            Frame((float)seconds);
        }

        public static void Frame(float deltaTime)
        {
            _frame++;
            _time += deltaTime;
            Time.deltaTime = deltaTime;
            Input.down = Input.pressed;
            Input.pressed = null;
            if (_loading != null)
            {
                _loading.progress = 0.9f;
                if (_loading.allowSceneActivation)
                {
                    ActivateScene();
                }
            }
            foreach (var behaviour in Behaviours().Where(b => !b.started).ToList())
            {
                if (Live(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (var behaviour in Behaviours().Where(b => b.started).ToList())
            {
                if (Live(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (var invoke in Invokes.Where(i => i.due <= _time).ToList())
            {
                Invokes.Remove(invoke);
                if (!invoke.behaviour.destroyed)
                {
                    Call(invoke.behaviour, invoke.method);
                }
            }
            foreach (var coroutine in Coroutines.Where(c => c.frame < _frame).ToList())
            {
                var behaviour = coroutine.behaviour;
                // Any yielded value resumes the routine on the next frame because Current is never
                // read, whereas Unity waits as WaitForSeconds or a yielded nested coroutine asks.
                if (behaviour.destroyed || !behaviour.gameObject.activeInHierarchy || !Step(coroutine.routine))
                {
                    Coroutines.Remove(coroutine);
                }
            }
            foreach (var obj in PendingDestroys.ToList())
            {
                DestroyNow(obj);
            }
            PendingDestroys.Clear();
            Input.down = null;
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            _loadingScene = name;
            _loading = new AsyncOperation();
            return _loading;
        }

        /// <summary>
        /// Unloads the current scene's objects, builds the named scene, then wakes it whole.
        /// </summary>
        private static void ActivateScene()
        {
            foreach (var root in Roots.ToList())
            {
                DestroyNow(root);
            }
            Invokes.Clear();
            Coroutines.Clear();
            _building = true;
            Scenes[_loadingScene]();
            _building = false;
            foreach (var root in Roots.ToList())
            {
                AwakeTree(root);
            }
            _loading.progress = 1;
            _loading.isDone = true;
            _loading = null;
        }

        internal static GameObject LoadResource(string path)
        {
            Prefabs.TryGetValue(path, out var prefab);
            return prefab;
        }

        internal static void AddRoot(GameObject go)
        {
            Roots.Add(go);
        }

        internal static void Detach(GameObject go)
        {
            Roots.Remove(go);
            if (!(go.transform.parent is null))
            {
                go.transform.parent.children.Remove(go.transform);
                go.transform.SetParentField(null);
            }
        }

        private static bool InScene(GameObject go)
        {
            var root = go.transform;
            while (!(root.parent is null))
            {
                root = root.parent;
            }
            return Roots.Contains(root.gameObject);
        }

        private static bool Live(MonoBehaviour behaviour)
        {
            return behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Every object of the loaded scene, depth first.
        /// </summary>
        internal static List<GameObject> AllObjects()
        {
            var result = new List<GameObject>();
            foreach (var root in Roots.ToList())
            {
                Collect(root, result);
            }
            return result;
        }

        private static void Collect(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (var child in go.transform.children)
            {
                Collect(child.gameObject, result);
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return AllObjects().SelectMany(g => g.components.OfType<MonoBehaviour>());
        }

        internal static IEnumerable<T> FindAll<T>()
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>());
        }

        /// <summary>
        /// Wakes each behaviour under the object that is active in the hierarchy and has not woken,
        /// unless a scene is being built or the object is not in the scene.
        /// </summary>
        internal static void AwakeTree(GameObject go)
        {
            if (_building || !go.activeInHierarchy || !InScene(go))
            {
                return;
            }
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var obj in all)
            {
                foreach (var behaviour in obj.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!behaviour.awoken && obj.activeInHierarchy)
                    {
                        behaviour.awoken = true;
                        Call(behaviour, "Awake");
                    }
                }
            }
        }

        /// <summary>
        /// Clones the whole tree with its components: public fields are copied, and references
        /// into the cloned tree point at the clones. The clone then wakes if it is active.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.transform.SetParent(parent);
            AwakeTree(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, false) { active = original.active };
            var from = (RectTransform)original.transform;
            var to = (RectTransform)copy.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localEulerAngles = from.localEulerAngles;
            to.sizeDelta = from.sizeDelta;
            map[original] = copy;
            map[from] = to;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in from.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                to.children.Add(childCopy.transform);
                childCopy.transform.SetParentField(to);
            }
            return copy;
        }

        /// <summary>
        /// Public fields of the game's components; all fields of the engine's own components.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (var field in type.GetFields(flags))
                {
                    // Only public fields of game components are copied. Unity's Instantiate also
                    // copies private fields marked SerializeField and skips public fields marked
                    // NonSerialized, which are copied here.
                    if (field.IsPublic || type.Assembly == typeof(Object).Assembly)
                    {
                        var value = field.GetValue(from);
                        if (value is Object obj && map.TryGetValue(obj, out var mapped))
                        {
                            value = mapped;
                        }
                        else if (value is UnityEvent unityEvent)
                        {
                            value = unityEvent.Clone(map);
                        }
                        field.SetValue(to, value);
                    }
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            PendingDestroys.Add(obj);
        }

        /// <summary>
        /// Destroying only detaches and marks objects and components here. OnDisable and OnDestroy
        /// are never sent, while Unity calls them on the destroyed behaviours.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                Detach(go);
                MarkDestroyed(go);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else if (!(obj is null))
            {
                obj.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var component in go.components)
            {
                component.destroyed = true;
            }
            foreach (var child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        internal static void AddInvoke(MonoBehaviour behaviour, string method, float delay)
        {
            Invokes.Add((behaviour, method, _time + delay));
        }

        internal static void AddCoroutine(MonoBehaviour behaviour, IEnumerator routine)
        {
            if (Step(routine))
            {
                Coroutines.Add((behaviour, routine, _frame));
            }
        }

        private static bool Step(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// Calls a method of the behaviour by name, as Unity's messages do; an exception is logged
        /// and the frame goes on.
        /// </summary>
        private static bool Call(MonoBehaviour behaviour, string name, params object[] args)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var type = behaviour.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(name, flags | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(behaviour, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogError(e.InnerException);
                    }
                    return true;
                }
            }
            return false;
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Host.LoadResource(path) as T;
        }
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // Nothing loads here; the next Host.Frame builds the registered scene in full in one
            // step, while Unity loads over several frames in the background.
            return Host.LoadSceneAsync(sceneName);
        }
    }
}
