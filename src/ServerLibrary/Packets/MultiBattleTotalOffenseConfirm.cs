/*
 * Reply packet with one success flag; it implements only IPacket, so it exposes no IsSuccess or
 * MessageIndex.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattleTotalOffenseConfirm : IPacket
    {
        public bool Success;
        public MultiBattleTotalOffenseConfirm()
        {
        }

        public virtual PacketID ID { get { return PacketID.MultiBattleTotalOffenseConfirm; } }
    }
}
