/*
 * Request to upgrade a stack item, given by table ID, with material stack table IDs and a
 * ProductCount.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets {
  class RuneUpgradeRequestPacket : AbstractRequestPacket, IPacket {
    public StackItemTableID StackItemTableID;
    public StackItemTableID[] MaterialStackItemTableIDs;
    public int ProductCount;

    public PacketID ID {
      get {
        return PacketID.RuneUpgradeRequest;
      }
    }
  }
}
