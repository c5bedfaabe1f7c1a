/*
 * Request to set an item's lock flag, given an item ID and a bool. The empty constructor leaves
 * ItemLock false.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets {
  class ItemLockRequestPacket : AbstractRequestPacket, IPacket {
    public ItemID ItemID;
    public bool ItemLock;

    public ItemLockRequestPacket() {}

    public ItemLockRequestPacket(ItemID itemId, bool itemlock) {
      this.ItemID = itemId;
      this.ItemLock = itemlock;
    }

    public PacketID ID {
      get {
        return PacketID.ItemLockRequest;
      }
    }
  }
}
