// Stand-in for the web view plug-in's WebViewObject (not the plug-in's code): no page is shown.
// Loads and scripts are printed, the history is kept, and the host hands a page's messages to the
// callback given to Init.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private readonly List<string> _history = new List<string>();
    private Action<string> _callback;

    public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> httpErr, Action<string> ld, bool enableWKWebView)
    {
        _callback = cb;
    }

    public void SetMargins(int left, int top, int right, int bottom, bool relative)
    {
    }

    public void SetVisibility(bool v)
    {
    }

    public void LoadURL(string url)
    {
        _history.Add(url);
        Debug.Log("webview: load " + url);
    }

    public bool CanGoBack()
    {
        return _history.Count > 1;
    }

    public void GoBack()
    {
        _history.RemoveAt(_history.Count - 1);
        Debug.Log("webview: back to " + _history[_history.Count - 1]);
    }

    public void EvaluateJS(string js)
    {
        Debug.Log("webview: js " + js);
    }

    /// <summary>
    /// The open page sends a message to the game.
    /// </summary>
    public void ReceivePageMessage(string message)
    {
        _callback?.Invoke(message);
    }
}
