/*
 * Runs the elite raid variant of the co-op battle logic. It reports the EliteRaid combat type and
 * no ticket type. It handles the three elite co-op packets only after the base class declines
 * them. When a result arrives, it fills the PVP result scene from the stored end packet, the
 * received reward items and the sorted damage ranking.
 */
using System.Linq;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine;

namespace Assets.Script
{
    public class EliteRaidLogicScript : CoopLogicScript
    {
        protected override CombatType GetCombatType()
        {
            return CombatType.EliteRaid;
        }

        protected override bool ProcessPacketInherit(IPacket packet)
        {
            // The base handler gets first refusal, so a packet it handles never reaches the elite
            // cases.
            if (base.ProcessPacketInherit(packet))
            {
                return true;
            }

            switch (packet.ID)
            {
                case PacketID.MultiBattleEliteCoopMemberInfo:
                    // Member info starts the preparation as a coroutine, so the packet handler
                    // returns at once.
                    StartCoroutine(PrepareToStartGame((MultiBattleCoopMemberInfoPacket)packet));
                    return true;

                case PacketID.MultiBattleEliteCoopStart:
                    OnGameStart();
                    return true;

                case PacketID.MultiBattleEliteCoopEnd:
                    OnMultiBattleEnd((MultiBattleEliteCoopEndPacket)packet);
                    return true;
            }

            // Returning false tells the caller the packet was not consumed here.
            return false;
        }

        protected override TicketType? GetTicketType()
        {
            return null;
        }

        protected override void SetSceneData(BattleResultType brt)
        {
            Engine.Engine.Instance.UIContainer.DestroyRespawnDialog();

            // The stored end packet is cast to the elite type; any other packet type here would
            // throw InvalidCastException.
            MultiBattleEliteCoopEndPacket p = (MultiBattleEliteCoopEndPacket)m_multibattleCoopEndPacket;

            UIContainer container = Engine.Engine.Instance.UIContainer;
            container.SceneChange(UIContainer.SceneType.ScenePVPResult);
            var scene = container.GetComponentInChildren<PVPResultScene>();
            scene.OnExit = OnExit;
            string timeSpend = UIUnitConverter.SecondsToTime(GetLevelElapsedTime(10000000));
            // The difference between the experience in the packet and the player's current
            // experience is shown as the gain.
            Exp expDifference = p.Exp - Engine.Engine.Instance.PlayerInfo.Exp;
            // The win flag also picks the result string; the reward items go in as an array, or
            // null when none were received.
            scene.SetData(
                brt == BattleResultType.Win,
                brt == BattleResultType.Win ?
                UIStringDatas.GetStringData(UIStringDatas.StringData.ResultWin) :
                UIStringDatas.GetStringData(UIStringDatas.StringData.ResultLose),
                timeSpend, p.Level, expDifference,
                p.TotalGold, p.RewardGachaResults,
                (int)p.Score, p.Ranking, p.TotalRanking,
                SortDamageRank(),
                p.ScoreList,
                p.ContributionList,
                m_receivedRewardInventoryItems != null ? m_receivedRewardInventoryItems.ToArray() : null);
        }
    }
}
