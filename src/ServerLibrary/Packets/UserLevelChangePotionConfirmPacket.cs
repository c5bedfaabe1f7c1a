/*
 * Carries a level change potion result: the stack item, a level and experience, skill points, a
 * normal ticket count and its remaining seconds. The code field is called ResultCode, and both
 * IsSuccess and MessageIndex read it.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets
{
  public class UserLevelChangePotionConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS
    }

    public ResultType ResultCode;
    public StackInventoryItem StackInventoryItem;
    public Level Level;
    public Exp Exp;
    public int SkillPoint;
    public int NormalTicketCount;
    public int NormalTicketRemainSec;
    public PacketID ID
    {
      get
      {
        return PacketID.UserLevelChangePotionConfirm;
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
