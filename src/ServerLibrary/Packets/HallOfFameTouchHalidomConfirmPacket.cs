/*
 * Holds the TimeOptionInfo array plus the activator's rank, name and message and an expiry time as
 * a long. IsSuccess requires a zero Result, and MessageIndex returns the Result code unchanged.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// The halidom's time options and who activated it.
    /// </summary>
    public class HallOfFameTouchHalidomConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            Success = 0,
        }

        public ResultType Result;
        public TimeOptionInfo[] Options;
        public int Rank;
        public string Name;
        public string Message;
        /// <summary>
        /// A plain long; nothing here fixes its unit or epoch.
        /// </summary>
        public long ExpireTime;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.HallOfFameTouchHalidomConfirm; }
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
