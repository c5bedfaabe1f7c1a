using UnityEngine;

/// <summary>
/// 항목을 가로로 늘어놓고 고르는 스크롤 뷰의 패널에 붙어, 스크롤이 항목들 밖으로 나가지 않게
/// 패널 위치를 0과 -(항목 전체 폭 - 보이는 폭) 사이로 묶는다.
/// </summary>
public class UISelectItemScrollView : MonoBehaviour
{
    private int m_maxPositionX;
    private UIPanel m_panel;
    private Vector3 m_startPosition;
    private Vector2 m_startClipOffset;
    private bool m_started;

    /// <summary>
    /// 항목 전체 폭을 정하고 처음 위치로 돌아간다 (셀 폭 200에 5개면 1000).
    /// </summary>
    public void SetMaxPositionX(int maxPositionX)
    {
        Init();

        m_maxPositionX = Mathf.Max(0, maxPositionX);

        transform.localPosition = m_startPosition;
        if (m_panel != null)
        {
            m_panel.clipOffset = m_startClipOffset;
        }
    }

    private void Init()
    {
        if (m_started)
        {
            return;
        }

        m_started = true;
        m_panel = GetComponent<UIPanel>();
        m_startPosition = transform.localPosition;
        if (m_panel != null)
        {
            m_startClipOffset = m_panel.clipOffset;
        }
    }

    private void LateUpdate()
    {
        Init();

        float viewWidth = (m_panel != null) ? m_panel.width : 0f;
        float range = Mathf.Max(0f, m_maxPositionX - viewWidth);

        Vector3 position = transform.localPosition;
        float moved = Mathf.Clamp(position.x - m_startPosition.x, -range, 0f);
        if (moved != position.x - m_startPosition.x)
        {
            // 패널이 움직인 만큼 클리핑은 반대로 움직이므로 둘을 같이 되돌린다.
            position.x = m_startPosition.x + moved;
            transform.localPosition = position;
            if (m_panel != null)
            {
                m_panel.clipOffset = new Vector2(m_startClipOffset.x - moved, m_panel.clipOffset.y);
            }
        }
    }
}
