/*
 * Answers a guild battle start with a result code and a match room number; IsSuccess is true only
 * when Result is zero, and MessageIndex passes the code on as an int.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildBattle
{
    public class GuildBattleStartConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            /// <summary>
            /// Zero is the only named value; any other code lands in Result unnamed.
            /// </summary>
            Success = 0,
        }

        public ResultType Result;
        public int MatchRoomID;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildBattleStartConfirm; }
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
