/*
 * Request to upgrade a target item using an array of material stack items.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets {
  class ItemUpgradeRequestPacket : AbstractRequestPacket, IPacket {
    public ItemID TargetItemID;
    public StackInventoryItem[] MaterialStackItems;

    public ItemUpgradeRequestPacket() {}

    /// <summary>
    /// Stores the material array reference directly. The parameter name maretialStackItems is used
    /// as spelled.
    /// </summary>
    public ItemUpgradeRequestPacket(ItemID targetItemID, StackInventoryItem[] maretialStackItems) {
      TargetItemID = targetItemID;
      MaterialStackItems = maretialStackItems;
    }

    public PacketID ID {
      get {
        return PacketID.ItemUpgradeRequest;
      }
    }
  }
}
