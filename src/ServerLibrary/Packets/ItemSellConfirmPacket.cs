/*
 * Carries a sell result and a nested client updater packet. This enum spells its one value Success
 * rather than SUCCESS, and MessageIndex is 0 for it.
 */
using ServerLibrary.Packets;
namespace ServerLibrary.Packets {
  class ItemSellConfirmPacket : IPacket, ISuccessCheckPacket {
    public enum ResultType {
      Success
    }

    public ResultType Result;
    public ClientUpdaterNotifyPacket _ClientUpdater;

    public PacketID ID {
      get {
        return PacketID.ItemSellConfirm;
      }
    }

    public bool IsSuccess {
      get {
        return this.Result == ResultType.Success;
      }
    }

    public int MessageIndex {
      get {
        return (int)Result;
      }
    }
  }
}
