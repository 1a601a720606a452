/*
 * Raises onClick when a mouse press and release both land on this object's collider, unless the
 * pointer is over a UI element at release.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Utils
{
    public class SpriteButton : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();

        private void OnMouseUpAsButton()
        {
            if (!IsPointerOverUIObject(Input.mousePosition))
            {
                onClick.Invoke();
            }
        }

        private static bool IsPointerOverUIObject(Vector2 screenPosition)
        {
            // Raycasts through every EventSystem raycaster at the point, so any UI hit blocks the
            // click, not only buttons. This needs an EventSystem in the scene.
            PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current) { position = screenPosition };
            System.Collections.Generic.List<RaycastResult> results = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
            return results.Count > 0;
        }
    }
}
