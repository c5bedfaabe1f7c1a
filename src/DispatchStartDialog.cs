
using UnityEngine;
using System.Collections.Generic;

using Assets.Script.Engine;
using ServerLibrary.Packets;

/// <summary>
/// Plays the dispatch start animation, then shows the start notice and closes.
/// </summary>
public class DispatchStartDialog : DialogComponent
{
    public GameObject m_animationObj;                 // 파견 생성시 애니매이션 표시할 오브젝트 
    public System.Action m_showDispatchStartDialog;

    // 다이얼로그 생성 시 체크 및 애니매이션 실행 함수 
    public void StartAnimationData(List<int> dispatchInfo)
    {
        // The animation calls this back when it ends. The null check makes the callback do nothing
        // unless this method has run.
        m_showDispatchStartDialog = OnCleateDispatchStartDialog;

        m_animationObj.GetComponent<DispatchAnimationEvent>().StartLodingData(dispatchInfo, m_showDispatchStartDialog);
    }

    /// <summary>
    /// 파견 시작 알림 표시 후 다이얼로그 종료 
    /// </summary>
    public void OnCleateDispatchStartDialog()
    {
        if( m_showDispatchStartDialog != null ) 
        {
            Engine.Instance.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchStartNotice));
            Dispose();
        }
    }
}
