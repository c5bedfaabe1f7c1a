using System;

namespace ServerLibrary.Packets
{
  public class MultiBattleEliteCoopEndPacket : MultiBattleCoopEndPacket
  {
    public Int64 Score; // 파티 기여 점수.
    public Int64[] ScoreList; //! 0~3번 슬롯 파티원의 점수. 로비 제외 인원에 대해 보냄.
    public int[] ContributionList; //! 0~3번 슬롯 파티원의 기여 점수. 로비 제외 인원에 대해 보냄.
    public Int32 TotalRanking;   //! 전체 순위

    #region IPacket 멤버

    /// <summary>
    /// The base reward fields are sent along with these score lists under this ID.
    /// </summary>
    public override PacketID ID
    {
      get
      {
        return PacketID.MultiBattleEliteCoopEnd;
      }
    }

    #endregion
  }
}
