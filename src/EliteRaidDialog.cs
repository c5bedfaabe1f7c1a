/*
 * Fills the elite raid entry dialog from the raid info already stored in ChallengeModeDataManager
 * when the dialog starts. On start it hands the stored map to OnStartActionEvent through a screen
 * block.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;

/// <summary>
/// 합동 레이드(엘리트 레이드) 입장 창. 서버에서 받아 둔 레이드 정보(ChallengeModeDataManager)로
/// 순위, 점수, 승리 수, 남은 입장 수를 보이고, 입장하면 서버가 준 레이드 맵으로 들어간다.
/// </summary>
public class EliteRaidDialog : DialogComponent
{
    public UILabel titleLabel;
    public UILabel mapNameLabel;
    public UILabel rankingLabel;
    public UILabel scoreLabel;
    public UILabel winCountLabel;
    public UILabel ticketCountLabel;
    public GameObject rewardBadge;

    public UIButton startButton;
    public UIButton shopButton;
    public UIButton closeButton;

    /// <summary>
    /// Set by whoever opens the dialog; without it the start button does nothing.
    /// </summary>
    public CreateRoomDialog.StartAction OnStartActionEvent;
    public Action<int> OnCreateShop;

    private MapID m_mapID = MapID.Invalid;

    protected override void Awake()
    {
        base.Awake();

        if (startButton != null) EventDelegate.Set(startButton.onClick, OnClickStartButton);
        if (shopButton != null) EventDelegate.Set(shopButton.onClick, OnClickShopButton);
        if (closeButton != null) EventDelegate.Set(closeButton.onClick, OnClickCloseButton);
    }

    protected override void Start()
    {
        base.Start();
        // The data is read once, in Start, so later changes in the manager are not shown by this
        // dialog.
        SetData(Engine.Instance.ChallengeModeDataManager.EliteRaidInfoData);
    }

    private void SetData(CoopEliteBattleInfoConfirmPacket info)
    {
        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EliteRaid);

        if (info == null)
        {
            // With no info only the start button is changed; the labels keep whatever they already
            // held.
            startButton.isEnabled = false;
            return;
        }

        // 서버가 보낸 첫 맵이 지금 열린 레이드다.
        if (info.MapIDs != null && info.MapIDs.Length > 0)
        {
            // If no map is sent, m_mapID keeps its earlier value, which is Invalid on a fresh
            // dialog.
            m_mapID = info.MapIDs[0];
        }

        MapTable.MapInfo mapInfo = MapTable.Get(m_mapID);
        mapNameLabel.text = (mapInfo != null) ? mapInfo.DisplayName : string.Empty;

        rankingLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NowRanking) + " : " +
            (info.Ranking > 0 ? info.Ranking + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking) : UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTowerNoRecord));
        scoreLabel.text = info.RankScore.ToString();
        winCountLabel.text = info.WinCount.ToString();
        ticketCountLabel.text = "x" + info.TicketCount;

        if (rewardBadge != null)
        {
            rewardBadge.SetActive(info.IsReward);
        }

        // Start needs both a known map and at least one ticket: 0 tickets keeps the button off
        // even with a valid map.
        startButton.isEnabled = (mapInfo != null && info.TicketCount > 0);
    }

    private void OnClickStartButton()
    {
        if (OnStartActionEvent == null)
        {
            return;
        }

        // The start callback is handed to BlockScreen rather than called here.
        Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, () =>
        {
            OnStartActionEvent(false, false, false, false, m_mapID, CombatTicketType.NormalTicket);
        }, null);
    }

    private void OnClickShopButton()
    {
        if (OnCreateShop != null)
        {
            OnCreateShop(0);
        }
    }

    private void OnClickCloseButton()
    {
        fadeOutEffect(0f);
    }
}
