/*
 * Request carrying only an ExpansionType beyond what AbstractRequestPacket provides.
 */
namespace ServerLibrary.Packets
{
    public class InventoryExpansionRequestPacket : AbstractRequestPacket, IPacket
    {
        public ExpansionType ExpansionType;

        public PacketID ID
        {
            get { return PacketID.InventoryExpansionRequest; }
        }
    }
}
