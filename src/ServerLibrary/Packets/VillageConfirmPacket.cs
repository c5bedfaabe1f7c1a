/*
 * Reply holding a Success flag and the village server's IP, port, village ID and instant key.
 * IsSuccess returns Success directly, while MessageIndex stays at -1.
 */
using System;
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class VillageConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;
        public String VillageIP;
        public UInt16 VillagePort;
        public int VillageID;
        public long InstantKey;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            get { return Success; }
        }
        public int MessageIndex
        {
            get { return -1; }
        }

        #endregion
    }
}
