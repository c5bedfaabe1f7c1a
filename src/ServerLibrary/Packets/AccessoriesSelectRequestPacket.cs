/*
 * Request payload with a mail number that defaults to 0 and an item table ID.
 */
namespace ServerLibrary.Packets
{
    class AccessoriesSelectRequestPacket : AbstractRequestPacket, IPacket
    {
        public long MailNO = 0;
        public ItemTableID ItemTableID;

        public PacketID ID { get { return PacketID.AccessoriesSelectRequest; } }
    }
}
