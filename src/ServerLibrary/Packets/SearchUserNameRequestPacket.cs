/*
 * Asks to look up a user by the Name string, which is assigned after construction.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    internal class SearchUserNameRequestPacket : AbstractRequestPacket, IPacket
    {
        public string Name;

        public SearchUserNameRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.SearchUserNameRequest; }
        }
    }
}
