/*
 * Static helpers for working with a transform's children.
 */
using UnityEngine;

namespace Utils
{
    public static class GameObjectHelper
    {
        public static Transform GetLastChild(Transform parent)
        {
            // The parent must have at least one child, since otherwise the index becomes -1.
            return parent.GetChild(parent.childCount - 1);
        }

        public static void DestroyAllChildren(Transform parent)
        {
            for (var i = parent.childCount - 1; i >= 0; i--)
            {
                // Destroy takes effect at the end of the frame, so the children are still counted
                // until then.
                Object.Destroy(parent.GetChild(i).gameObject);
            }
        }
    }
}
