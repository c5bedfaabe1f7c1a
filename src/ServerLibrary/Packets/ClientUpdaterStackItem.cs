/*
 * Stack item changes grouped as added, deleted and updated arrays.
 */
namespace ServerLibrary.Packets
{
    public class ClientUpdaterStackItem
    {
        public StackInventoryItem[] _AddItem;
        public StackInventoryItem[] _DeleteItem;
        public StackInventoryItem[] _UpdateItem;
    }
}
