/*
 * Treasure box changes grouped as added, deleted and updated arrays.
 */
namespace ServerLibrary.Packets
{
    public class ClientUpdaterTreasureBox
    {
        public TreasureBoxItem[] _AddItem;
        public TreasureBoxItem[] _DeleteItem;
        public TreasureBoxItem[] _UpdateItem;
    }
}
