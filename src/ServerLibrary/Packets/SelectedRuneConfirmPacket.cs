/*
 * Carries the result of a rune selection with one stack inventory item. IsSuccess compares Result
 * with SUCCESS, and MessageIndex returns Result as an int.
 */
using ServerLibrary.Packets;
using ServerLibrary;
namespace ServerLibrary.Packets {
  class SelectedRuneConfirmPacket : IPacket, ISuccessCheckPacket {
    public enum ResultType {
      SUCCESS
    }

    public ResultType Result;
    public StackInventoryItem StackInventoryItem;

    public PacketID ID {
      get {
        return PacketID.SelectedRuneConfirm;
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
