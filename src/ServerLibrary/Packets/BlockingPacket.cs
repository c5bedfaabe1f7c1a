using UnityEngine;


namespace ServerLibrary.Packets
{
    /// <summary>
    /// Reports an entity blocking, with its ID, Unity position and Y rotation; it has the same
    /// shape as BlockedPacket but is sent under its own ID.
    /// </summary>
    public class BlockingPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;

        public BlockingPacket(NetID netId, Vector3 position, float rotationY)
        {
            this.NetID = netId;
            Position = position;
            RotationY = rotationY;
        }

        public BlockingPacket() { }

        public PacketID ID { get { return PacketID.Blocking; } }
    }
}
