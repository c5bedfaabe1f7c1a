/*
 * Response with a ResultType, a storage type, an item ID and an InventoryItem; IsSuccess checks
 * Result against SUCCESS, and MessageIndex returns Result as an int.
 */
using Assets.Script.Common;

namespace ServerLibrary.Packets.SharedStorage
{
    public class SharedStorageItemConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public SharedStorageItemConfirmPacket.ResultType Result;
        public SharedStorageType SharedStorageType;
        public ItemID ItemID;
        public InventoryItem InventoryItem;

        public SharedStorageItemConfirmPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.SharedStorageItemConfirm; }
        }

        public bool IsSuccess
        {
            get
            {
                return Result == ResultType.SUCCESS;
            }
        }

        public int MessageIndex
        {
            get
            {
                return ( int ) Result;
            }
        }

        /// <summary>
        /// Only SUCCESS (0) is declared, so a default Result reads as success.
        /// </summary>
        public enum ResultType : int
        {
            SUCCESS,
        }
    }
}
