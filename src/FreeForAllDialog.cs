/*
 * Setdata stores the start and shop callbacks and fills the labels from the free-for-all info held
 * by ChallengeModeDataManager; the ticket count then decides which of the two start buttons is
 * shown. Each start button records in the static flag whether gems were used, then runs the stored
 * start callback through a screen block.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;

/// <summary>
/// 난투(자유 대전) 입장 창. 서버에서 받아 둔 정보(ChallengeModeDataManager)로 순위, 주간 점수,
/// 최대 연속 처치, 남은 입장권을 보인다. 입장권이 있으면 입장권으로, 없으면 보석으로 들어간다.
/// </summary>
public class FreeForAllDialog : DialogComponent
{
    /// <summary>
    /// 마지막 입장에 보석을 썼는지. 대기 화면이 시작 요청에 실어 보낸다.
    /// </summary>
    public static bool didUseGemForLastFreeForAllStart = false;

    public UILabel titleLabel;
    public UILabel rankingLabel;
    public UILabel scoreLabel;
    public UILabel maxSerialKillLabel;
    public UILabel ticketCountLabel;
    public GameObject rewardBadge;

    public UIButton startButton;
    public UIButton gemStartButton;
    public UIButton shopButton;
    public UIButton closeButton;

    /// <summary>
    /// 미션 보상을 받았을 때 (미션 종류, 보상 번호).
    /// </summary>
    public Action<MissionType, int> OnRecieveMissionReward;

    /// <summary>
    /// These stay null until Setdata runs, so the buttons do nothing before then.
    /// </summary>
    private Action<CombatTicketType> m_onStart;
    private Action<int> m_onShopCreate;
    private int m_ticketCount;

    protected override void Awake()
    {
        base.Awake();

        if (startButton != null) EventDelegate.Set(startButton.onClick, OnClickStartButton);
        if (gemStartButton != null) EventDelegate.Set(gemStartButton.onClick, OnClickGemStartButton);
        if (shopButton != null) EventDelegate.Set(shopButton.onClick, OnClickShopButton);
        if (closeButton != null) EventDelegate.Set(closeButton.onClick, OnClickCloseButton);
    }

    public void Setdata(Action<CombatTicketType> onStart, Action<int> onShopCreate)
    {
        m_onStart = onStart;
        m_onShopCreate = onShopCreate;

        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAll);

        FreeForAllInfoConfirmPacket info = Engine.Instance.ChallengeModeDataManager.FreeForAllInfoConfirmPacketInfo;
        if (info == null)
        {
            // With no info, both start buttons are disabled and the labels are left as they were.
            startButton.isEnabled = false;
            gemStartButton.isEnabled = false;
            return;
        }

        if (info.Ranking > 0 && info.TotalUserCount > 0)
        {
            // The percent is the rank times 100 divided by the player total and rounded down: rank
            // 3 of 40 gives 300 / 40 = 7.
            string percent = Mathf.Floor((info.Ranking * 100) / info.TotalUserCount).ToString();
            rankingLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllTotalRanking), info.Ranking, percent);
        }
        else
        {
            rankingLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTowerNoRecord);
        }

        scoreLabel.text = info.RankScore.ToString();
        maxSerialKillLabel.text = info.MaxSerialKill.ToString();

        m_ticketCount = info.TicketCount;
        ticketCountLabel.text = "x" + m_ticketCount;

        if (rewardBadge != null)
        {
            rewardBadge.SetActive(info.IsReward);
        }

        // 입장권이 남아 있는 동안에는 보석 입장을 감춘다.
        startButton.gameObject.SetActive(m_ticketCount > 0);
        // Exactly one start button is visible: 1 or more tickets shows the ticket button, and 0 or
        // fewer shows the gem button.
        gemStartButton.gameObject.SetActive(m_ticketCount <= 0);
    }

    private void OnClickStartButton()
    {
        // The flag is written before the start callback runs, so it is already set by the time the
        // waiting screen reads it.
        didUseGemForLastFreeForAllStart = false;
        StartGame(CombatTicketType.NormalTicket);
    }

    private void OnClickGemStartButton()
    {
        didUseGemForLastFreeForAllStart = true;
        StartGame(CombatTicketType.Gem);
    }

    private void StartGame(CombatTicketType ticketType)
    {
        if (m_onStart == null)
        {
            return;
        }

        Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, () => m_onStart(ticketType), null);
    }

    private void OnClickShopButton()
    {
        if (m_onShopCreate != null)
        {
            m_onShopCreate(0);
        }
    }

    private void OnClickCloseButton()
    {
        fadeOutEffect(0f);
    }
}
