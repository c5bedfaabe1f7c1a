/*
 * Carries the result of appending a socket item, with an inventory item and a stack inventory
 * item. IsSuccess and MessageIndex both read Result, where SUCCESS is 0.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets
{
  public class SocketItemAppendConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS,
    }

    public ResultType Result;
    public InventoryItem InventoryItem;
    public StackInventoryItem StackInventoryItem;

    public PacketID ID
    {
      get
      {
        return PacketID.SocketItemAppendConfirm;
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
