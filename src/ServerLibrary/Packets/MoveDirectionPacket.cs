/*
 * Carries a NetID together with a Vector3 position, a Y rotation and a run flag.
 */
namespace ServerLibrary.Packets
{
    public class MoveDirectionPacket : IPacket
    {
        public NetID NetID;
        public UnityEngine.Vector3 Position;

        public float RotationY;
        public bool IsRun;

        public MoveDirectionPacket(NetID netID, UnityEngine.Vector3 position, float rotationY, bool isRun)
        {
            this.NetID = netID;
            this.Position = position;
            this.RotationY = rotationY;
            IsRun = isRun;
        }

        /// <summary>
        /// Needed by PacketFactory, which logs and skips packet types without a parameterless
        /// constructor.
        /// </summary>
        public MoveDirectionPacket()
        {
        }

        public PacketID ID { get { return PacketID.MoveDirection; } }
    }
}
