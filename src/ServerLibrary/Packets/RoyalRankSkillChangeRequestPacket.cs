/*
 * Request carrying a single sbyte skill index, set after construction because the only constructor
 * is empty.
 */
namespace ServerLibrary.Packets
{
    public class RoyalRankSkillChangeRequestPacket : AbstractRequestPacket, IPacket
    {
        public sbyte RoyalRankSkillIndex;

        public RoyalRankSkillChangeRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.RoyalRankSkillChangeRequest; }
        }
    }
}
