/*
 * Holds a guild's warfare base info: the guild, agit and buff flags, a reward flag, the territory,
 * two rankings and the territory occupation entries. IsSuccess is true only for a zero Result, and
 * MessageIndex returns the code unchanged, so a code of 4 gives 4.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    public class GuildWarfareBaseInfosConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            Success = 0,
        }

        public ResultType Result;
        public GuildID GuildID;
        public bool HasAGIT;
        public bool ActiveBuff;
        public bool IsAgitReward;
        public int TerritoryID;
        public int GuildBattleRanking;
        public int WarfareRanking;
        public TerritoryOccupationGuildInfo[] Infos;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildWarfareBaseInfosConfirm; }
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
