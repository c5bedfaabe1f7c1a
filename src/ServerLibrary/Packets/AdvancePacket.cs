/*
 * Moves one entity: its network ID, a Unity world position and a Y rotation; the empty constructor
 * leaves all three at their defaults.
 */
using UnityEngine;


namespace ServerLibrary.Packets
{
    public class AdvancePacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;

        public AdvancePacket(NetID netID, Vector3 position, float rotationY)
        {
            this.NetID = netID;
            Position = position;
            RotationY = rotationY;
        }

        public AdvancePacket() { }

        public PacketID ID { get { return PacketID.Advance; } }
    }
}
