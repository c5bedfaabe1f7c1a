/*
 * Request to use a buff item identified only by its stack item table ID.
 */
using ServerLibrary;
using ServerLibrary.Packets;
namespace ServerLibrary.Packets {
  class UseBuffItemRequestPacket : AbstractRequestPacket, IPacket {
    public StackItemTableID StackItemTableID;

    public PacketID ID {
      get {
        return PacketID.UseBuffItemRequest;
      }
    }
  }
}
