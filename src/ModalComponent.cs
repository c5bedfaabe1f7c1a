using UnityEngine;

/// <summary>
/// 모달 개체의 입력 잠금과 패널 깊이를 관리하는 기반 클래스
/// </summary>
public abstract class ModalComponent : MonoBehaviour
{  
    /// <summary>
    /// 입력 잠금 핸들
    /// </summary>
    private Handle m_handle = null;
    /// <summary>
    /// ESC 이벤트 무시 여부
    /// </summary>
    private bool m_ignoreEscEvent = false;
    /// <summary>
    /// 잠금 무시 여부
    /// </summary>
    private bool m_ignoreLockEvent = false;

    /// <summary>
    /// 원본 깊이
    /// </summary>
    private int m_nOrigDepth = 0;
    /// <summary>
    /// 현재 깊이
    /// </summary>
    private int m_nCurrentDepth = 0;

    /// <summary>
    /// Kept in step by SetDepthPanel and ResetDepth. InitDepth must be called first so both depths
    /// start from the panel's value.
    /// </summary>
    public int Depth
    {
        get { return m_nCurrentDepth; }
    }

    // 리스트에서 빼준다.    

    private void OnDestroy()
    {
        UnLock();
    }

    /// <summary>
    /// Locks on enable and unlocks on disable or destroy, so a hidden dialog holds no lock.
    /// </summary>
    protected virtual void OnEnable()
    {
        Lock();
    }

    protected virtual void OnDisable()
    {
        UnLock();
    }
    
    protected virtual void Dispose()
    {
        UnLock();
        DisposeImplement();
    }

    /// <summary>
    /// 이스케이프 키이벤트를 무시할지 여부를 설정할 수 있습니다.
    /// </summary>
    public bool IgnoreESCEvent
    {
        get { return m_ignoreEscEvent; }
        set { m_ignoreEscEvent = value; }
    }

    /// <summary>
    /// 입력 잠금 이벤트를 무시할지 여부를 설정할 수 있습니다.
    /// </summary>
    public bool IgnoreLockEvent
    {
        get { return m_ignoreLockEvent; }
        set { m_ignoreLockEvent = value; }
    }

    /// <summary>
    /// '입력 잠금'을 수행합니다.<br/>
    /// '입력 잠금'이 필요한 개체의 OnEnable() 메서드 안에서 호출되어야 합니다.
    /// </summary>
    protected virtual void Lock()
    {
        if (m_ignoreLockEvent)
        {
            return;
        }

        // 중복 방어
        UnLock();

        if (Assets.Script.Engine.Engine.Instance != null)
        {
            // 엔진으로부터 핸들을 얻어온다
            m_handle = Assets.Script.Engine.Engine.Instance.UserControlHalt.LockHalt();
        }
        else 
        {
            // Without an engine, a bare handle is still registered with the manager.
            m_handle = new Handle();  /// Engine 이 null일 경우,           
        }
            
        if (m_handle != null)
        {
            // 매니저에 핸들을 등록시킨다
            DialogManager.AddList(m_handle, this);
        }

    }

    /// <summary>
    /// '입력 잠금' 상태 해제
    /// </summary>
    protected void UnLock()
    {
        // 만일 잠금 상태라면
        if (m_handle != null)
        {
            if (Assets.Script.Engine.Engine.Instance != null)
            {                
                // 엔진에게 핸들을 제거해줄 것을 요청한다
                Assets.Script.Engine.Engine.Instance.UserControlHalt.UnlockHalt(m_handle);
            }
            // 매니저로부터 핸들을 제거한다
            DialogManager.RemoveList(m_handle);
            // Cleared so that later UnLock calls do nothing.
            m_handle = null;
        }
    }

    /// <summary>
    /// 다이얼로그를 비파괴 상태로 닫습니다.
    /// </summary>
    public virtual void DisposeDialog()
    {
        // While ESC is ignored, this method does nothing.
        if (m_ignoreEscEvent)
        {
            return;
        }        
        
        Dispose();
    }

    /// <summary>
    /// 깊이 초기화
    /// </summary>
    protected void InitDepth()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            m_nOrigDepth = panel.depth;
            m_nCurrentDepth = panel.depth;
        }
    }

    /// <summary>
    /// 패널 깊이를 설정합니다.
    /// </summary>
    /// <param name="nDepth">깊이</param>
    public void SetDepthPanel(int nDepth)
    {
        UIPanel basePanel = this.transform.GetComponent<UIPanel>();
        if (basePanel == null)
        {
            return;
        }

        UIPanel[] panels = this.transform.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0; i < panels.Length; ++i)
        {
            if (basePanel == panels[i])
            {
                continue;
            }

            // Children keep their offset from the base panel. For example, base 10 and child 12
            // moved to 50 puts the child at 52.
            int nResult = nDepth + (panels[i].depth - m_nCurrentDepth);
            panels[i].depth = nResult;
        }

        basePanel.depth = nDepth;
        m_nCurrentDepth = nDepth;
    }

    /// <summary>
    /// 깊이를 원본 깊이로 초기화합니다.
    /// </summary>
    public void ResetDepth()
    {
        UIPanel basePanel = this.transform.GetComponent<UIPanel>();
        // Does nothing if the panel is already at its original depth.
        if (basePanel == null || basePanel.depth == m_nOrigDepth)
        {
            return;
        }

        int nBaseDepth = basePanel.depth;
        UIPanel[] panels = this.transform.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0; i < panels.Length; ++i)
        {
            // Shifts every panel back by the same offset. For example, base 50, original 10, child
            // 52 puts the child at 12.
            int nResult = panels[i].depth - nBaseDepth + m_nOrigDepth;
            panels[i].depth = nResult;
        }

        basePanel.depth = m_nOrigDepth;
        m_nCurrentDepth = m_nOrigDepth;
    }

    protected abstract void DisposeImplement();
}
