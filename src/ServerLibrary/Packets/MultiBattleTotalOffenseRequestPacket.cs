/*
 * Carries one long TotalOffense value, set through the second constructor or directly.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattleTotalOffenseRequestPacket : IPacket
    {
        public long TotalOffense;
        public MultiBattleTotalOffenseRequestPacket()
        {
        }

        public MultiBattleTotalOffenseRequestPacket(long totalOffense)
        {
            this.TotalOffense = totalOffense;
        }

        /// <summary>
        /// Virtual, so a derived type may report another ID.
        /// </summary>
        public virtual PacketID ID { get { return PacketID.MultiBattleTotalOffenseRequest; } }
    }
}
