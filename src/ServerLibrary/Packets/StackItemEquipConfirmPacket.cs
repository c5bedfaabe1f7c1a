/*
 * Carries only a stack item equip result code. IsSuccess is Result == SUCCESS, and MessageIndex is
 * the code as an int, which is 0 on success.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets
{
  public class StackItemEquipConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS,
    }

    public ResultType Result;

    public PacketID ID
    {
      get
      {
        return PacketID.StackItemEquipConfirm;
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
