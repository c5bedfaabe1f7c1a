/*
 * Declares no fields of its own; apart from AbstractRequestPacket, it adds only the
 * InviteMemberOnlineInfoRequest ID.
 */
namespace ServerLibrary.Packets
{
    class InviteMemberOnlineInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        public InviteMemberOnlineInfoRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.InviteMemberOnlineInfoRequest; }
        }
    }
}
