/*
 * Snapshot of one creature's position and Y rotation, keyed by NetID. The three-argument
 * constructor fills every field. The empty one leaves Position at Vector3 zero and RotationY at 0,
 * to be filled later.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Where a creature stands and which way it faces.
    /// </summary>
    public class PositionSyncPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;

        public PositionSyncPacket()
        {
        }

        public PositionSyncPacket(NetID netID, Vector3 position, float rotationY)
        {
            this.NetID = netID;
            this.Position = position;
            this.RotationY = rotationY;
        }

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.PositionSync; }
        }

        #endregion
    }
}
