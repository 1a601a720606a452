/*
 * Deactivates its object during Awake on Android and keeps it active on every other platform.
 */
using UnityEngine;

namespace Widget
{
    public class AdBanner : MonoBehaviour
    {
        private void Awake()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
    }
}
