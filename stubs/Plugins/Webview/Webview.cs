// Stands in for the web-view plugin's Webview: no page is shown or fetched; it keeps the pages opened and goes back through them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Webview
{
    private readonly List<string> m_history = new List<string>();

    private bool m_isOpen;

    /// <summary>
    /// Opens the page inside the given margins (in screen pixels). Nothing can be loaded here, so
    /// the callback hears on the next frame that the load failed.
    /// </summary>
    public void Open(string url, int leftMargin, int topMargin, int rightMargin = 0, int bottomMargin = 0, Action<bool> loadFinishedCallback = null)
    {
        m_isOpen = true;
        m_history.Add(url);
        Debug.Log(string.Format("Webview: {0} not loaded (margins {1},{2},{3},{4})", url, leftMargin, topMargin, rightMargin, bottomMargin));

        if (loadFinishedCallback != null)
        {
            new GameObject("Webview load").AddComponent<LoadFinished>().m_callback = loadFinishedCallback;
        }
    }

    /// <summary>
    /// A page ends loading after Open has returned: the callback hears it on the next frame.
    /// </summary>
    private class LoadFinished : MonoBehaviour
    {
        public Action<bool> m_callback;

        private void Update()
        {
            Destroy(gameObject);
            m_callback(false);
        }
    }

    /// <summary>
    /// Goes back to the page opened before the current one; nothing happens on the first page.
    /// </summary>
    public void Back()
    {
        if (!m_isOpen || m_history.Count <= 1)
        {
            return;
        }

        m_history.RemoveAt(m_history.Count - 1);
        Debug.Log("Webview: back to " + m_history[m_history.Count - 1]);
    }

    public void Close()
    {
        m_isOpen = false;
        m_history.Clear();
    }
}
