using UnityEngine;


namespace ServerLibrary.Packets
{
    /// <summary>
    /// Reports that an entity was blocked, with its ID, Unity position and Y rotation; it has the
    /// same shape as BlockingPacket but is sent under its own ID.
    /// </summary>
    public class BlockedPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;

        public BlockedPacket(NetID netId, Vector3 position, float rotationY)
        {
            this.NetID = netId;
            Position = position;
            RotationY = rotationY;
        }

        public BlockedPacket() { }

        public PacketID ID { get { return PacketID.Blocked; } }
    }
}
