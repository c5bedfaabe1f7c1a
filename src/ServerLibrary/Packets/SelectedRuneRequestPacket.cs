/*
 * Request naming a mail number and a byte position for a rune selection.
 */
using ServerLibrary.Packets;
using ServerLibrary;
namespace ServerLibrary.Packets {
  class SelectedRuneRequestPacket : AbstractRequestPacket, IPacket {
    public long MailNO;
    public byte Position;

    public PacketID ID {
      get {
        return PacketID.SelectedRuneRequest;
      }
    }
  }
}
