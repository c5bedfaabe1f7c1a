/*
 * Holds a territory's warfare info: the own application entry, the process stage, a weekly reward
 * flag, tickets, the application count and list, the occupying guild and the player cap. A zero
 * Result is the only success.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    public class GuildWarfareInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            Success = 0,
        }

        public ResultType Result;
        public WarFareApplicationGuildInfo GuildInfo;
        public ProcessType WarfareProcessType;
        public bool IsWeekReward;
        public int TicketCount;
        /// <summary>
        /// A separate count that nothing here checks against the length of ApplicationInfos.
        /// </summary>
        public int ApplicationGuildCount;
        public TerritoryOccupationGuildInfo OccupationInfo;
        public WarFareApplicationGuildInfo[] ApplicationInfos;
        public int MaxPlayUserCount;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildWarfareInfoConfirm; }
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
