// Stand-in for unity-webview (gree) WebViewObject: no browser here; it keeps the URL and shows nothing.
using System;
using UnityEngine;
using UnityStandIn;

public class WebViewObject : MonoBehaviour
{
    public string Url;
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
    }

    public void EvaluateJS(string js)
    {
    }

    public void ClearCookies()
    {
    }
}
