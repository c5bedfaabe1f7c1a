/*
 * Runs the accumulated-time reward popup. OpenAccrueTimeEventDialog puts today's game date into
 * the reset-time string and asks the server for the current accrued seconds and last received
 * reward step. On success, the scroll view is rebuilt from AccrueRewardTable, and each wrap item
 * registers its renderer in m_accrueTimeEventRenderer. Every frame, Update redraws the time label,
 * checks whether game time has passed the reset time, and re-evaluates renderers for steps that
 * have newly become reachable. A reward claim goes through SendAccrueRewardReceiveRequestPacket. A
 * successful claim updates client data, queues a mail-box notice and rebuilds the list.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

/// <summary>
/// 시간 누적 이벤트 팝업
/// </summary>
public class AccrueTimeEventDialog : DialogComponent
{
    #region DialogComponent override
    /// <summary>
    /// 이벤트 텍스쳐
    /// </summary>
    [SerializeField]
    private UITextureLoaderFromAssetBundle m_mainTexture;

    /// <summary>
    /// 이벤트들을 표시해주는 스크롤 뷰
    /// </summary>
    [SerializeField]
    private UIWrapContentEx m_scrollViewWrap;

    /// <summary>
    /// 보상 받기
    /// </summary>
    [SerializeField]
    private UIButton m_rewardButton;

    /// <summary>
    /// 도움말 버튼
    /// </summary>
    [SerializeField]
    private UIButton m_helpButton;

    /// <summary>
    /// X 닫기 버튼
    /// </summary>
    [SerializeField]
    private UIButton m_exitButton;

    /// <summary>
    /// 시간 누적 보상이 되는 시간 타이틀
    /// </summary>
    [SerializeField]
    private UILabel m_timeTitleLabel;

    /// <summary>
    /// 시간 누적 보상이 되는 시간
    /// </summary>
    [SerializeField]
    private UILabel m_timeCountLabel;

    /// <summary>
    /// 매일 시간 리셋 및 추가 보상 정보 라벨
    /// </summary>
    [SerializeField]
    private UILabel m_infoLabel;

    /// <summary>
    /// 보상 이벤트 정보 라벨
    /// </summary>
    [SerializeField]
    private UILabel m_eventInfoLabel;
    #endregion

    #region AccrueTime
    /// <summary>
    /// 배경 이미지 텍스쳐
    /// </summary>
    public string m_mainTextureName = "AccrueEvent_BG";

    /// <summary>
    /// 서버에서 정해준 리셋 시간
    /// </summary>
    public string m_refreshTimeString = "{0}-{1}-{2} 23:59";

    /// <summary>
    /// 보여지는 리스트
    /// </summary>
    private Queue<RewardInfo> m_rewardElements = new Queue<RewardInfo>();

    /// <summary>
    /// 이벤트 리렌더러 리스트
    /// </summary>
    private List<AccrueTimeEventRenderer> m_accrueTimeEventRenderer = new List<AccrueTimeEventRenderer>();

    /// <summary>
    /// 자정 시간 체크
    /// </summary>
    private bool m_isRefreshCheck = false;
    #endregion

    #region override
    /// <summary>
    /// 씬 시작 시 최초 한번 호출됩니다.
    /// </summary>
    protected override void Awake ()
    {
        InitializeDialog();
    }

    /// <summary>
    /// 업데이트 루프
    /// </summary>
    private void Update()
    {
        UpdateAccrueTime();
    }

    /// <summary>
    /// Dispose 시 호출됩니다.
    /// </summary>
    protected override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// Enable 시 이벤트 핸들러 추가
    /// </summary>
    protected override void OnEnable()
    {
        // Subscribing here and removing the handler in OnDisable keeps exactly one subscription
        // per enable cycle, so a renderer is not initialized twice.
        m_scrollViewWrap.onInitializeItem += OnAccrueTimeRewardRenderer;

        base.OnEnable();
    }

    /// <summary>
    /// Disable 시 이벤트 핸들러 제거
    /// </summary>
    protected override void OnDisable()
    {
        m_scrollViewWrap.onInitializeItem -= OnAccrueTimeRewardRenderer;

        base.OnDisable();
    }
    #endregion

    #region Util
    /// <summary>
    /// Wrap 컨텐츠 초기화
    /// </summary>
    /// <param name="wrapIndex">Wrap 순서</param>
    /// <param name="realIndex">실제 순서</param>
    /// <param name="data">데이터</param>
    public void OnAccrueTimeRewardRenderer(GameObject go, int wrapIndex, int realIndex, object data)
    {
        var script = go.GetComponent<AccrueTimeEventRenderer>();

        // The wrap content passes untyped data, and SetScroll only ever supplies AccrueRewardInfo
        // entries, so this cast matches what SetScroll provides.
        var accrueTimeEventData = (AccrueRewardInfo)data;

        // The renderer's own button is wired to the same claim request as the dialog's reward
        // button.
        script.SetData(accrueTimeEventData, SendAccrueRewardReceiveRequestPacket);

        // Recording the renderer lets RefreshRenderer index it by reward step minus one.
        m_accrueTimeEventRenderer.Add(script);
    }

    /// <summary>
    /// 초기화 
    /// </summary>
    private void InitializeDialog()
    {
        m_mainTexture.SetTextureName(m_mainTextureName);
    }

    public void OpenAccrueTimeEventDialog()
    {
        // Formats the reset time before the server round trip, so RefreshTimeCheck in Update can
        // parse it as soon as the dialog is running.
        SetAccrueTimeEventDialogOpenTime();
        
         SendAccrueRewardUpdateConfirmPacket();
         
    }

    public void SendAccrueRewardUpdateConfirmPacket()
    {
        var eventListRequestPacket = new AccrueRewardUpdateRequestPacket();

        var packetBoomerang = new PacketBoomerangForGameServer<AccrueRewardUpdateRequestPacket, AccrueRewardUpdateConfirmPacket>(eventListRequestPacket, UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed), UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse), UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));

        // The reply arrives asynchronously on this component's coroutine and is handed to
        // ReceiveAccrueRewardUpdateConfirmPacket.
        StartCoroutine(packetBoomerang.Go(this, ReceiveAccrueRewardUpdateConfirmPacket));
    }

    public void ReceiveAccrueRewardUpdateConfirmPacket(AccrueRewardUpdateConfirmPacket packet)
    {
        if (packet.IsSuccess == true)
        {
            // Stores the server's accrued seconds and highest received step; GetAccrueTimeString,
            // RefreshRenderer and the renderers' SetDisplayState all read these shared values.
            Util.SetAccrueTime(packet._AccrueSec);
            Engine.Instance.AccrueTimeRewardStep = packet._MaxReceivedReward;
            SetAccrueTimeEventDialogOpenTime();

            // Scroll
            SetAccrueTimeEventDialog();
        }
        else
        {

        }
    }

    /// <summary>
    /// 열 수 있는 시간 만들기
    /// </summary>
    private void SetAccrueTimeEventDialogOpenTime()
    {
        var nowTime = Util.GetGameTimeSince();
        // Once formatted, the string holds no placeholders, so later calls return it unchanged and
        // the reset time keeps the date of the first call.
        m_refreshTimeString = string.Format(m_refreshTimeString, nowTime.Year, nowTime.Month, nowTime.Day);
    }

    private void SetAccrueTimeEventDialog()
    {
        SetScroll();
    }

    /// <summary>
    /// 스크롤뷰 만들기
    /// </summary>
    private void SetScroll()
    {
        var eventList = new List<AccrueRewardInfo>();
        // Emptied before new data is handed to the wrap content, so the list only holds renderers
        // initialized after this point.
        m_accrueTimeEventRenderer.Clear();

        // Table keys run from 1 to the table count, and keys with no entry are skipped, so the
        // list can be shorter than the count.
        for (int index = 0; index < AccrueRewardTable.GetTableCount(); index++)
        {
            var key = index + 1;
            var eventData = AccrueRewardTable.Get(key);
            
            if (eventData != null)
            {
                eventList.Add(eventData);
            }
        }

        m_scrollViewWrap.SetDatas(eventList.ToArray());
    }
    #endregion

    #region Update Util
    /// <summary>
    /// 누적 시간을 업데이트 한다.
    /// </summary>
    private void UpdateAccrueTime()
    {
        // Runs every frame in this order: label text, reset check, then renderer states.
        m_timeCountLabel.text = GetAccrueTimeString();
        RefreshTimeCheck();
        RefreshRenderer();
    }

    private void SetInfoLabel()
    {
    }

    /// <summary>
    /// 시간 누적 보상이 되는 시간
    /// </summary>
    private string GetAccrueTimeString()
    {
        // Caps the display at the time of the last table entry, converted from minutes to seconds.
        var maxTime = AccrueRewardTable.Get(AccrueRewardTable.GetTableCount()).m_time * GlobalDefine.TIME_SECONDS_MINUTE;
        var currentTime = Math.Min(Util.GetAccrueTimeSecond(), maxTime);
        // Splits the seconds into whole minutes and a remainder; for example, if the minute
        // constant is 60, then 125 seconds gives 2 and 5 and uses the two-value string, while 120
        // seconds gives 2 and 0 and uses the minutes-only string.
        var min = currentTime / GlobalDefine.TIME_SECONDS_MINUTE;
        var sec = currentTime % GlobalDefine.TIME_SECONDS_MINUTE;

        if (sec != 0)
        {
            return UIStringDatas.GetString(UIStringDatas.StringData.AccrueRewardTime2, min, sec);
        }
        else
        {
            return UIStringDatas.GetString(UIStringDatas.StringData.AccrueRewardTime1, min);
        }
    }

    /// <summary>
    /// 시간 자정 체크
    /// </summary>
    public void RefreshTimeCheck()
    {
        // Parsed every frame, and DateTime.Parse throws FormatException on the unformatted
        // placeholder text, so SetAccrueTimeEventDialogOpenTime must have run first.
        var time = DateTime.Parse(m_refreshTimeString);
        var nowTime = Util.GetGameTimeSince();

        if (nowTime > time && m_isRefreshCheck == false)
        {
            // Set before the notice is created, so later frames past the reset time do not open
            // further notices.
            m_isRefreshCheck = true; //팝업 다중 생성 예외 처리

            // Confirming this notice calls OnRefreshTimeConfirm, which re-requests the server
            // state.
            Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.AccrueRewardTimeReset), OnRefreshTimeConfirm);
        }
    }

    /// <summary>
    /// 이벤트 리스타트시 자동 보상 받기
    /// </summary>
    public void RefreshRenderer()
    {
        // stateTag is the step reached by the current accrued minutes; lastReceivedState is the
        // stored received step, clamped to at least 0.
        int stateTag = AccrueRewardTable.GetRewardStep(Util.GetAccrueTimeMinute());
        int lastReceivedState = Math.Max(Engine.Instance.AccrueTimeRewardStep,0);

        if (lastReceivedState != stateTag)
        {
            // Walks only the steps reached but not yet received; for example, received step 1 and
            // reached step 3 visit steps 2 and 3, which are renderers 1 and 2.
            for (int index = lastReceivedState + 1; index <= stateTag; index++)
            {
                var renderIndex = Math.Max(index - 1, 0);
                // Skips the update when no renderers are registered yet, and also skips renderers
                // already selectable or cleared.
                if (m_accrueTimeEventRenderer.Count > 0 && m_accrueTimeEventRenderer[renderIndex].IsSelectState() == false)
                {
                    m_accrueTimeEventRenderer[renderIndex].SetDisplayState(AccrueRewardTable.Get(index)); 
                }
            }
        }
    }

    /// <summary>
    /// 선언된 자정 24시가 지나면 재설정 물음 팝업
    /// </summary>
    public void OnRefreshTimeConfirm()
    {
        SendAccrueRewardUpdateConfirmPacket();
    }
    #endregion

    #region Dialog Event
    /// <summary>
    /// 버튼 이벤트 처리
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_rewardButton.gameObject)
        {
            SendAccrueRewardReceiveRequestPacket();
        }
        else if (target == m_helpButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_RewardEvent, SubHelpType.Help_RewardEvent_1);
        }
        else
        {
            // Any target other than the reward and help buttons, including the exit button, closes
            // the dialog.
            Dispose();
        }
    }
    #endregion

    #region Packet
    public void SendAccrueRewardReceiveRequestPacket()
    {
        // The screen stays blocked until a success or failure handler calls DisableDimmer.
        Engine.Instance.UIContainer.BlockScreen(false, 2);

        var eventListRequestPacket = new AccrueRewardReceiveRequestPacket();

        var packetBoomerang = new PacketBoomerangForGameServer<AccrueRewardReceiveRequestPacket, AccrueRewardReceiveConfirmPacket>(eventListRequestPacket, UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed), UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse), UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));

        // Failures go to FailAccrueRewardReceiveConfirmPacket, so the dimmer is released on either
        // outcome.
        StartCoroutine(packetBoomerang.Go(this, ReceiveAccrueRewardReceiveConfirmPacket, false, FailAccrueRewardReceiveConfirmPacket));
    }

    public void ReceiveAccrueRewardReceiveConfirmPacket(AccrueRewardReceiveConfirmPacket packet)
    {
        Engine.Instance.UIContainer.DisableDimmer();

        if (packet.IsSuccess == true)
        {
            Util.SetAccrueTime(packet._AccrueSec);
            Engine.Instance.AccrueTimeRewardStep = packet._MaxReceivedReward;

            ClientDataUpdater.ClientDataUpdate(packet._ClientUpdater);

            // Drops any notices left from an earlier claim before the new ones are queued.
            m_rewardElements.Clear();

            // 메일
            if (packet._ClientUpdater._Mails.Length > 0)
            {
                // All mails from this claim become one mail-box notice carrying the mail count.
                var data = new RewardInfo(RewardType.RewardMailBox, packet._ClientUpdater._Mails.Length);
                m_rewardElements.Enqueue(data);
            }

            ShowReward();

            // Refreshes the reset string and rebuilds the list, so renderers reflect the new
            // received step.
            SetAccrueTimeEventDialogOpenTime();

            // Scroll
            SetAccrueTimeEventDialog();
        }
        else
        {

        }
    }

    public void FailAccrueRewardReceiveConfirmPacket(PacketBoomerangResult result)
    {
        Engine.Instance.UIContainer.DisableDimmer();

        Debug.Log("FailAccrueRewardReceiveConfirmPacket");
    }
    #endregion

    #region Show Reward
    /// <summary>
    /// 보상 팝업을 보여준다.
    /// </summary>
    private void ShowReward()
    {
        // An empty queue ends the chain of notices.
        if (m_rewardElements.Count == 0)
        {
            return;
        }

        RewardInfo rewardData = m_rewardElements.Dequeue();

        UIContainer uiContainer = Engine.Instance.UIContainer;

        NoticeWindow notice = uiContainer.CreateRewardNotice(rewardData);
        // Each notice triggers the next one when it is destroyed, so queued rewards appear one at
        // a time.
        notice.DestroyComplete += new Action(ShowReward);
    }
    #endregion
}
