/*
 * Creature creation: the request sends a class ID and a name. The confirm returns the result, the
 * new creature's info, the remaining gold and mail. The confirm declares only IPacket, though it
 * defines IsSuccess and MessageIndex.
 */
using System;

namespace ServerLibrary.Packets
{
  public class CreateCreatureRequestPacket : AbstractRequestPacket, IPacket
  {
    public ClassID ClassID;
    public String CreatureName;

    public CreateCreatureRequestPacket()
    {
    }

    #region IPacket 멤버

    public PacketID ID
    {
      get
      {
        return PacketID.CreateCreatureRequest;
      }
    }

    #endregion
  }

  public class CreateCreatureConfirmPacket : IPacket
  {
    #region Enum

    public enum ResultType
    {
      SUCCESS = 0,
    }

    #endregion

    #region 멤버 필드

    public ResultType Result;

    public CreatureInfo CreatureInfo;

    public Gold RemainGold;

    public MailBoxInfo[] MailBoxInfos;

    #endregion

    #region 프로퍼티

    public PacketID ID
    {
      get
      {
        return PacketID.CreateCreatureConfirm;
      }
    }

    public bool IsSuccess
    {
      get
      {
        // True only for SUCCESS (0). MessageIndex returns the same value as int, so success is 0.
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

    #endregion
  }
}
