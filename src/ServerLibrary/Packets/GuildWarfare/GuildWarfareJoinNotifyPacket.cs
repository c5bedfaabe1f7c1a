/*
 * Has the same four fields as GuildBattleJoinNotifyPacket plus one WarfareSkillInfo array per
 * side; each My field pairs with a Target field, and nothing here makes the two arrays the same
 * length.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    /// <summary>
    /// The two guilds of a guild warfare and their warfare skills.
    /// </summary>
    public class GuildWarfareJoinNotifyPacket : IPacket
    {
        public GuildEmblemInfo MyGuildEmblemInfo;
        public GuildEmblemInfo TargetGuildEmblemInfo;
        public GuildRankingInfo MyTeamRanking;
        public GuildRankingInfo TargetTeamRanking;
        public WarfareSkillInfo[] MyTeamWarfareSkillInfos;
        public WarfareSkillInfo[] TargetTeamWarfareSkillInfos;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildWarfareJoinNotify; }
        }

        #endregion
    }
}
