/*
 * Inventory item changes grouped as added, deleted and updated arrays.
 */
namespace ServerLibrary.Packets
{
    public class ClientUpdaterItem
    {
        public InventoryItem[] _AddItem;
        public InventoryItem[] _DeleteItem;
        public InventoryItem[] _UpdateItem;
    }
}
