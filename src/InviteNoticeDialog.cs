/*
 * Shows an incoming invite with a countdown and turns the player's answer into calls to the
 * callbacks it was given. One SetData overload takes a map and a confirm callback that receives a
 * CombatTicketType. The other takes a plain party-invite confirm and clears the map, and
 * OnButtonClick uses that null map to tell the two apart. For map invites, a confirm first checks
 * that the dungeon can open and that a ticket is available, from cached counts or, for EliteRaid
 * and Exploration, from a fresh server reply. It calls the confirm callback only if a ticket is
 * available; otherwise it shows a notice and calls the reject callback. Update counts the timer
 * down and treats expiry as a rejection.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class InviteNoticeDialog : DialogComponent
{
    public UILabel m_nameLabel = null;
    public UILabel m_remaionTimeLabel = null;
    public UIButton m_confirmButton = null;
    public UIButton m_cancelButton = null;
    public TweenPosition m_openTweenPosition = null;
    public TweenPosition m_closeTweenPosition = null;

    private System.Action<CombatTicketType> ConfirmRequest = null;
    private System.Action ConfirmParty = null;
    private System.Action RejectInvite = null;
    private MapTable.MapInfo m_mapInfo = null;
    /// <summary>
    /// Passed to the confirm callback; it is set to NotEnoughTicket whenever the counted tickets
    /// are zero or less.
    /// </summary>
    private CombatTicketType m_combatTicketType = CombatTicketType.CheckUserTicket;
    
    /// <summary>
    /// Seconds left before the automatic reject. Zero means the timer is idle, so Update does
    /// nothing until a SetData call sets it.
    /// </summary>
    private float m_countDown = 0f;
    /// <summary>
    /// The whole-second value last written to the remaining-time label, used so the label is
    /// updated only when the shown number changes.
    /// </summary>
    private int m_countSec = 0;

    public void SetData(string playerName  , MapID mapId, System.Action<CombatTicketType> confirm, System.Action reject, float rejectTime = 10)
    {
        m_openTweenPosition.PlayForward();
        m_mapInfo = MapTable.Get(mapId);

        string mapName = MapTable.Get(mapId).MapDesc;
        // Defence and GuildBattle invites request ranking data as soon as the dialog opens, and
        // CheckTicketInfo later reads the guild ticket count from what that request stores.
        if(m_mapInfo.CombatType == CombatType.Defence)
        {
            DefenceRankingPacket();
        }
        else if(m_mapInfo.CombatType == CombatType.GuildBattle)
        {
            mapName = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleLabel);
            GuildRankingInfoPacket();
        }

        m_nameLabel.text = playerName + string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.InviteNotice), mapName);

        ConfirmRequest = confirm;
        RejectInvite = reject;

        m_countDown = rejectTime;
    }

    /// <summary>
    /// Party invite: unlike the map overload, this plays no open tween and sends no request, and
    /// setting m_mapInfo to null routes a confirm to ConfirmParty.
    /// </summary>
    public void SetData(string playerName, string rootName, System.Action confirm, System.Action reject, float rejectTime = 10)
    {
        m_nameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PartyInviteNotice, playerName, rootName);

        ConfirmParty = confirm;
        RejectInvite = reject;
        m_countDown = rejectTime;
        m_mapInfo = null;
    }

    void Update()
    {
        if (m_countDown == 0f)
        {
            return;
        }

        // Example: with 9.3 seconds left the ceiling is 10, so the label reads 10 until the
        // countdown drops to 9.0 or below.
        if (Math.Ceiling(m_countDown) != m_countSec)
        {
            m_countSec = (int)Math.Ceiling(m_countDown);
            m_remaionTimeLabel.text = m_countSec.ToString();
        }

        // The step is subtracted after the label update, so the last frame can overshoot below
        // zero, which the check below clamps back to 0.
        m_countDown -= Engine.Instance.UnscaledDeltaTime;
        if(m_countDown <= 0)
        {
            m_countDown = 0f;
            if (RejectInvite != null)
            {
                RejectInvite();
            }
            // On expiry the reject callback is called here, and then the dialog's own object is
            // passed in. Unless that object is one of the buttons, this skips both button branches
            // and only closes the dialog.
            OnButtonClick(gameObject);
        }
    }

    private void DefenceRankingPacket()
    {
        var request = new RankingDefenceModeInfoRequestPacket();
        var boomerang = new PacketBoomerangForGameServer<RankingDefenceModeInfoRequestPacket, RankingDefenceModeInfoConfirmPacket>(request);
        StartCoroutine(boomerang.Go(this, Recievepacket, true));
    }

    private void Recievepacket(RankingDefenceModeInfoConfirmPacket packet)
    {
        if (Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo == null)
        {
            Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo = new RankingDefenceModeInfoConfirmPacket();
            Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo.RankerInfos = new RankerDefenceModeInfo[0];
        }
        Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo = packet;
    }

    private void GuildRankingInfoPacket()
    {
        var request = new ServerLibrary.Packets.GuildBattle.GuildRankingInfoRequestPacket();
        var boomerang = new PacketBoomerangForGameServer<ServerLibrary.Packets.GuildBattle.GuildRankingInfoRequestPacket, ServerLibrary.Packets.GuildBattle.GuildRankingInfoConfirmPacket>(request);
        StartCoroutine(boomerang.Go(this, GuildRankingInfoRecievepacket, true));
    }

    private void GuildRankingInfoRecievepacket(ServerLibrary.Packets.GuildBattle.GuildRankingInfoConfirmPacket packet)
    {
        // On failure the existing cache is kept, and an empty packet is created only when none
        // exists, so CheckTicketInfo's GuildBattle case has an object to read.
        if(packet.IsSuccess == true)
        {
            Engine.Instance.ChallengeModeDataManager.SetGuildRankingInfoConfirmPacket(packet);
        }
        else if (Engine.Instance.ChallengeModeDataManager.GuildRankingInfoData == null)
        {
            Engine.Instance.ChallengeModeDataManager.GuildRankingInfoData = new ServerLibrary.Packets.GuildBattle.GuildRankingInfoConfirmPacket();
        }
    }

    public void OnButtonClick(UnityEngine.GameObject target)
    {
        if(target == m_confirmButton.gameObject)
        {
            // A null map means the party-invite overload was used, so confirming only calls
            // ConfirmParty, with no ticket check.
            if (m_mapInfo == null)
            {
                if (ConfirmParty != null)
                {
                    ConfirmParty();
                }

            }
            else
            {
                if (MapTable.IsCanOpenDungeon(m_mapInfo) == true)
                {
                    CombatType combatType = m_mapInfo.CombatType;
                    switch (combatType)
                    {
                        // These two types fetch their ticket counts from the server before
                        // checking; the other types use counts already held locally.
                        case CombatType.EliteRaid:
                        case CombatType.Exploration:
                            GetTicketCountFromServer(combatType);
                            break;

                        default:
                            CheckTicketInfo(combatType);
                            break;
                    }
                }
                else
                {
                    if (RejectInvite != null)
                    {
                        RejectInvite();
                    }
                }
            }
            
        }
        else if(target == m_cancelButton.gameObject)
        {
            if(RejectInvite != null)
            {
                RejectInvite();
            }
        }

        // This runs for every target, so the dialog starts closing even while a ticket request for
        // EliteRaid or Exploration is still pending.
        m_closeTweenPosition.PlayForward();
        fadeOutEffect();
    }

    private void GetTicketCountFromServer(CombatType combatType)
    {
        if (combatType == CombatType.EliteRaid)
        {
            var request = new ServerLibrary.Packets.CoopEliteBattleInfoRequestPacket();
            var boomerang = new PacketBoomerangForGameServer<ServerLibrary.Packets.CoopEliteBattleInfoRequestPacket, ServerLibrary.Packets.CoopEliteBattleInfoConfirmPacket>(request);
            // The request runs on StaticMonoBehaviour.Instance rather than on this dialog, which
            // begins closing as soon as OnButtonClick returns. The reply stores the elite raid
            // info and then runs CheckTicketInfo, which reads that stored count.
            StaticMonoBehaviour.Instance.StartCoroutine(boomerang.Go(StaticMonoBehaviour.Instance, (ServerLibrary.Packets.CoopEliteBattleInfoConfirmPacket packet) =>
            {
                Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.SetEliteRaidInfoConfirmPacket(packet);
                CheckTicketInfo(combatType);
                return;
            }));
        }
        else if (combatType == CombatType.Exploration)
        {
            ExplorationInfoRequestPacket requestPacket = new ExplorationInfoRequestPacket();
            var boomerang = new PacketBoomerangForGameServer<ExplorationInfoRequestPacket, ExplorationInfoConfirmPacket>(requestPacket);
            StaticMonoBehaviour.Instance.StartCoroutine(boomerang.Go(StaticMonoBehaviour.Instance, (ExplorationInfoConfirmPacket packet) =>
            {
                if(packet.IsSuccess == true)
                {
                    CheckTicketExploration(packet.ExplorationDayTicket);
                }
                else
                {
                    // A failed reply is passed on as -1 tickets, which CheckTicketExploration
                    // treats as not enough.
                    CheckTicketExploration(-1);
                }
                return;
            }));
        }
    }

    private void CheckTicketExploration(int currentTicket)
    {
        // Without a confirm callback, as when only the party-invite overload was used, no check is
        // made and no notice is shown.
        if (ConfirmRequest == null)
        {
            return;
        }

        int count = -1;
        count = currentTicket;

        // Exploration needs both a daily ticket and enough PVE tickets for the map. Example: with
        // 2 daily tickets, 1 PVE ticket and a SpendTicket of 3, useTicket is false, so the notice
        // is shown and the invite is rejected.
        bool useTicket = Assets.Script.Engine.Engine.Instance.TicketManager.GetUserTicketCount(UserTicketType.PVE) >= m_mapInfo.SpendTicket;

        m_combatTicketType = (count > 0) ? CombatTicketType.CheckUserTicket : CombatTicketType.NotEnoughTicket;

        if (m_combatTicketType == CombatTicketType.CheckUserTicket && useTicket == true)
        {
            if (ConfirmRequest != null)
            {
                ConfirmRequest(m_combatTicketType);
            }
        }
        else
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(
                0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughChallangeModeTicket),
                null,
                null,
                0);

            if (RejectInvite != null)
            {
                RejectInvite();
            }
        }
    }

    private void CheckTicketInfo(CombatType combatType)
    {
        if (ConfirmRequest == null)
        {
            return;
        }

        // Combat types without a case keep -1 and so fall into the not-enough branch. Example: 0
        // Coop tickets gives NotEnoughTicket, a notice dialog and a rejection.
        int count = -1;
        switch (combatType)
        {
            case CombatType.Coop:
                count = Assets.Script.Engine.Engine.Instance.TicketManager.GetTicketCount(TicketType.COOP);
                break;

            case CombatType.EliteRaid:
                count = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.EliteRaidInfoData.TicketCount;
                break;

            case CombatType.Defence:
                count = Assets.Script.Engine.Engine.Instance.TicketManager.GetTicketCount(TicketType.DEFENCE);
                break;

            case CombatType.GuildBattle:
                count = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.GuildRankingInfoData.TicketCount;
                break;
        }

        m_combatTicketType = (count > 0) ? CombatTicketType.CheckUserTicket : CombatTicketType.NotEnoughTicket;

        if (m_combatTicketType == CombatTicketType.CheckUserTicket)
        {
            if (ConfirmRequest != null)
            {
                ConfirmRequest(m_combatTicketType);
            }
        }
        else
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(
                0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughChallangeModeTicket),
                null,
                null,
                0);

            if (RejectInvite != null)
            {
                RejectInvite();
            }
        }
    }
}
