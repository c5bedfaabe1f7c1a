using System.Collections;
using UnityEngine;

/// <summary>
/// UI 애니메이션의 시작, 중간(추가 이벤트), 끝을 콜백으로 알리는 컴포넌트. 애니메이션 클립의
/// 이벤트가 OnAnimationStarted, OnAnimationEvent(번호), OnAnimationFinished를 부른다.
/// 개체가 켜지면 애니메이션이 처음부터 재생되므로, 켜질 때 시작을 알리고 클립 길이 동안 추가
/// 이벤트를 번호 순으로 고르게 나누어 알린 뒤 끝을 알린다.
/// </summary>
public class UIAnimationEventTrigger : MonoBehaviour
{
    public delegate void UIAnimationEvent(GameObject target);

    public UIAnimationEvent onStartedEvent;
    public UIAnimationEvent onFinishedEvent;

    /// <summary>
    /// 클립 중간의 이벤트들. SetAddtionalEventCount로 수를 정한 뒤 번호마다 콜백을 단다.
    /// </summary>
    public UIAnimationEvent[] onAdditionalEvent = new UIAnimationEvent[0];

    public void SetAddtionalEventCount(int count)
    {
        UIAnimationEvent[] events = new UIAnimationEvent[Mathf.Max(0, count)];
        for (int i = 0; i < events.Length && i < onAdditionalEvent.Length; i++)
        {
            events[i] = onAdditionalEvent[i];
        }
        onAdditionalEvent = events;
    }

    private void OnEnable()
    {
        StartCoroutine(PlayEvents());
    }

    private IEnumerator PlayEvents()
    {
        // 애니메이션은 켜진 다음 프레임부터 돈다; 그 사이에 개체를 켠 쪽이 콜백을 단다.
        yield return null;

        float length = 0f;
        Animation anim = GetComponent<Animation>();
        if (anim != null && anim.clip != null)
        {
            length = anim.clip.length;
        }

        OnAnimationStarted();

        // 시작, 추가 이벤트들, 끝 사이를 같은 간격으로 둔다.
        float step = length / (onAdditionalEvent.Length + 1);
        for (int i = 0; i < onAdditionalEvent.Length; i++)
        {
            yield return new WaitForSeconds(step);
            OnAnimationEvent(i);
        }

        yield return new WaitForSeconds(step);
        OnAnimationFinished();
    }

    public void OnAnimationStarted()
    {
        if (onStartedEvent != null)
        {
            onStartedEvent(gameObject);
        }
    }

    public void OnAnimationEvent(int index)
    {
        if (index >= 0 && index < onAdditionalEvent.Length && onAdditionalEvent[index] != null)
        {
            onAdditionalEvent[index](gameObject);
        }
    }

    public void OnAnimationFinished()
    {
        if (onFinishedEvent != null)
        {
            onFinishedEvent(gameObject);
        }
    }
}
