/*
 * Request to place a stack item, by table ID, into one byte-indexed position of an item.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets {
  class SocketItemAppendRequestPacket : AbstractRequestPacket, IPacket {
    public ItemID ItemID;
    public byte AppendPos;
    public StackItemTableID StackItemTableID;

    public PacketID ID {
      get {
        return PacketID.SocketItemAppendRequest;
      }
    }
  }
}
