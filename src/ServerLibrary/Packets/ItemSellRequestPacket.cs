/*
 * Request to sell several items, sent as a single array of item IDs.
 */
using ServerLibrary.Packets;
namespace ServerLibrary.Packets {
  class ItemSellRequestPacket : AbstractRequestPacket, IPacket {
    public ItemID[] ItemID;

    public PacketID ID {
      get {
        return PacketID.ItemSellRequest;
      }
    }
  }
}
