/*
 * Field-less request in the SharedStorage namespace, identified by
 * PacketID.SharedStorageInfoRequest.
 */
namespace ServerLibrary.Packets.SharedStorage
{
    public class SharedStorageInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        public SharedStorageInfoRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.SharedStorageInfoRequest; }
        }
    }
}
