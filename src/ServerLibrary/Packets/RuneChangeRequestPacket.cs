/*
 * Request to change one stack item, by table ID, into a target stack item table ID.
 */
using ServerLibrary;
using ServerLibrary.Packets;
namespace ServerLibrary.Packets {
  class RuneChangeRequestPacket : AbstractRequestPacket, IPacket {
    public StackItemTableID StackItemTableID;
    public StackItemTableID TargetStackItemTableID;

    public PacketID ID {
      get {
        return PacketID.RuneChangeRequest;
      }
    }
  }
}
