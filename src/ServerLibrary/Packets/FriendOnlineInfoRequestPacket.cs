/*
 * Requests the friend online info. It carries no fields and only names its PacketID.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    internal class FriendOnlineInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        public FriendOnlineInfoRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.FriendOnlineInfoRequest; }
        }
    }
}
