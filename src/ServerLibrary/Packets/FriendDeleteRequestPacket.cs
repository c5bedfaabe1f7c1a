/*
 * Asks to remove the friend identified by DeleteUserID. The field is assigned after the
 * parameterless constructor runs.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    internal class FriendDeleteRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID DeleteUserID;

        public FriendDeleteRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.FriendDeleteRequest; }
        }
    }
}
