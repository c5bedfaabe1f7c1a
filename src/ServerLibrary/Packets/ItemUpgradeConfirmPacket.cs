/*
 * Carries an item upgrade result: the target item ID, material stacks, current gold, an item
 * experience value and a new inventory item. Success and the message index both come from Result.
 */
using ServerLibrary;
using ServerLibrary.Packets;
namespace ServerLibrary.Packets {
  class ItemUpgradeConfirmPacket : IPacket, ISuccessCheckPacket {
    public enum ResultType {
      SUCCESS
    }

    public ResultType Result;
    public ItemID TargetItemID;
    public StackInventoryItem[] MaterialStackItems;
    public Gold CurrentGold;
    public ItemExp ItemExp;
    public InventoryItem NewInventoryItem;
    public PacketID ID {
      get {
        return PacketID.ItemUpgradeConfirm;
      }
    }

    public bool IsSuccess {
      get {
        return Result == ResultType.SUCCESS;
      }
    }

    public int MessageIndex {
      get {
        return (int)Result;
      }
    }
  }
}
