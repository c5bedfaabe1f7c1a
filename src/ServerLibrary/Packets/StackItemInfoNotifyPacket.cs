/*
 * Notify packet carrying an array of stack inventory items, with no request key.
 */
namespace ServerLibrary.Packets
{
    public class StackItemInfoNotifyPacket : IPacket
    {
        public StackInventoryItem[] StackInventoryItems;

        public PacketID ID { get { return PacketID.StackItemInfoNotify; } }
    }
}
