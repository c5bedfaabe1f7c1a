/*
 * Carries a spawn index and one member's CreatureInfo.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattleJoinInfoPacket : IPacket
    {
        public int spawnIndex;
        public CreatureInfo Member;

        public MultiBattleJoinInfoPacket()
        {
        }

        /// <summary>
        /// Virtual, so a derived packet can report its own ID.
        /// </summary>
        public virtual PacketID ID { get { return PacketID.MultiBattleJoinInfo; } }
    }
}
