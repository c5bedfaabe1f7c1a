/*
 * Carries a rune change result: the source and target stack item table IDs, the changed stack item
 * ID and its count, and gold. IsSuccess and MessageIndex read Result, where 0 means success.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets
{
  public class RuneChangeConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS,
    }

    public ResultType Result;
    public StackItemTableID StackItemTableID;
    public StackItemTableID TargetStackItemTableID;

    public StackItemTableID ChangeStackItemTableID;
    public int ChangeStackItemCount;
    public Gold Gold;

    public PacketID ID
    {
      get
      {
        return PacketID.RuneChangeConfirm;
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
