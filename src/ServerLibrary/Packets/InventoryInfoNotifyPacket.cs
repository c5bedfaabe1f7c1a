/*
 * Notify packet carrying an array of inventory items, with no request key.
 */
namespace ServerLibrary.Packets
{
    public class InventoryInfoNotifyPacket : IPacket
    {
        public InventoryItem[] InventoryItems;

        public PacketID ID { get { return PacketID.InventoryInfoNotify; } }
    }
}
