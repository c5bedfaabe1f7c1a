/*
 * Holds a result code, the village address and port, a key and the room list as public fields, and
 * judges success from Result alone.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Where the agit server is; the fields after Result are laid out as in VillageMoveConfirmPacket.
    /// </summary>
    public class AgitMoveConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            /// <summary>
            /// Only zero is named, but any other code still fits in Result and MessageIndex passes
            /// it on as an int, so a 3 gives IsSuccess false and MessageIndex 3.
            /// </summary>
            Success = 0,
        }

        public ResultType Result;
        public string VillageIP;
        public ushort VillagePort;
        public int VillageID;
        public long InstantKey;
        public AgitRoomInfo[] RoomInfos;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.AgitMoveConfirm; }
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
