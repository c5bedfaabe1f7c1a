/*
 * Carries a rune upgrade result: the source stack ID, material stack IDs, the new upgraded stack
 * ID and its count, an honor point value and gold. Success and the message index both come from
 * Result.
 */
using ServerLibrary;
using ServerLibrary.Packets;


namespace ServerLibrary.Packets
{
  public class RuneUpgradeConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS,
    }

    public ResultType Result;
    public StackItemTableID StackItemTableID;
    public StackItemTableID[] MaterialStackItemTableIDs;
    public StackItemTableID NewUpgradeStackItemTableID;
    public int NewUpgradeStackItemCount;
    public int HonorPoint;
    public Gold Gold;

    public PacketID ID
    {
      get
      {
        return PacketID.RuneUpgradeConfirm;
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
