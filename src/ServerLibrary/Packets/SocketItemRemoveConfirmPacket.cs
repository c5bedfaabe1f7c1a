/*
 * Carries a socket removal result with stack inventory items, an inventory item and gold.
 * IsSuccess compares Result with SUCCESS, and MessageIndex casts Result, giving 0 on success.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets
{
  public class SocketItemRemoveConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS,
    }

    public ResultType Result;
    public StackInventoryItem[] StackInventoryItems;
    public InventoryItem InventoryItem;
    public Gold Gold;

    public PacketID ID
    {
      get
      {
        return PacketID.SocketItemRemoveConfirm;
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
