/*
 * Carries the result of an item selection together with one inventory item. IsSuccess compares
 * Result with SUCCESS, and MessageIndex returns Result as an int, which is 0 on success.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ItemSelectedConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType
        {
            SUCCESS
        }
        public ResultType Result;
        public InventoryItem InventoryItem;

        public PacketID ID
        {
            get { return PacketID.ItemSelectedConfirm; }
        }

        public bool IsSuccess
        {
            get { return Result == ResultType.SUCCESS; }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }
    }
}
