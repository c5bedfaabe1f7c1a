/*
 * Request to equip a stack item, by table ID, into a given stack item equip slot.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets {
  class StackItemEquipRequestPacket : AbstractRequestPacket, IPacket {
    public StackItemEquipSlotIndex TargetSlotIndex;
    public StackItemTableID StackItemTableID;

    public PacketID ID {
      get {
        return PacketID.StackItemEquipRequest;
      }
    }
  }
}
