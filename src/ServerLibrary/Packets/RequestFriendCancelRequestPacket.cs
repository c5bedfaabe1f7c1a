/*
 * Asks to cancel the friend request involving CancelUserID. The field must be assigned after
 * construction.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    internal class RequestFriendCancelRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID CancelUserID;

        public RequestFriendCancelRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.RequestFriendCancelRequest; }
        }
    }
}
