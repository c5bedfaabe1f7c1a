/*
 * Holds a NetID with a Vector3 position and a Y rotation under PacketID.Revive; the three-argument
 * constructor sets all three fields.
 */
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class RevivePacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;

        public RevivePacket( NetID netId, Vector3 position, float rotationY )
        {
            this.NetID = netId;
            this.Position = position;
            this.RotationY = rotationY;
        }

        public RevivePacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.Revive; }
        }
    }
}
