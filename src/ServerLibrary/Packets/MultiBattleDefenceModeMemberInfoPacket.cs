/*
 * Carries host status, a spawn index, member CreatureInfo entries, ticket and remaining-seconds
 * counts, gold, gem and time options.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattleDefenceModeMemberInfoPacket : IPacket
    {
        public bool IsHost;
        public int spawnIndex;
        public CreatureInfo[] Members;
        public int TicketCount;
        public int RemainSec;
        public Gold Gold;
        public Gem Gem;
        public TimeOptionInfo[] TimeOptionInfos;


        /// <summary>
        /// PacketFactory requires this parameterless constructor.
        /// </summary>
        public MultiBattleDefenceModeMemberInfoPacket()
        {
        }

        public PacketID ID { get { return PacketID.MultiBattleDefenceModeMemberInfo; } }
    }
}
