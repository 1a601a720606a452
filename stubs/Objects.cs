// Stand-in for the Unity engine (not Unity's code): objects, components and the transform tree,
// with only the members the game's scripts call, behaving as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// A destroyed object compares equal to null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            var aNull = a is null || a.destroyed;
            var bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Host.Clone(original, null);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Host.Clone(original, parent);
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Host.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Host.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.FindAll<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public Transform transform { get; }

        /// <summary>
        /// A new object joins the loaded scene as a root.
        /// </summary>
        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // Every object's transform is a RectTransform here, unlike Unity, where only UI
            // objects carry one.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            if (inScene)
            {
                Host.AddRoot(this);
            }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Activating wakes the components that had not woken yet.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value)
            {
                Host.AwakeTree(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Host.AwakeTree(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Searches active objects only.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Calls the method by name after the delay, through reflection.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Host.AddInvoke(this, methodName, time);
        }

        /// <summary>
        /// Runs to the first yield at once; each yield waits a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Host.AddCoroutine(this, routine);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles = Vector3.zero;

        public Transform parent { get; private set; }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 position
        {
            // Only parent positions are added, unlike Unity, where the parent's rotation and scale
            // also move the world position.
            get { return (parent is null ? Vector3.zero : parent.position) + localPosition; }
            set { localPosition = value - (parent is null ? Vector3.zero : parent.position); }
        }

        public Quaternion localRotation
        {
            set { localEulerAngles = value.eulerAngles; }
        }

        public Vector3 right
        {
            get
            {
                // Uses the local z angle alone, unlike Unity, whose right is in world space and
                // follows the full rotation of the object and its parents.
                var radians = localEulerAngles.z * Math.PI / 180;
                return new Vector3((float)Math.Cos(radians), (float)Math.Sin(radians), 0);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Follows child names joined by '/', inactive children included.
        /// </summary>
        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part);
                if (current is null)
                {
                    return null;
                }
            }
            return current;
        }

        /// <summary>
        /// Keeps the local position; null makes the object a root of the scene.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            // Unity's one-argument SetParent keeps the world position instead.
            Host.Detach(gameObject);
            parent = newParent;
            if (newParent is null)
            {
                Host.AddRoot(gameObject);
            }
            else
            {
                newParent.children.Add(this);
            }
        }

        internal void SetParentField(Transform newParent)
        {
            parent = newParent;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Rect rect
        {
            // Only height is set, taken straight from sizeDelta.y; Unity's rect also has position
            // and width, and it depends on the anchors.
            get { return new Rect { height = sizeDelta.y }; }
        }
    }
}
