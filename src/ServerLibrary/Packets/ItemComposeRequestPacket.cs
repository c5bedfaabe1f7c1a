/*
 * Request packet carrying an array of item IDs for a compose request.
 */
using ServerLibrary.Packets;
using ServerLibrary;
namespace ServerLibrary.Packets {
  class ItemComposeRequestPacket : AbstractRequestPacket, IPacket {
    public ItemID[] ItemID;

    public PacketID ID {
      get {
        return PacketID.ItemComposeRequest;
      }
    }
  }
}
