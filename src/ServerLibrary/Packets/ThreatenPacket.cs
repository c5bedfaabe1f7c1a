/*
 * Message tied to an entity NetID that carries a position, a Y rotation and an Index under the
 * Threaten packet ID, with an empty constructor and one that sets all four fields.
 */
using UnityEngine;
using System;

namespace ServerLibrary.Packets
{
    public class ThreatenPacket : IPacket
    {
        public PacketID ID { get { return PacketID.Threaten; } }

        public NetID NetID;

        public Vector3 Position;
        public float RotationY;
        public int Index;

        public ThreatenPacket()
        {
        }

        public ThreatenPacket(NetID netId, Vector3 position, float rotationY, int index)
        {
            NetID = netId;
            Position = position;
            RotationY = rotationY;
            Index = index;
        }
    }
}
