/*
 * Carries one long StartTime value for MultiBattleDefenceStart.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattleDefenceStartPacket : IPacket
    {
        public long StartTime;

        public MultiBattleDefenceStartPacket()
        {
        }

        public PacketID ID { get { return PacketID.MultiBattleDefenceStart; } }
    }
}
