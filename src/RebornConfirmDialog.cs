/*
 * Asks the player to confirm a guardian rebirth, sends the request to the game server and applies
 * the result. Awake fills the fixed texts and Start clears m_isShowCloseNoticeDialog. While that
 * flag is false, closing through the back button or the exit button opens a notice instead of
 * closing. The notice's callback, like a successful server reply, sets the flag and calls
 * DisposeDialog again, which then closes through the base class.
 */
using UnityEngine;
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using Assets.Script;

public class RebornConfirmDialog : DialogComponent
{
    [SerializeField]
    private UIButton m_exitButton;

    [SerializeField]
    private UIButton m_confirmButton;

    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UILabel m_infoLabel;

    [SerializeField]
    private UILabel m_subTitleLabel;

    [SerializeField]
    private UILabel m_subInfoLabel;

    [SerializeField]
    private UILabel m_confirmButtonLabel;

    /// <summary>
    /// Gate for DisposeDialog: false shows the exit notice, true lets the base class close the
    /// dialog.
    /// </summary>
    private bool m_isShowCloseNoticeDialog;

    /// <summary>
    /// Passed to the village or camp fire logic after a successful rebirth. When it is null,
    /// neither logic script receives the client update either.
    /// </summary>
    public Action m_rebornComplete;

    protected override void Awake()
    {
        base.Awake();

        InitStaticLabel();
    }

    protected override void Start()
    {
        InitData();
        base.Start();
    }

    // 백버튼 누를 시 종료확인창 표시 
    public override void DisposeDialog()
    {
        if (m_isShowCloseNoticeDialog == false)
        {
            OnExitButton();
        }
        else
        {
            base.DisposeDialog();
        }
    }

    // 정적 텍스트 초기화
    private void InitStaticLabel()
    {
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RebornTopNotice);
        m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RebornMiddleNotice);
        m_subTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RebornBottomNotice);
        m_subInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RebornBottomContent);
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RebornBtnLabel);
    }

    // 데이터 초기화
    private void InitData()
    {
        m_isShowCloseNoticeDialog = false;
    }

    // 종료버튼 클릭 시 
    private void OnExitButton()
    {
        // 종료 안내창 표시 
        Engine.Instance.UIContainer.CreateDialog(0,
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.RebornEndCondition),
                                    OnCloseExitNoticeDialog);
    }

    // 확인버튼 클릭 시 
    private void OnConfirmButton()
    {
        GuardianRebornRequestPacket request = new GuardianRebornRequestPacket();
        PacketBoomerangForGameServer<GuardianRebornRequestPacket, GuardianRebornConfirmPacket> boomerang =
            new PacketBoomerangForGameServer<GuardianRebornRequestPacket, GuardianRebornConfirmPacket>(
                request, UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed),
                UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));

        // The coroutine runs on this dialog and calls OnGuardianRebornConfirmPacket with the
        // reply. The three strings are the messages for connection failure, no response and
        // failure.
        StartCoroutine(boomerang.Go(this, OnGuardianRebornConfirmPacket));
    }


    // 다시 태어나기 확정 패킷, 태어나기 처리
    private void OnGuardianRebornConfirmPacket(GuardianRebornConfirmPacket packet)
    {
        // On failure the dialog stays open and the flag is unchanged, so the player can confirm
        // again or exit.
        if (packet.IsSuccess == false)
        {
            return;
        }

        // Both the village and the camp fire logic are searched. Whichever is in the scene gets
        // the client update and the completion callback, and if both are present, both do.
        VillageLogicScript villageLogicScript = FindObjectOfType<VillageLogicScript>();
        if(villageLogicScript !=null && m_rebornComplete != null)
        {
            villageLogicScript.ClientUpdater(packet._ClientUpdater);
            villageLogicScript.OnGuardianRebornSuccess(m_rebornComplete);
        }

        CampFireLogicScript campFireLogicScript = FindObjectOfType<CampFireLogicScript>();
        if (campFireLogicScript != null && m_rebornComplete != null)
        {
            campFireLogicScript.ClientUpdater(packet._ClientUpdater);
            campFireLogicScript.OnGuardianRebornSuccess(m_rebornComplete);
        }
        
        // 웨이브 정보 모두 초기화
        WorldMapCategorySelector.SetCanPlayHighestCategory();

        // Set before DisposeDialog so the override closes the dialog instead of opening the exit
        // notice again.
        m_isShowCloseNoticeDialog = true;
        DisposeDialog();
    }


    // 종료 안내창 닫기 
    private void OnCloseExitNoticeDialog()
    {
        m_isShowCloseNoticeDialog = true;
        DisposeDialog();
    }

    // 버튼 클릭 시
    public void OnButtonClick(GameObject target)
    {
        // Clicks on any target other than the two buttons are ignored.
        if (target == m_confirmButton.gameObject)
        {
            OnConfirmButton();
        }
        else if (target == m_exitButton.gameObject)
        {
            OnExitButton();
        }
    }
}
