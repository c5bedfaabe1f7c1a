/*
 * Carries a production result: material item IDs and stacks, the seed item ID, produced inventory
 * and stack items, and gold and gem values.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets {
  class ItemProducedConfirmPacket : IPacket, ISuccessCheckPacket {
    public enum ResultType {
      SUCCESS,
      /// <summary>
      /// Success is an alias for SUCCESS with the same value, 0, so either spelling passes
      /// IsSuccess.
      /// </summary>
      Success = SUCCESS,
    }

    public ResultType Result;
    public ItemID[] ItemMaterialIDs;
    public StackInventoryItem[] MaterialInfos;
    public ItemID SeedItemID;
    public InventoryItem[] InventoryItems;
    public StackInventoryItem[] StackInventoryItems;
    public Gold Gold;
    public Gem Gem;


    public PacketID ID {
      get {
        return PacketID.ItemProducedConfirm;
      }
    }

    public bool IsSuccess {
      get {
        return this.Result == ResultType.SUCCESS;
      }
    }

    public int MessageIndex {
      get {
        return (int)Result;
      }
    }
  }
}
