/*
 * Reports a warfare registration with the guild, the territory and the process stage, using Result
 * as the code. IsSuccess compares Result with zero, and MessageIndex hands on the same number.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    public class GuildWarfareRegistConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            /// <summary>
            /// Any code but zero goes unnamed here but is still carried.
            /// </summary>
            Success = 0,
        }

        public ResultType Result;
        public GuildID GuildID;
        public int TerritoryID;
        public ProcessType WarfareProcessType;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildWarfareRegistConfirm; }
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
