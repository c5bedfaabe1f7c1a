/*
 * Carries a compose result with one inventory item and a gold value. Unlike most confirm packets
 * here, the code field is called ResultCode, and both IsSuccess and MessageIndex read it.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets
{
  public class ItemComposeConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS,
    }

    public ResultType ResultCode;
    public InventoryItem InventoryItem;
    public Gold Gold;

    public PacketID ID
    {
      get
      {
        return PacketID.ItemComposeConfirm;
      }
    }

    public bool IsSuccess
    {
      get
      {
        return ResultCode == ResultType.SUCCESS;
      }
    }

    public int MessageIndex
    {
      get
      {
        return (int)ResultCode;
      }
    }
  }
}
