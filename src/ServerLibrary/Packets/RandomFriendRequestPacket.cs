/*
 * Requests random friend candidates. It carries no fields beyond its PacketID.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    internal class RandomFriendRequestPacket : AbstractRequestPacket, IPacket
    {
        public RandomFriendRequestPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.RandomFriendRequest; }
        }
    }
}
