/*
 * Carries a Result code and the TimeOptionInfo array. Only a zero code counts as success; any
 * other code, even one the enum does not name, is returned by MessageIndex, so a 6 gives IsSuccess
 * false and MessageIndex 6.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// The time options the activation gives.
    /// </summary>
    public class HallOfFameActivateHalidomConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            Success = 0,
        }

        public ResultType Result;
        public TimeOptionInfo[] Options;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.HallOfFameActivateHalidomConfirm; }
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
