/*
 * Request naming a production ID and count, a seed item, material item IDs and a byte array of
 * selected positions.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets {
  class ItemProducedRequestPacket : AbstractRequestPacket, IPacket {
    public int ItemProducedID;
    public int ProducedCount;
    public ItemID SeedItemID;
    public ItemID[] ItemMaterialIDs;
    public byte[] SelectPoss;

    public PacketID ID {
      get {
        return PacketID.ItemProducedRequest;
      }
    }
  }
}
