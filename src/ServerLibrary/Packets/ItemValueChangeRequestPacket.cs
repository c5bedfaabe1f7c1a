/*
 * Request to change an item's value using a stack item table ID, with a UseGem flag.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets {
  class ItemValueChangeRequestPacket : AbstractRequestPacket, IPacket {
    public ItemID ItemID;
    public StackItemTableID StackItemTableID;
    public bool UseGem;

    public PacketID ID {
      get {
        return PacketID.ItemValueChangeRequest;
      }
    }
  }
}
