/*
 * Carries the Payload as a long along with a Result code; only a zero code makes IsSuccess true,
 * and MessageIndex returns the code, so a 2 gives IsSuccess false and MessageIndex 2.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// The payload to hand to the store.
    /// </summary>
    public class IAPStartConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            Success = 0,
        }

        public ResultType Result;
        public long Payload;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.IAPStartConfirm; }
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
