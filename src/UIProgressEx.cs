using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 값을 시간에 따라 채우는 진행 막대. 값은 "레벨 + 진행률" 같은 실수로 주며, 정수를 넘을 때마다
/// 막대가 한 바퀴 차고(onEveryFull) 다시 0부터 찬다. 42.35에서 43.10까지면 35%에서 100%로 찬 뒤
/// 0%에서 10%까지 찬다.
/// </summary>
public class UIProgressEx : UIProgressBar
{
    /// <summary>
    /// 진행률을 보여 줄 라벨 (format이 있을 때).
    /// </summary>
    public UILabel progressLabel;

    private Coroutine m_progressCoroutine;

    /// <summary>
    /// duration초 동안 from에서 to로 채운다. format이 있으면 막대 값을 그 형식으로 라벨에 쓴다
    /// ("#.#0%", "P1"). label이 null이면 progressLabel에 쓴다.
    /// </summary>
    public void PlayProgress(float duration, float from, float to, string format, UILabel label = null, Action onEveryFull = null, Action onComplete = null)
    {
        if (m_progressCoroutine != null)
        {
            StopCoroutine(m_progressCoroutine);
            m_progressCoroutine = null;
        }

        UILabel targetLabel = (label != null) ? label : progressLabel;

        if (gameObject.activeInHierarchy == false)
        {
            // 꺼진 개체는 코루틴을 돌릴 수 없으므로 끝 값으로 바로 간다.
            ShowProgress(from, to, to, format, targetLabel);
            for (int i = (int)Mathf.Floor(from); i < (int)Mathf.Floor(to); i++)
            {
                if (onEveryFull != null)
                {
                    onEveryFull();
                }
            }
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }

        m_progressCoroutine = StartCoroutine(Progress(duration, from, to, format, targetLabel, onEveryFull, onComplete));
    }

    private IEnumerator Progress(float duration, float from, float to, string format, UILabel label, Action onEveryFull, Action onComplete)
    {
        float elapsed = 0f;
        int lastWhole = (int)Mathf.Floor(from);

        ShowProgress(from, to, from, format, label);

        while (elapsed < duration)
        {
            yield return null;

            elapsed += Time.deltaTime;
            float current = Mathf.Lerp(from, to, (duration > 0f) ? Mathf.Clamp01(elapsed / duration) : 1f);

            int whole = (int)Mathf.Floor(current);
            while (lastWhole < whole)
            {
                lastWhole++;
                if (onEveryFull != null)
                {
                    onEveryFull();
                }
            }

            ShowProgress(from, to, current, format, label);
        }

        ShowProgress(from, to, to, format, label);
        m_progressCoroutine = null;

        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// 막대에는 소수 부분을 쓴다. 올라가다 정수에 딱 닿으면 빈 막대가 아닌 가득 찬 막대로 둔다.
    /// </summary>
    private void ShowProgress(float from, float to, float current, string format, UILabel label)
    {
        float fill = current % 1f;
        if (fill == 0f && current > from)
        {
            fill = 1f;
        }
        value = fill;

        if (label != null && string.IsNullOrEmpty(format) == false)
        {
            label.text = fill.ToString(format);
        }
    }
}
