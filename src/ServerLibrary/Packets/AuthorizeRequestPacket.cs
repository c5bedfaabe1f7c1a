/*
 * Carries a user ID, a long instance key and a cookie string; unlike request packets it does not
 * derive from the base class, so it has no request key.
 */
namespace ServerLibrary.Packets
{
    public class AuthorizeRequestPacket : IPacket
    {
        public UserID UserID;
        public long	InstanceKey;
        public string XignCodeCookie;

        public PacketID ID { get { return PacketID.AuthorizeRequest; } }
    }
}
