/*
 * Asks to enter the zone given by ZoneID. The one-argument constructor sets it; the parameterless
 * one leaves it at 0.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ZoneEnterRequestPacket : AbstractRequestPacket, IPacket
    {
        public int ZoneID;

        public ZoneEnterRequestPacket(int zoneID)
        {
            ZoneID = zoneID;
        }

        public ZoneEnterRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.ZoneEnterRequest; }
        }

    }
}
