/*
 * Carries the result of using a buff item: a stack inventory item and an array of time option
 * infos. IsSuccess and MessageIndex read Result, which is 0 for success.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets
{
  public class UseBuffItemConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS
    }

    public ResultType Result;

    public StackInventoryItem StackInventoryItem;
    public TimeOptionInfo[] TimeOptionInfos;

    public PacketID ID
    {
      get
      {
        return PacketID.UseBuffItemConfirm;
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
