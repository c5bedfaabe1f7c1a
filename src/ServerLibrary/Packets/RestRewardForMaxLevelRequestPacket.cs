/*
 * Declares no fields of its own; it differs from other requests only by its ID.
 */
namespace ServerLibrary.Packets
{
    public class RestRewardForMaxLevelRequestPacket : AbstractRequestPacket, IPacket
    {
        public RestRewardForMaxLevelRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.RestRewardForMaxLevelRequest; }
        }
    }
}
