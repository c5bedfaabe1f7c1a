/*
 * Draws one sealed-book entry in two modes. In list mode it takes table info, a precomputed state
 * and an ID callback, then fills title, lock text, unseal effect, icon and markers. In simple mode
 * it takes the player's book record, works out Sealed or Unsealed itself, looks up the table info,
 * and sets only the title and icon. On a click, locked books show a notice with the unlock
 * condition and progress. Otherwise the mode's callback is invoked.
 */
using System;
using Assets.Script.Common;
using UnityEngine;

public class SealedBookRenderer : MonoBehaviour
{
    public enum State
    {
        Lock,       //미해금(잠김)
        Unlock,     //보상가능(해금)
        Sealed,     //소켓 일부 장착
        Unsealed    //소켓 전부 장착
    }

    public UILabel m_titleLabel;
    public UILabel m_unlockConditionLabel;
    public UILabel m_unsealedEffectLabel;
    public UITextureLoaderFromAssetBundle m_iconTexture;
    public GameObject m_lockObject;
    public GameObject m_newObject;

    private ServerLibrary.Packets.SealedBookTableInfo m_tableInfo;
    private ServerLibrary.Packets.SealedBookInfo m_sealedBookInfo;
    private State m_state;

    private Action<int> clickAction;
    private Action<ServerLibrary.Packets.SealedBookInfo> clickActionForSimple;

    /// <summary>
    /// 도감의 상태에 따라 UI데이터 설정 함수(도감 리스트 출력시 사용)
    /// </summary>
    /// <param name="tableInfo">도감 테이블 정보</param>
    /// <param name="rendererState">이 렌더러의 현재 상태</param>
    public void SetData(ServerLibrary.Packets.SealedBookTableInfo tableInfo, State rendererState, Action<int> onClickRenderer)
    {
        m_tableInfo = tableInfo;
        clickAction = onClickRenderer;
        // The state is taken as given from the caller rather than computed here.
        m_state = rendererState;

        SetRendererData();
    }

    /// <summary>
    /// 소켓 장착/해제에 의한 효과 창을 위한 도감 UI데이터 설정
    /// </summary>
    /// <param name="sealedBookInfo">장착/해제 도감</param>
    public void SetData(ServerLibrary.Packets.SealedBookInfo sealedBookInfo, Action<ServerLibrary.Packets.SealedBookInfo> onClickRenderer)
    {
        m_sealedBookInfo = sealedBookInfo;
        clickActionForSimple = onClickRenderer;
        // This mode only tells Unsealed from Sealed, so the Lock branch of OnClickRenderer never
        // applies and a click always goes to the callback.
        m_state = SealedBookDialog.IsUnsealed(sealedBookInfo) ? State.Unsealed : State.Sealed;
        m_tableInfo = ServerLibrary.Packets.MissionTable.GetSealedBookTableInfo(sealedBookInfo.SealedBookID);

        // Without table info, the title and icon keep their previous values.
        if (m_tableInfo == null) return;

        m_titleLabel.text = m_tableInfo.Name;

        string imageFilename = m_state == State.Unsealed ? m_tableInfo.Image_Unseal : m_tableInfo.Image_Equip;
        m_iconTexture.SetTextureName(imageFilename);
    }

    private void SetRendererData()
    {
        // The new marker follows the reward-ready mission status, independent of the socket-based
        // state.
        m_newObject.SetActive(m_tableInfo.State == ServerLibrary.Packets.MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE);
        m_titleLabel.text = m_tableInfo.Name;
        m_unlockConditionLabel.gameObject.SetActive(m_state == State.Lock);

        if(m_state == State.Lock) 
            m_unlockConditionLabel.text = m_tableInfo.Mission_Desc;

        // The unseal effect text is set in every state, including Lock.
        m_unsealedEffectLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookUnsealEffectDesc, m_tableInfo.Desc);

        m_iconTexture.SetTextureName(GetTextureName());
        m_lockObject.SetActive(m_state == State.Lock);
    }

    /// <summary>
    /// RendererState에 맞는 텍스쳐파일명 Return
    /// </summary>
    /// <returns>각 state별 맞는 문자열</returns>
    private string GetTextureName()
    {
        switch (m_state)
        {
            case State.Unsealed:
                return m_tableInfo.Image_Unseal;
            case State.Sealed:
                return m_tableInfo.Image_Equip;
            default:
                // Both Lock and Unlock use Image_Normal.
                return m_tableInfo.Image_Normal;
        }
    }

    /// <summary>
    /// Renderer 클릭 시 불리는 함수(Lock = 해금조건 표시 / Unlock = 보상창 활성화)
    /// </summary>
    public void OnClickRenderer()
    {
        if (m_state == State.Lock)
        {
            // A negative NowCount is shown as 0, so -1 with a Repeat_Count of 5 reads as 0 of 5.
            int currentCunt = m_tableInfo.NowCount > 0 ? m_tableInfo.NowCount : 0;

            string desc = UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookLockNotice, m_tableInfo.Mission_Desc) +
                "\n" + UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookMissionCount, currentCunt, m_tableInfo.Repeat_Count);

            Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), desc);
            return;
        }

        if (clickAction != null)
        {
            // List mode takes precedence when both callbacks are set. The new marker is hidden
            // locally right after the owner is notified.
            clickAction(m_tableInfo.ID);

            if (m_newObject.activeSelf == true)
                m_newObject.SetActive(false);
        }
        else if (clickActionForSimple != null)
        {
            // Simple mode needs the stored book record before invoking its callback.
            if (m_sealedBookInfo == null) return;

            clickActionForSimple(m_sealedBookInfo);
        }
    }
}
