/*
 * Carries a stack item sell result, a stack count and a nested client updater packet. IsSuccess
 * and MessageIndex both derive from Result.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets
{
  public class StackItemSellConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS,
    }
    public ResultType Result;
    public int StackCount;

    public ClientUpdaterNotifyPacket _ClientUpdater;

    public PacketID ID
    {
      get
      {
        return PacketID.StackItemSellConfirm;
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
