/*
 * Field-less request packet identified only by PacketID.StrategyRewardRequest.
 */
namespace ServerLibrary.Packets
{
    public class StrategyRewardRequestPacket : AbstractRequestPacket, IPacket
    {
        public StrategyRewardRequestPacket()
        {
        }

        public PacketID ID { get { return PacketID.StrategyRewardRequest; } }
    }
}
