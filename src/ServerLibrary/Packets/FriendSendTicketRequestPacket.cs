/*
 * Asks to send a ticket to the friend in FriendUserID, which is assigned after construction.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    public class FriendSendTicketRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID FriendUserID; 

        public FriendSendTicketRequestPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.FriendSendTicketRequest; }
        }
    }
}
