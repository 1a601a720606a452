// Stand-in for the Unity engine's UI, events and event system (not Unity's code). Nothing is drawn,
// so no raycast ever hits a UI element.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic
    {
        private float _fillAmount = 1;

        public Sprite sprite;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = System.Math.Clamp(value, 0, 1); }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToList())
            {
                listener();
            }
        }

        /// <summary>
        /// A listener on an object of a cloned tree is pointed at that object's clone.
        /// </summary>
        internal UnityEvent Clone(Dictionary<Object, Object> map)
        {
            var copy = new UnityEvent();
            foreach (var listener in _listeners)
            {
                if (listener.Target is Object target && map.TryGetValue(target, out var clone))
                {
                    copy._listeners.Add((UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), clone, listener.Method));
                }
                else
                {
                    copy._listeners.Add(listener);
                }
            }
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current
        {
            get { return FindObjectOfType<EventSystem>(); }
        }

        /// <summary>
        /// Leaves the list as it was, unlike Unity, which clears it and then adds every hit.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        /// <summary>
        /// The event system is not kept, unlike Unity, which stores it in the event data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
    }
}
