/*
 * Request to use a level change potion, given only its stack item table ID.
 */
using ServerLibrary;
using ServerLibrary.Packets;
namespace ServerLibrary.Packets {
  class UserLevelChangePotionRequestPacket : AbstractRequestPacket, IPacket {
    public StackItemTableID StackItemTableID;

    public PacketID ID {
      get {
        return PacketID.UserLevelChangePotionRequest;
      }
    }
  }
}
