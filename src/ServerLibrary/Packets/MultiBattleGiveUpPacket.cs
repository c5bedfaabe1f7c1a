/*
 * Field-less packet; PacketID.MultiBattleGiveUp is its whole content.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattleGiveUpPacket : IPacket
    {
        public MultiBattleGiveUpPacket()
        {
        }

        public PacketID ID { get { return PacketID.MultiBattleGiveUp; } }
    }
}
