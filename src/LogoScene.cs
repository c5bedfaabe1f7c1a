using System;
using UnityEngine;

/// <summary>
/// The logos shown when the game starts, one after another: each fades in, stays, and fades out.
/// OnEnd is raised once when the last logo is gone (at once with no logos). A handler added after
/// the end is called at once, so a late listener does not wait forever. When Config.CanSkipLogo is
/// set, a touch ends the show.
/// </summary>
public class LogoScene : MonoBehaviour
{
    public UIWidget[] m_logos = new UIWidget[0];
    public float m_fadeTime = 0.5f;
    public float m_showTime = 1.5f;

    Action m_onEnd;
    int m_logoIndex;
    float m_elapsedTime;
    bool m_ended;

    public event Action OnEnd
    {
        add
        {
            m_onEnd += value;
            if (m_ended && value != null)
            {
                value();
            }
        }
        remove
        {
            m_onEnd -= value;
        }
    }

    void OnEnable()
    {
        m_logoIndex = 0;
        m_elapsedTime = 0f;
        m_ended = false;

        for (int i = 0; i < m_logos.Length; ++i)
        {
            if (m_logos[i] != null)
            {
                m_logos[i].alpha = 0f;
            }
        }
    }

    void Update()
    {
        if (m_ended)
        {
            return;
        }

        if (Config.CanSkipLogo != 0 && Input.GetMouseButtonDown(0))
        {
            End();
            return;
        }

        if (m_logoIndex >= m_logos.Length)
        {
            End();
            return;
        }

        m_elapsedTime += Time.deltaTime;

        var logo = m_logos[m_logoIndex];
        var totalTime = m_fadeTime * 2f + m_showTime;
        if (logo != null)
        {
            logo.alpha = GetAlpha(m_elapsedTime);
        }

        if (m_elapsedTime >= totalTime)
        {
            if (logo != null)
            {
                logo.alpha = 0f;
            }
            ++m_logoIndex;
            m_elapsedTime = 0f;
        }
    }

    /// <summary>
    /// 0 to 1 over the fade-in, 1 while shown, 1 to 0 over the fade-out.
    /// </summary>
    float GetAlpha(float time)
    {
        if (m_fadeTime <= 0f)
        {
            return time < m_showTime ? 1f : 0f;
        }
        if (time < m_fadeTime)
        {
            return time / m_fadeTime;
        }
        if (time < m_fadeTime + m_showTime)
        {
            return 1f;
        }
        return Mathf.Clamp01(1f - (time - m_fadeTime - m_showTime) / m_fadeTime);
    }

    void End()
    {
        m_ended = true;
        for (int i = 0; i < m_logos.Length; ++i)
        {
            if (m_logos[i] != null)
            {
                m_logos[i].alpha = 0f;
            }
        }

        if (m_onEnd != null)
        {
            m_onEnd();
        }
    }
}
