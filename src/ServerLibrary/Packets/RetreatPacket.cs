/*
 * Holds a NetID, a Vector3 position and two Y rotations, RotationY and a separate
 * RetreatRotationY; the four-argument constructor sets all four fields.
 */
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class RetreatPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;
        public float RetreatRotationY;

        public RetreatPacket( NetID netID, Vector3 position, float rotationY, float retreatRotationY )
        {
            this.NetID = netID;
            this.Position = position;
            this.RotationY = rotationY;
            this.RetreatRotationY = retreatRotationY;
        }

        public RetreatPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.Retreat; }
        }
    }
}
