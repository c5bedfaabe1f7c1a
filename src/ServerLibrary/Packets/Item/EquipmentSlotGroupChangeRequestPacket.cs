/*
 * Request packet that names the equipment slot group to switch to, tagged with its packet ID.
 */
namespace ServerLibrary.Packets.Item
{
  class EquipmentSlotGroupChangeRequestPacket : AbstractRequestPacket, IPacket {
    public EquipmentSlotGroup TargetGroup;

    public PacketID ID {
      get {
        return PacketID.EquipmentSlotGroupChangeRequest;
      }
    }
  }
}
