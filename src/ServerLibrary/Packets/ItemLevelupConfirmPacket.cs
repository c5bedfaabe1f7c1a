/*
 * Carries an item level-up result: the target item, material stacks, current gold, an item level,
 * a rate bonus, the level-up outcome and a trade count. IsSuccess and MessageIndex read Result,
 * while LevelupResult records the outcome separately.
 */
using ServerLibrary;
using ServerLibrary.Packets;
namespace ServerLibrary.Packets {
  class ItemLevelupConfirmPacket : IPacket, ISuccessCheckPacket {
    public enum ResultType {
      SUCCESS
    }

    /// <summary>
    /// The name ErrorCode for the ResultType values that some callers use.
    /// </summary>
    public static class ErrorCode {
      public const ResultType SUCCESS = ResultType.SUCCESS;
    }

    public enum ItemLevelupResult : byte {
      SUCCESS,
      FAIL,
      LEVEL_DOWN,
      NONE
    }

    public ResultType Result;
    public ItemID TargetItemID;
    public MaterialStackItem[] MaterialStackItems;
    public Gold CurrentGold;
    public ItemLevel ItemLevel;
    public int AddLevelupRate;
    /// <summary>
    /// Kept apart from Result, which alone drives IsSuccess, so this field can be FAIL or
    /// LEVEL_DOWN while IsSuccess is true.
    /// </summary>
    public ItemLevelupResult LevelupResult;
    public byte TradePossibleCount;

    public PacketID ID {
      get {
        return PacketID.ItemLevelupConfirm;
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
