/*
 * Request to change options on an item. It names the item, the stack item table ID, a change type,
 * the option positions, a UseGem flag and a magic option prefix type.
 */
using ServerLibrary.Packets;
using ServerLibrary;
namespace ServerLibrary.Packets {
  class ItemOptionChangeRequestPacket : AbstractRequestPacket, IPacket {
    /// <summary>
    /// Byte-backed and numbered from 0, so Select is 0, Guardian_Type is 3 and All is 7.
    /// </summary>
    public enum OptionChangeType : byte {
      Select, Group, Choice,
      Guardian_Type,
      Guardian_Value,
      Guardian_Group,
      Guardian_Choice,
      All
    }

    public ItemID ItemID;
    public StackItemTableID StackItemTableID;
    public OptionChangeType ChangeType;
    public byte[] OptionPositions;
    public bool UseGem;
    public DynamicOptionPrefixType MagicOptionType;

    public PacketID ID {
      get {
        return PacketID.ItemOptionChangeRequest;
      }
    }
  }
}
