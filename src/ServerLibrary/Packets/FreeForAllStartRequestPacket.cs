/*
 * Asks to start a free-for-all on MapID with the UseGem flag. The two-argument constructor sets
 * both fields; the parameterless one sets neither.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FreeForAllStartRequestPacket : AbstractRequestPacket, IPacket
    {
        public MapID MapID;
        public bool UseGem;

        public FreeForAllStartRequestPacket(MapID mapID, bool useGem)
        {
            MapID = mapID;
            UseGem = useGem;
        }

        public FreeForAllStartRequestPacket()
        { }


        public PacketID ID
        {
            get { return PacketID.FreeForAllStartRequest; }
        }
    }
}
