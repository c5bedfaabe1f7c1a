/*
 * Asks to leave the zone given by ZoneID. The one-argument constructor sets it; the parameterless
 * one leaves it at 0.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ZoneLeaveRequestPacket : AbstractRequestPacket, IPacket
    {
        public int ZoneID;

        public ZoneLeaveRequestPacket(int zoneID)
        {
            ZoneID = zoneID;
        }

        public ZoneLeaveRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.ZoneLeaveRequest; }
        }

    }
}
