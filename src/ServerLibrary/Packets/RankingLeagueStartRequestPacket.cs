/*
 * Request packet naming a MapID with a UseGem flag.
 */
namespace ServerLibrary.Packets
{
    public class RankingLeagueStartRequestPacket : AbstractRequestPacket, IPacket
    {
        public MapID MapID;
        
        public bool UseGem;
        public RankingLeagueStartRequestPacket() { }

        /// <summary>
        /// Sets only the map; UseGem stays false until assigned.
        /// </summary>
        public RankingLeagueStartRequestPacket(MapID mapID)
        {
            MapID = mapID;
        }

        public PacketID ID { get { return PacketID.RankingLeagueStartRequest; } }
    }
}
