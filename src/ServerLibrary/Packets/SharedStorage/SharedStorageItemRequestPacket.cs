/*
 * Request naming a SharedStorageType and an ItemID; the two-argument constructor sets both, while
 * the empty one leaves them at default for later assignment.
 */
using Assets.Script.Common;

namespace ServerLibrary.Packets.SharedStorage
{
    public class SharedStorageItemRequestPacket : AbstractRequestPacket, IPacket
    {
        public SharedStorageType SharedStorageType;
        public ItemID ItemID;

        public SharedStorageItemRequestPacket( SharedStorageType sharedStorageType, ItemID itemID )
        {
            this.SharedStorageType = sharedStorageType;
            this.ItemID = itemID;
        }

        public SharedStorageItemRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.SharedStorageItemRequest; }
        }
    }
}
