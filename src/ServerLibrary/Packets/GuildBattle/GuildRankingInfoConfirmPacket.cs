/*
 * Holds a guild's ranking, rank score, total guild count, a reward flag, a ranking list and a
 * ticket count. IsSuccess checks Result against zero, and MessageIndex returns Result as an int.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildBattle
{
    public class GuildRankingInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            Success = 0,
        }

        public ResultType Result;
        public int Ranking;
        public long RankScore;
        public int TotalGuildCount;
        public bool IsReward;
        /// <summary>
        /// May hold any number of entries; nothing here ties its length to TotalGuildCount.
        /// </summary>
        public GuildRankingInfo[] GuildRankingInfos;
        public int TicketCount;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildRankingInfoConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            get { return Result == ResultType.Success; }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }

        #endregion
    }
}
