using System;
using UnityEngine;

/// <summary>
/// The web page area of a web view panel. The page is shown by the platform's web view; this build
/// has none, so the page address is kept and logged.
/// </summary>
public class WebViewController : MonoBehaviour
{
    /// <summary>
    /// Called when the page asks to close the panel.
    /// </summary>
    public Action OnClose;

    string m_url;

    public void Open(string url)
    {
        m_url = url;
        Debug.Log("WebView open : " + url);
    }

    public void Close()
    {
        if (m_url != null)
        {
            Debug.Log("WebView close : " + m_url);
            m_url = null;
        }
    }
}
