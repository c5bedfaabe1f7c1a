/*
 * Pairs the emblem and ranking of the own guild with those of the target guild, one field each per
 * side, so the My and Target fields must not be swapped; the class does nothing but name its
 * PacketID.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildBattle
{
    /// <summary>
    /// The two guilds of a guild battle.
    /// </summary>
    public class GuildBattleJoinNotifyPacket : IPacket
    {
        public GuildEmblemInfo MyGuildEmblemInfo;
        public GuildEmblemInfo TargetGuildEmblemInfo;
        public GuildRankingInfo MyTeamRanking;
        public GuildRankingInfo TargetTeamRanking;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildBattleJoinNotify; }
        }

        #endregion
    }
}
