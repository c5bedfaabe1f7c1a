
/*
 * Notice that one user's equipped items changed, keyed by NetID and carrying the new item array.
 */
namespace ServerLibrary.Packets
{
    public class VillageUserItemChangedPacket : IPacket
    {
        public NetID NetID;
        public InventoryItem[] EquipItems;

        public VillageUserItemChangedPacket(NetID netID, InventoryItem[] equipItems)
        {
            NetID = netID;
            EquipItems = equipItems;
        }

        public VillageUserItemChangedPacket()
        {
            // Defaults are NetID.Invalid and an empty array, so after default construction
            // EquipItems is empty rather than null.
            NetID = NetID.Invalid;
            EquipItems = new InventoryItem[0];
        }

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageUserItemChanged; }
        }

        #endregion
    }
}
