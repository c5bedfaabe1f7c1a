/*
 * Elite coop battle packets: four requests (start, info, friend score, map IDs) and a confirm for
 * each. The start request matches the plain coop one plus an InfoTime value. The start confirm
 * derives success from Result. The info and map-ID confirms report success with index -1 whatever
 * their Result holds, and the friend-score confirm uses a Boolean.
 */
using System;


namespace ServerLibrary.Packets
{
    #region [ INPUT ]

  public class CoopEliteBattleStartRequestPacket : AbstractRequestPacket, IPacket
  {
    public MapID MapID;
    public UserID OpponentID;
    public Int32 RoomID;
    public Boolean[] UsingBless;
    public Boolean UseNormalTicket;
    public Int64 InfoTime;

    /// <summary>
    /// Sets InfoTime but not UseNormalTicket, which stays false until assigned separately.
    /// </summary>
    public CoopEliteBattleStartRequestPacket(MapID mapID, UserID opponentID, Int32 roomID,
      Boolean[] usingBless, Int64 infoTime)
    {
      MapID = mapID;
      OpponentID = opponentID;
      RoomID = roomID;
      UsingBless = usingBless;
      InfoTime = infoTime;
    }

    public CoopEliteBattleStartRequestPacket()
    {
    }

    public PacketID ID
    {
      get { return PacketID.CoopEliteBattleStartRequest; }
    }
  }

  /// <summary>
  /// Carries no fields, only its packet ID.
  /// </summary>
  public class CoopEliteBattleInfoRequestPacket : AbstractRequestPacket, IPacket
  {
    public PacketID ID
    {
      get { return PacketID.CoopEliteBattleInfoRequest; }
    }
  }

  public class CoopEliteBattleFriendScoreRequestPacket : AbstractRequestPacket, IPacket
  {
    public PacketID ID
    {
      get { return PacketID.CoopEliteBattleFriendScoreRequest; }
    }
  }

  public class CoopEliteBattleMapIDRequestPacket : AbstractRequestPacket, IPacket
  {
    public PacketID ID
    {
      get { return PacketID.CoopEliteBattleMapIDRequest; }
    }
  }

    #endregion

    #region [ OUTPUT ]

  public class CoopEliteBattleStartConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS = 0,
    }

    public ResultType Result;
    public Int32 MatchRoomID;
    public Int32 HallOfFameRank;

    public CoopEliteBattleStartConfirmPacket(ResultType result, Int32 matchRoomID, Int32 hallOfFameRank)
    {
      Result = result;
      MatchRoomID = matchRoomID;
      HallOfFameRank = hallOfFameRank;
    }

    public CoopEliteBattleStartConfirmPacket()
    {
    }

    #region IPacket 멤버

    public PacketID ID
    {
      get
      {
        return PacketID.CoopEliteBattleStartConfirm;
      }
    }

    #endregion
    public bool IsSuccess
    {
      get
      {
        // True only for SUCCESS (0). MessageIndex below returns the same Result as Int32.
        return (Result == ResultType.SUCCESS);
      }
    }

    public int MessageIndex
    {
      get
      {
        return (Int32)Result;
      }
    }
  }

  public class CoopEliteBattleInfoConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS = 0,
    }

    /// <summary>
    /// Not read by IsSuccess or MessageIndex in this class.
    /// </summary>
    public ResultType Result;
    public MapID[] MapIDs;
    public Int64 RankScore;
    public Int32 Ranking;
    public Int32 WinCount;
    public Boolean IsReward;
    public EliteRaidRankerInfo[] RankerInfos;
    public Int32 TotalUserCount;
    public Int32 TicketCount;
    public Int64 InfoTime;

    #region IPacket 멤버

    public PacketID ID
    {
      get { return PacketID.CoopEliteBattleInfoConfirm; }
    }

    #endregion

    public bool IsSuccess
    {
      get
      {
        // Returns true without looking at Result, so every info confirm is treated as successful.
        return true;
      }
    }

    public int MessageIndex
    {
      get
      {
        // Fixed at -1 rather than derived from Result, unlike the start confirm, where success
        // maps to 0.
        return -1;
      }
    }
  }

  public class CoopEliteBattleFriendScoreConfirmPacket : IPacket, ISuccessCheckPacket
  {
    /// <summary>
    /// IsSuccess returns this flag directly. This class has no ResultType enum.
    /// </summary>
    public Boolean Success;
    public EliteRaidRankerInfo[] FriendRankerInfos;

    #region IPacket 멤버

    public PacketID ID
    {
      get { return PacketID.CoopEliteBattleFriendScoreConfirm; }
    }

    #endregion

    public bool IsSuccess
    {
      get
      {
        return Success;
      }
    }

    public int MessageIndex
    {
      get
      {
        // Stays -1 whether Success is true or false.
        return -1;
      }
    }
  }

  public class CoopEliteBattleMapIDConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS = 0
    }

    public ResultType Result;
    public MapID[] MapIDs;

    #region IPacket 멤버

    public PacketID ID
    {
      get { return PacketID.CoopEliteBattleMapIDConfirm; }
    }

    #endregion

    public bool IsSuccess
    {
      get
      {
        // Like the info confirm, always true; Result is not consulted.
        return true;
      }
    }

    public int MessageIndex
    {
      get
      {
        // Constant -1, whatever Result holds.
        return -1;
      }
    }
  }

    #endregion
}
