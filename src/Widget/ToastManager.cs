/*
 * Shows toast messages one at a time, using a pool of Toast instances. ShowText shows text at once
 * when no toast is current, and otherwise queues it. Update then releases one queued message every
 * 0.8 s, and MakeToast hides any current toast and shows the new text on a pooled or newly created
 * toast. A toast rejoins the pool through RecycleToast when its fade-out ends.
 */
using UnityEngine;

namespace Widget
{
    public class ToastManager : MonoBehaviour
    {
        public GameObject prefabToast;

        private readonly System.Collections.Generic.List<Toast> _toastPool = new System.Collections.Generic.List<Toast>();

        private Toast _toastCurrent;

        private static ToastManager Get()
        {
            var toastManager = FindObjectOfType<ToastManager>();
            if (toastManager == null)
            {
                var toastManagerPrefab =
                    Instantiate(Resources.Load<GameObject>("Prefabs/Widget/ToastManager"));
                toastManagerPrefab.name = "ToastManager";
                toastManager = toastManagerPrefab.GetComponent<ToastManager>();
            }

            return toastManager;
        }

        public static void ShowText(string text)
        {
            var toastManager = Get();
            if (toastManager._toastCurrent != null)
            {
                toastManager._pendingMessages.Add(text);
                return;
            }

            toastManager.MakeToast(text);
        }

        private System.Collections.Generic.List<string> _pendingMessages = new System.Collections.Generic.List<string>();
        private float _pendingTime = 0.8f;
    
        private void Update()
        {
            if (_pendingMessages.Count <= 0) return;

            // The countdown runs only while messages are waiting and is reset after each release.
            // For example, three texts queued together appear at about 0.8, 1.6 and 2.4 s, each
            // one replacing the one before.
            _pendingTime -= Time.deltaTime;
            if (_pendingTime <= 0)
            {
                _pendingTime = 0.8f;
                
                var text = _pendingMessages[0];
                _pendingMessages.RemoveAt(0);

                MakeToast(text);
            }
        }

        private void MakeToast(string text)
        {
            if (_toastCurrent != null)
            {
                // The replaced toast fades out on its own and returns to the pool later through
                // RecycleToast.
                _toastCurrent.HideText();
                _toastCurrent = null;
            }

            if (_toastPool.Count > 0)
            {
                // Toasts are appended at the end and taken from the front, so the pool reuses them
                // oldest first.
                _toastCurrent = _toastPool[0];
                _toastPool.RemoveAt(0);
            }
            else
            {
                _toastCurrent = Toast.Create(prefabToast, this);
            }

            // Each toast rises 0.6 units to the manager's local origin.
            _toastCurrent.ShowText(text, Vector3.zero, 0.6f);
        }

        public void RecycleToast(Toast toast)
        {
            if (_toastCurrent == toast)
            {
                _toastCurrent = null;
            }

            _toastPool.Add(toast);
        }
    }
}
