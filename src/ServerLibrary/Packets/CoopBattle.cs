/*
 * Start request and confirm for a coop battle. The request names a map, an opponent, a room and
 * bless flags. The confirm returns a result, a match room and a hall-of-fame rank.
 */
using System;


namespace ServerLibrary.Packets
{
    #region [ INPUT ]

  public class CoopBattleStartRequestPacket : AbstractRequestPacket, IPacket
  {
    public MapID MapID;
    public UserID OpponentID;
    public Int32 RoomID;
    public Boolean[] UsingBless;
    public Boolean UseNormalTicket;

    /// <summary>
    /// UseNormalTicket is not a parameter, so it keeps its default false unless assigned after
    /// construction.
    /// </summary>
    public CoopBattleStartRequestPacket(MapID mapID, UserID opponentID, Int32 roomID, Boolean[] usingBless)
    {
      MapID = mapID;
      OpponentID = opponentID;
      RoomID = roomID;
      UsingBless = usingBless;
    }

    public CoopBattleStartRequestPacket()
    {
    }

    public PacketID ID
    {
      get
      {
        return PacketID.CoopBattleStartRequest;
      }
    }
  }

    #endregion

    #region [ OUTPUT ]

  public class CoopBattleStartConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS = 0,
    }

    public ResultType Result;
    public Int32 MatchRoomID;
    public Int32 HallOfFameRank;

    public CoopBattleStartConfirmPacket(ResultType result, Int32 matchRoomID, Int32 hallOfFameRank)
    {
      Result = result;
      MatchRoomID = matchRoomID;
      HallOfFameRank = hallOfFameRank;
    }

    public CoopBattleStartConfirmPacket()
    {
    }

    #region IPacket 멤버

    public PacketID ID
    {
      get
      {
        return PacketID.CoopBattleStartConfirm;
      }
    }

    public bool IsSuccess
    {
      get
      {
        // True only when Result is SUCCESS (0).
        return (Result == ResultType.SUCCESS);
      }
    }

    public int MessageIndex
    {
      get
      {
        // Casts Result to Int32, so SUCCESS yields message index 0.
        return (Int32)Result;
      }
    }

    #endregion
  }

    #endregion
}
