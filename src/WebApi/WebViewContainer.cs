/*
 * Owns one full-screen web view on a GameObject found by name. It is created on the first Get,
 * which locks touch, sets a sorting order and wires page messages to WebApiClient. Close destroys
 * that object at once and unlocks touch, so each Get after a Close builds a fresh view. The Escape
 * key and the page's nav-back both step back through history, or close the view when none is left.
 */
using App;
using UnityEngine;

namespace WebApi
{
    public class WebViewContainer : MonoBehaviour
    {
        public WebViewObject webViewObject;

        private const string GameObjectName = "WebViewContainer";

        public static WebViewContainer Get()
        {
            // Lookup is by object name, so another object named WebViewContainer would be taken as
            // the existing one.
            var go = GameObject.Find(GameObjectName);
            if (go == null)
            {
                // Lock touch
                ClickLocker.Lock();
                
                go = new GameObject(GameObjectName);
                
                var sortingGroup = go.AddComponent<UnityEngine.Rendering.SortingGroup>();
                sortingGroup.sortingOrder = 50;
                
                var wvo = go.AddComponent<WebViewObject>();
                var container = go.AddComponent<WebViewContainer>();
                // The first callback forwards each page message, together with this container, to
                // WebApiClient.JsCallRequest.
                wvo.Init((string message) =>
                {
                    WebApiClient.JsCallRequest(container, message);
                },false, "", null,null,(string progress) =>
                    {
                    },
                    true);
                wvo.SetMargins(0, 0, 0, 0, false);
                wvo.SetVisibility(true);

                container.webViewObject = wvo;
            }

            return go.GetComponent<WebViewContainer>();
        }

        public static void CloseCurrent()
        {
            var go = GameObject.Find(GameObjectName);
            if (go != null)
            {
                go.GetComponent<WebViewContainer>().Close();
            }
        }

        public void Close()
        {
            // DestroyImmediate removes the object in the same frame, so a Get right after this
            // builds a new view instead of finding the old one.
            DestroyImmediate(gameObject);

            // Unlock touch
            ClickLocker.Unlock();
        }
        
        public void LoadURL(string url)
        {
            webViewObject.SetVisibility(true);
            // Only spaces are escaped; all other characters are passed through as given.
            webViewObject.LoadURL(url.Replace(" ", "%20"));
        }

        public void NavBack()
        {
            if (webViewObject.CanGoBack())
            {
                webViewObject.GoBack();
            }
            else
            {
                Close();
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                NavBack();
            }
        }
    }
}
