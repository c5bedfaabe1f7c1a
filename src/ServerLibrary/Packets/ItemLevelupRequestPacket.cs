/*
 * Request to level up one target item. It carries two material stack table IDs and a
 * PreventStackID.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets {
  class ItemLevelupRequestPacket : AbstractRequestPacket, IPacket {
    public ItemID TargetItemID;
    public StackItemTableID MaterialID_0;
    public StackItemTableID MaterialID_1;
    public StackItemTableID PreventStackID;

    /// <summary>
    /// The parameterless constructor leaves all four fields at their default values.
    /// </summary>
    public ItemLevelupRequestPacket() {}

    public ItemLevelupRequestPacket(ItemID targetItemID, StackItemTableID materialID_0, StackItemTableID materialID_1, StackItemTableID preventStackID) {
      TargetItemID = targetItemID;
      MaterialID_0 = materialID_0;
      MaterialID_1 = materialID_1;
      PreventStackID = preventStackID;
    }

    public PacketID ID {
      get {
        return PacketID.ItemLevelupRequest;
      }
    }
  }
}
