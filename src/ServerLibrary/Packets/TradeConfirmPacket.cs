/*
 * Carries a trade result with an array of stack inventory items. IsSuccess compares Result with
 * SUCCESS, and MessageIndex returns Result as an int.
 */
using ServerLibrary;
using ServerLibrary.Packets;
namespace ServerLibrary.Packets {
  class TradeConfirmPacket : IPacket, ISuccessCheckPacket {
    public enum ResultType {
      SUCCESS
    }

    public ResultType Result;
    public StackInventoryItem[] StackInventoryItems;
    public PacketID ID {
      get {
        return PacketID.TradeConfirm;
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
