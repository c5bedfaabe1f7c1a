/*
 * Claims a mission reward from the game server, applies the returned currencies, experience,
 * tickets, missions and mail to the engine state, then shows one reward notice per gained item in
 * sequence. OnRequestToServer sends the claim and, in parallel, a separate mission status update
 * request. It routes the reply to the regular handler or the guild handler. Both handlers fill a
 * shared queue of RewardInfo; the regular one shows the notices at once, the guild one only after
 * a guild info request succeeds. ShowReward chains notices through their DestroyComplete events
 * and finally runs the end callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using UnityEngine;
using Assets.Script.Common;

public class MissionRewardAction : IContentsLogic
{
    /// <summary>
    /// Coroutine host taken in Initialize; OnRequestToServer needs it set, so Initialize must run
    /// first.
    /// </summary>
    private MonoBehaviour m_mono;
    /// <summary>
    /// Pending reward notices shared by both confirm handlers and drained by ShowReward; it
    /// persists across requests until emptied or cleared in Release.
    /// </summary>
    private Queue<RewardInfo> m_rewardElements = new Queue<RewardInfo>();
    /// <summary>
    /// Callback run once the last notice is gone, or at once if nothing was queued.
    /// </summary>
    private Action m_endEvent = null;

    /// <summary>
    /// Read by the reply lambdas at the moment they run, so a later OnRequestToServer call that
    /// replaces it also changes which callback an earlier pending reply uses.
    /// </summary>
    public Action OnFinishedMissionReward
    {
        get;
        set;
    }

    public MissionRewardAction()
        : base()
    {
    }

    public override void Initialize()
    {
        m_mono = StaticMonoBehaviour.Instance;
        OnFinishedMissionReward = null;
    }

    public override void Release()
    {
        m_rewardElements.Clear();
    }

    /// <summary>
    /// index is the mission table ID; isGuildMission is consulted only when missionType is neither
    /// quest book nor exploration.
    /// </summary>
    public void OnRequestToServer(MissionType missionType, Int32 index, Action onFinishedReward = null, bool isGuildMission = false)
    {
        OnFinishedMissionReward = onFinishedReward;

        Engine.Engine.Instance.UIContainer.BlockScreen(false);

        MissionRewardRequestPacket packet = new MissionRewardRequestPacket();
        packet.MissionInfoKey.ID = new MissionTableID(index);
        packet.MissionInfoKey.MissionType = missionType;
        var boomerang = new PacketBoomerangForGameServer<MissionRewardRequestPacket, MissionRewardConfirmPacket>(packet);

        if(missionType == MissionType.MISSION_TYPE_QUEST_BOOK || missionType == MissionType.MISSION_Type_EXPLORATION)
        {
            // Quest book claims pass their ID so the entry can be removed from the completed quest
            // list; exploration passes -1, which skips that removal.
            int missionID = (missionType == MissionType.MISSION_TYPE_QUEST_BOOK) ? index : -1;

            m_mono.StartCoroutine(
                boomerang.Go(m_mono, p => OnConfirmPacket(p, OnFinishedMissionReward, missionID), true, OnFailPacketReceive)
                );
        }
        else if(isGuildMission)
        {
            m_mono.StartCoroutine(
                boomerang.Go(m_mono, p => OnGuildMissionConfirmPacket(p, OnFinishedMissionReward), true, OnGuildMissionFailPacketReceive)
                );
        }
        else
        {
            m_mono.StartCoroutine(
                boomerang.Go(m_mono, p => OnConfirmPacket(p, OnFinishedMissionReward), true, OnFailPacketReceive)
                );
        }

        // Started right away and not chained to the reward reply, so the two requests are in
        // flight together and their order of arrival is not fixed.
        StaticMonoBehaviour.Instance.StartCoroutine(RequestMissionUpdate());
    }

    /// <summary>
    /// Called on the reply; missionID of -1 means no quest-book cleanup.
    /// </summary>
    public void OnConfirmPacket(MissionRewardConfirmPacket packet, Action onEnd = null, int missionID = -1)
    {
        if (packet.Result == PacketResult.Success)
        {

            if (packet.DeletedMissions.Length > 0)
            {
                MissionTable.DeleteSyncData(packet.DeletedMissions);
            }
            if (packet.UpdatedMissions.Length > 0)
            {
                MissionTable.AppendOrRefreshSyncData(packet.UpdatedMissions);
            }

            // Computed before SetCreatureLevelExp below updates the player, so it is the gain from
            // this reward: with 1200 stored and 1500 received, 300 is queued as RewardExp.
            var expDelta = packet.Exp.RawValue - Engine.Engine.Instance.PlayerInfo.Exp.RawValue;

            if (packet.RewardGold.RawValue > 0)
            {
                // Queue order sets the display order of notices: gold, gem, honor, royal rank exp,
                // exp, guild gold, guild point, mail count, Akkad; zero amounts are skipped.
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Gold, (int)packet.RewardGold.RawValue));
            }

            if (packet.RewardGem.RawValue > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Gem, (int)packet.RewardGem.RawValue));
            }

            if (packet.RewardHonorPoint > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Honor, packet.RewardHonorPoint));
            }

            //Add RoyalRank
            if (packet.RewardRoyalRankExp > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.RewardRoyalRankExp, (int)packet.RewardRoyalRankExp));
            }

            if (expDelta > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.RewardExp, (int)expDelta));
            }

            if (packet.RewardGuildGold > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.GuildGold, packet.RewardGuildGold));
            }

            if (packet.RewardGuildPoint > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.GuildPoint, packet.RewardGuildPoint));
            }

            if (packet.MailBoxInfos.Length > 0)
            {
                // The mail entry carries the number of mails received, not an amount, e.g. three
                // mails show as 3.
                m_rewardElements.Enqueue(new RewardInfo(RewardType.RewardMailBox, packet.MailBoxInfos.Length));
            }

            if (packet.RewardAkkad._UpdateMoney > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Akkad, packet.RewardAkkad._UpdateMoney));
            }

            // Mail is refreshed here, so it is stored before the notices start.
            if(packet.MailBoxInfos.Length > 0)
            {
                Engine.Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);
            }

            GuildMemberInfo guildMemberInfo;
            Engine.Engine.Instance.GuildManager.FindMyGuildMemberInfo(out guildMemberInfo);

            GuildInfo myGuildInfo;
            Engine.Engine.Instance.GuildManager.GetMyGuildInfo(out myGuildInfo);

            // Totals from the packet replace the local inventory values rather than adding the
            // reward amounts.
            Engine.Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
            Engine.Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
            Engine.Engine.Instance.InventoryManager.CurrentHonor = packet.HonorPoint;
            Engine.Engine.Instance.RoyalRankExp = packet.RoyalRankExp;

            // Stored before ShowReward, which reads it when the queue runs out.
            m_endEvent = onEnd;
            // Only the first notice is created now; the rest appear one by one as each is
            // destroyed, while the state updates below run immediately.
            ShowReward();

            UserTicketInfo ticketInfo = new UserTicketInfo();
            ticketInfo.UserTicketType = UserTicketType.PVE;
            ticketInfo.TicketCount = packet.NormalTicketCount;
            ticketInfo.RemainSec = packet.NormalTicketRemainSec;
            // The PVE ticket count and remaining seconds are overwritten from the packet.
            Engine.Engine.Instance.TicketManager.Set(ticketInfo.UserTicketType, ticketInfo);

            Engine.Engine.Instance.InventoryManager.CurrentAkkad = (int)packet.RewardAkkad._TotalMoney;

            // Level and experience are applied only when the packet carries a valid Exp.
            if (packet.Exp != Exp.Invalid)
            {
                Engine.Engine.Instance.SetCreatureLevelExp(packet.Level, packet.Exp);
                Engine.Engine.Instance.Player.Stat.DecideLevelAndExp(packet.Level, packet.Exp);
            }

            if(missionID != -1)
            {
                // The first completed quest book entry with this ID is removed; if none matches,
                // the list is left as is.
                MissionQuestBookInfo questbook = Engine.Engine.Instance.QuestCompleteList.Find(a => a.ID == missionID);
                if(questbook != null)
                {
                    Engine.Engine.Instance.QuestCompleteList.Remove(questbook);
                }
            }

			if(packet.NewlyEarnedSealedBooks.Length > 0 )
			{
				// Each newly earned sealed book is opened on the player in packet order.
				for(int i = 0; i < packet.NewlyEarnedSealedBooks.Length; ++i )
				{
					Engine.Engine.Instance.Player.SealedBookNewerOpen( packet.NewlyEarnedSealedBooks[i] );
				}
			}
        }
        else
        {
        }

        // The dimmer is hidden on both success and failure results.
        DisableDimmer();
    }

    /// <summary>
    /// Same state updates as OnConfirmPacket, but without Akkad handling or quest-book cleanup, and
    /// the notices wait for a fresh guild info reply.
    /// </summary>
    public void OnGuildMissionConfirmPacket(MissionRewardConfirmPacket packet, Action onEnd = null)
    {
        if (packet.Result == PacketResult.Success)
        {

            if (packet.DeletedMissions.Length > 0)
            {
                MissionTable.DeleteSyncData(packet.DeletedMissions);
            }
            if (packet.UpdatedMissions.Length > 0)
            {
                MissionTable.AppendOrRefreshSyncData(packet.UpdatedMissions);
            }

            var expDelta = packet.Exp.RawValue - Engine.Engine.Instance.PlayerInfo.Exp.RawValue;

            if (packet.RewardGold.RawValue > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Gold, (int)packet.RewardGold.RawValue));
            }

            if (packet.RewardGem.RawValue > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Gem, (int)packet.RewardGem.RawValue));
            }

            if (packet.RewardHonorPoint > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.Honor, packet.RewardHonorPoint));
            }

            //Add RoyalRank
            if( packet.RewardRoyalRankExp > 0 )
            {
                m_rewardElements.Enqueue( new RewardInfo( RewardType.RewardRoyalRankExp, (int)packet.RewardRoyalRankExp ) );
            }

            if (expDelta > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.RewardExp, (int)expDelta));
            }

            if (packet.RewardGuildGold > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.GuildGold, packet.RewardGuildGold));
            }

            if (packet.RewardGuildPoint > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.GuildPoint, packet.RewardGuildPoint));
            }

            if (packet.MailBoxInfos.Length > 0)
            {
                m_rewardElements.Enqueue(new RewardInfo(RewardType.RewardMailBox, packet.MailBoxInfos.Length));
            }

            if (packet.MailBoxInfos.Length > 0)
            {
                Engine.Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);
            }

            GuildMemberInfo guildMemberInfo;
            Engine.Engine.Instance.GuildManager.FindMyGuildMemberInfo(out guildMemberInfo);

            GuildInfo myGuildInfo;
            Engine.Engine.Instance.GuildManager.GetMyGuildInfo(out myGuildInfo);

            Engine.Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
            Engine.Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
            Engine.Engine.Instance.InventoryManager.CurrentHonor = packet.HonorPoint;
            Engine.Engine.Instance.RoyalRankExp = packet.RoyalRankExp;

            m_endEvent = onEnd;

            UserTicketInfo ticketInfo = new UserTicketInfo();
            ticketInfo.UserTicketType = UserTicketType.PVE;
            ticketInfo.TicketCount = packet.NormalTicketCount;
            ticketInfo.RemainSec = packet.NormalTicketRemainSec;
            Engine.Engine.Instance.TicketManager.Set(ticketInfo.UserTicketType, ticketInfo);

            if (packet.Exp != Exp.Invalid)
            {
                Engine.Engine.Instance.SetCreatureLevelExp(packet.Level, packet.Exp);
                Engine.Engine.Instance.Player.Stat.DecideLevelAndExp(packet.Level, packet.Exp);
            }

            // ShowReward runs only from OnReceiveGuildInfo; if the guild request fails, the queued
            // rewards stay in the queue and m_endEvent is not run.
            RewardGuildInfoPacket();
        }
        else
        {
        }

        DisableDimmer();
    }

    void RewardGuildInfoPacket()
    {
        // Requests info for the guild stored in myGuildInfo.
        Engine.Engine.Instance.GuildManager.SendGuildInfoRequestPacket(Engine.Engine.Instance.GuildManager.myGuildInfo.GuildID,
                                                                       false,
                                                                       OnReceiveGuildInfo);
    }

    void OnReceiveGuildInfo(bool succeeded, GuildInfoRequestPacket sent, GuildInfoConfirmPacket received)
    {
        if (!succeeded)
            return;

        ShowReward();
    }

    /// <summary>
    /// With 3 queued items: the first notice hooks ShowReward, the second hooks ShowReward, the
    /// third hooks m_endEvent, so the callback runs once after the last notice closes.
    /// </summary>
    void ShowReward()
    {
        if (m_rewardElements.Count <= 0)
        {
            // An empty queue at entry runs the end callback directly, since no notice exists to
            // trigger it.
            if (m_endEvent != null) m_endEvent();
            return;
        }

        RewardInfo rewardInfo = m_rewardElements.Dequeue();
        UIContainer container = Engine.Engine.Instance.UIContainer;

        NoticeWindow notice = container.CreateRewardNotice(rewardInfo);

        // Checked after Dequeue, so a single remaining item ends the chain with this notice.
        if (m_rewardElements.Count <= 0)
        {
            notice.DestroyComplete += m_endEvent;
        }
        else
        {
            notice.DestroyComplete += ShowReward;
        }
    }

    /// <summary>
    /// Guild failures run the finish callback without hiding the dimmer.
    /// </summary>
    void OnGuildMissionFailPacketReceive(PacketBoomerangResult packet)
    {
        if (OnFinishedMissionReward != null)
            OnFinishedMissionReward();
    }

    /// <summary>
    /// Regular failures hide the dimmer but do not run the finish callback.
    /// </summary>
    void OnFailPacketReceive(PacketBoomerangResult packet)
    {
        DisableDimmer();
    }

    private void DisableDimmer()
    {
        // Skips hiding when the container has no dimmer.
        if(Engine.Engine.Instance.UIContainer.GetDimmer != null)
        {
            Engine.Engine.Instance.UIContainer.GetDimmer.gameObject.SetActive(false);
        }        
    }

    /// <summary>
    /// Waits for the status update reply; any updated missions are merged into MissionTable by
    /// OnMissionStatusUpdateConfirmPacket.
    /// </summary>
    System.Collections.IEnumerator RequestMissionUpdate()
    {
        MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();
        var boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);
        MonoBehaviour mono = StaticMonoBehaviour.Instance;

        yield return mono.StartCoroutine(boomerang.Go(mono, OnMissionStatusUpdateConfirmPacket));
        if (boomerang.Result != PacketBoomerangResult.Success)
            yield break;


    }
    void OnMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
    {
        MissionSyncData[] array;
        array = packet.UpdatedMissions;

        // Missions from the status update are added or refreshed in the table, with no deletions
        // applied here.
        MissionTable.AppendOrRefreshSyncData(array);
    }
}
