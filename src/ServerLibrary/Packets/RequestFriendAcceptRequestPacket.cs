/*
 * Asks to accept the friend request from AcceptUserID. The field must be assigned after the
 * parameterless constructor runs.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    internal class RequestFriendAcceptRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID AcceptUserID;

        public RequestFriendAcceptRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.RequestFriendAcceptRequest; }
        }
    }
}
