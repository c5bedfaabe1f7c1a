/*
 * Carries the result of an item lock change. LockResult.Success is a second name for
 * ResultType.SUCCESS, so both names pass IsSuccess, and both cast to 0 for MessageIndex.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets {
  class ItemLockConfirmPacket : IPacket, ISuccessCheckPacket {
    public enum ResultType {
      SUCCESS
    }

    /// <summary>
    /// The name LockResult for the ResultType values that some callers use.
    /// </summary>
    public static class LockResult {
      public const ResultType Success = ResultType.SUCCESS;
    }

    public ResultType Result;

    public PacketID ID {
      get {
        return PacketID.ItemLockConfirm;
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
