/*
 * Request packet carrying one IsWin flag.
 */
namespace ServerLibrary.Packets
{
    public class RankingLeagueEndRequestPacket : AbstractRequestPacket, IPacket
    {
        public bool IsWin;
        /// <summary>
        /// Leaves IsWin false; PacketFactory needs this form.
        /// </summary>
        public RankingLeagueEndRequestPacket()
        {
        }

        public RankingLeagueEndRequestPacket(bool isWin)
        {
            this.IsWin = isWin;
        }

        public PacketID ID { get { return PacketID.RankingLeagueEndRequest; } }
    }
}
