/*
 * Returns only a rank with its result code; as in the other confirm packets, zero is the one
 * success value and MessageIndex is the code itself, so any nonzero code reads with IsSuccess
 * false.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    public class HallOfFameSpeechBubbleConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            Success = 0,
        }

        public ResultType Result;
        public int Rank;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.HallOfFameSpeechBubbleConfirm; }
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
