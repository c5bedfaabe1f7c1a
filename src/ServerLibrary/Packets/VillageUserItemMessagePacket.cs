/*
 * Item message about one user, with the user ID, class, user and creature names, the items
 * involved, and an ItemMessageType that chooses the kind of message.
 */
using ServerLibrary.Packets.Item;

namespace ServerLibrary.Packets
{
    public class VillageUserItemMessagePacket : IPacket
    {
        public UserID UserID;
        public ClassID ClassID;
        public string UserName;
        public string CreatureName;
        public InventoryItem[] InventoryItems;
        public ItemMessageType ItemMessageType;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageUserItemMessage; }
        }

        #endregion
    }
}
