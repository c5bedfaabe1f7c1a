/*
 * Carries an array of InventoryItem with a success flag. The two-argument constructor stores the
 * given array reference directly, the parameterless one leaves both fields at their defaults, and
 * MessageIndex is always -1.
 */
namespace ServerLibrary.Packets
{
    public class InventoryConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;

        public InventoryItem[] InventoryItems;

        public InventoryConfirmPacket(bool success, InventoryItem[] inventoryItems)
        {
            Success = success;
            InventoryItems = inventoryItems;
        }

        public InventoryConfirmPacket() { }

        public PacketID ID
        {
            get { return PacketID.InventoryConfirm; }
        }

        public bool IsSuccess
        {
            get { return Success; }
        }

        public int MessageIndex
        {
            get { return -1; }
        }
    }
}
