/*
 * Carries the result of an agit info query as plain public fields and reports it through
 * ISuccessCheckPacket, where IsSuccess mirrors the Success flag and MessageIndex is fixed.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// The guild agit rooms and the village server that holds them.
    /// </summary>
    public class AgitInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;
        public int VillageID;
        public int VillageServerID;
        public AgitRoomInfo[] RoomInfos;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.AgitInfoConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            get { return Success; }
        }

        public int MessageIndex
        {
            // Always -1, whatever Success holds, so no result code travels with this packet.
            get { return -1; }
        }

        #endregion
    }
}
