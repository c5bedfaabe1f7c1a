/*
 * Carries the outcome of an item option change: the item ID, an option group ID, the option array,
 * a stack inventory item and a gem value. IsSuccess and MessageIndex read Result.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets
{
  public class ItemOptionChangeConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS,
    }

    /// <summary>
    /// The name ErrorCode for the ResultType values that some callers use.
    /// </summary>
    public static class ErrorCode
    {
      /// <summary>
      /// This constant names the same value, 0, as ResultType.SUCCESS, so comparisons against
      /// either name match.
      /// </summary>
      public const ResultType Success = ResultType.SUCCESS;
    }

    public ResultType Result;
    public ItemID ItemID;
    public int DynamicOptionGroupID;
    public DynamicOption[] dynamicOptions;
    public StackInventoryItem StackInventoryItem;
    public Gem Gem;

    public PacketID ID
    {
      get
      {
        return PacketID.ItemOptionChangeConfirm;
      }
    }

    public bool IsSuccess
    {
      get
      {
        return Result == ResultType.SUCCESS;
      }
    }

    public int MessageIndex
    {
      get
      {
        return (int)Result;
      }
    }
  }
}
