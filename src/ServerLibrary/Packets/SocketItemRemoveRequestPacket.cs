/*
 * Request to remove socket contents from an item at one or more byte positions.
 */
using ServerLibrary.Packets;
using ServerLibrary;
namespace ServerLibrary.Packets {
  class SocketItemRemoveRequestPacket : AbstractRequestPacket, IPacket {
    public ItemID ItemID;
    public byte[] RemovePoss;

    public PacketID ID {
      get {
        return PacketID.SocketItemRemoveRequest;
      }
    }
  }
}
