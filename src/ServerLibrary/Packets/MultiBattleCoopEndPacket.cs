using System;
using Assets.Script.Common;

namespace ServerLibrary.Packets
{
  public class MultiBattleCoopEndPacket : IPacket
  {
    public MultiBattleResult Result;
    public int VictoryCount;
    public int DefeatCount;
    public int WinningStreak;

    public CoopRewardItemPlayerInfo[] CoopRewardItemPlayerInfos;

    public Level Level;
    public Exp Exp;
    public int SkillPoint;
    public int TicketCount; // 티켓 잔량
    public int RemainSec; // 코리전에서 차감된 시간
    public int RestSeconds;
    public StackInventoryItem PotionStackItem;
    public StackInventoryItem PotionStackItem2;

    // 이후는 모두 전투 보상.
    public Gold TotalGold;
    public Gem TotalGem;
    // 외부에는 Honor로 표시됨
    public int TotalHonorPoint;
    public GachaResult[] RewardGachaResults;


    // 이후는 새로 발생했거나 변경된 정보. 같은 타입이라도 중복될 수 있음.
    public InventoryItem[] InventoryItems;
    public StackInventoryItem[] StackInventoryItems;


    public MailBoxInfo[] MailBoxInfos; // 우편이 배송되었습니다


    public Int32 Ranking;   //! 전체 순위
    public Int32 Contribution;  //! 내 순위 
    public Int64 Damage;  //! 내가 입힌 총 데미지
    public Int64 TotalDamage;  //! 파티가 입힌 총 데미지
    public Boolean WithPlayGuildMember;  //! 같이 플레이한 길드원이 한명이라도 있었는지 여부
    #region IPacket 멤버

    /// <summary>
    /// Virtual so that MultiBattleEliteCoopEndPacket reuses every reward field here while reporting
    /// its own ID.
    /// </summary>
    public virtual PacketID ID
    {
      get
      {
        return PacketID.MultiBattleCoopEnd;
        
      }

    }

    #endregion

    
    public struct CoopRewardItemInfo
    {
      public NetID NetID;

      public InventoryItem InventoryItem;
      public StackInventoryItem StackInventoryItem;
    }

    /// <summary>
    /// Pairs a gacha result with a NetID, so each reward is matched to the creature that earned it.
    /// </summary>
    public struct CoopRewardItemPlayerInfo
    {
      public NetID NetID;

      public GachaResult GachaResult;
    }
  }
}
