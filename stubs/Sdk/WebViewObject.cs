// Stand-in for unity-webview (gree) WebViewObject: no browser here; it keeps the URL, the scripts and the settings, and shows nothing.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

public class WebViewObject : MonoBehaviour
{
    public string Url;
    public bool Visible;
    public readonly List<string> EvaluatedScripts = new List<string>();
    Action<string> onLoaded;

    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
    {
        onLoaded = ld;
    }

    // The page counts as loaded on the next frame (nothing is fetched or drawn).
    public void LoadURL(string url)
    {
        Url = url;
        Loop.Post(() =>
        {
            if (this != null)
            {
                onLoaded?.Invoke(url);
            }
        });
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    public void SetVisibility(bool v)
    {
        Visible = v;
    }

    public void EvaluateJS(string js)
    {
        EvaluatedScripts.Add(js);
    }

    public void ClearCookies()
    {
    }
}
