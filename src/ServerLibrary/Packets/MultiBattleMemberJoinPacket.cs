/*
 * Carries another member's CreatureInfo with ranking, successive-win and league-class numbers.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattleMemberJoinPacket : IPacket
    {
        public CreatureInfo OtherMember;
        
        public int OtherRanking;
        public int OtherSuccessiveWin;
        public int OtherLeagueClass;

        /// <summary>
        /// Sets only OtherMember; the three int fields stay 0 until assigned.
        /// </summary>
        public MultiBattleMemberJoinPacket(CreatureInfo otherMember)
        {
            OtherMember = otherMember;
        }

        public MultiBattleMemberJoinPacket()
        {
        }

        public PacketID ID { get { return PacketID.MultiBattleMemberJoin; } }
    }
}
