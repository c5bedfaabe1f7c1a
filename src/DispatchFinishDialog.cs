
using UnityEngine;
using System.Collections.Generic;

using Assets.Script.Engine;
using ServerLibrary.Packets;

/// <summary>
/// Plays the dispatch finish animation and closes with a notice, either when the animation calls
/// back or when the window is clicked.
/// </summary>
public class DispatchFinishDialog : DialogComponent
{
    public GameObject m_animationObj_5;                 // 5개 이하일때 나오는 애니매이션 오브젝트      
    public GameObject m_animationObj_10;                // 6개 이상일때 나오는 애니매이션 오브젝트      

    public UIButton m_CloseButton;
    public System.Action m_showDispatchFinishDialog;

    private int m_minItemCount = 5;                     // 아이템 최소 
    private int m_maxitemCount = 10;                    // 아이템 최대 

    // 다이얼로그 생성 시 체크 및 애니매이션 실행 함수 
    public void StartAnimationData(List<RewardInfo> infoList, DispatchMapInfo dispatchInfo)
    {
        // Both closing paths check this field, so neither the animation callback nor a click does
        // anything until this method has run.
        m_showDispatchFinishDialog = OnCleateDispatchFinishDialog; //실행 함수 설정 

        // Reward counts 0 to 4 use the small animation. Counts of 5 and up use the larger one.
        if (infoList.Count < m_minItemCount)
        {
            m_animationObj_5.SetActive(true);
            m_animationObj_5.GetComponent<DispatchFinishAnimationEvent>().FinishgData(infoList, dispatchInfo, m_showDispatchFinishDialog);
        }
        else
        {
            m_animationObj_10.SetActive(true);
            m_animationObj_10.GetComponent<DispatchFinishAnimationEvent>().FinishgData(infoList, dispatchInfo, m_showDispatchFinishDialog);
        }
    }

    /// <summary>
    /// 파견 완료 다이얼로그 생성 
    /// </summary>
    public void OnCleateDispatchFinishDialog()
    {
        if( m_showDispatchFinishDialog != null ) 
        {
            Engine.Instance.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchFinishTip));
            Dispose();
        }
    }

    /// <summary>
    /// 파견 완료시 창을 눌러서 닫는 기능 
    /// </summary>
    public void ClickDispatchFinishDialog() 
    {
        if (m_showDispatchFinishDialog != null)
        {
            Engine.Instance.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchFinishTip));
            Dispose();
        }
    }
}
