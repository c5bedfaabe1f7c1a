/*
 * Carries the outcome of an item value change: the item ID, a stack inventory item, an integer
 * value and a gem value. IsSuccess and MessageIndex are derived from Result.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets
{
  public class ItemValueChangeConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS,
    }

    public ResultType Result;
    public ItemID ItemID;
    public StackInventoryItem StackInventoryItem;

    public int ItemValue;
    public Gem Gem;

    public PacketID ID
    {
      get
      {
        return PacketID.ItemValueChangeConfirm;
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
