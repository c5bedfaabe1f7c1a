/*
 * Asks to buy extinct tickets, with PurchaseTicketCount giving how many. The one-argument
 * constructor sets the count; the parameterless one leaves it at 0.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ExtinctTicketAddRequestPacket : AbstractRequestPacket, IPacket
    {
        public int PurchaseTicketCount;
        public ExtinctTicketAddRequestPacket(int purchaseTicketCount)
        {
            PurchaseTicketCount = purchaseTicketCount;
        }
        public ExtinctTicketAddRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.ExtinctTicketAddRequest; }
        }
    }
}
