/*
 * Message carrying an entity's NetID, position and Y rotation under the Stand packet ID; the empty
 * constructor leaves those fields at their defaults.
 */
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class StandPacket : IPacket
    {
        public PacketID ID { get { return PacketID.Stand; } }

        public NetID NetID;
        public Vector3 Position;
        public float RotationY;

        public StandPacket(NetID netID, Vector3 position, float rotationY)
        {
            NetID = netID;
            Position = position;
            RotationY = rotationY;
        }

        public StandPacket()
        {
        }
    }
}
