using System;

namespace ServerLibrary.Packets
{
  public class MultiBattleCoopMemberInfoPacket : IPacket
  {
    public Boolean IsHost; // 플레이별로는 사용하지 않음
    public int spawnIndex; // 자신의 인덱스

    public CreatureInfo[] Members; // 슬롯 0~3을 보냄. 빈 슬롯은 Creature가 null. Creatuer에 스폰 인덱스가 들어있음
    public int TicketCount; // 잔여 티켓 수. 최대치보다 크면 안됨
    public int RemainSec; // 던전 종료까지 필요한 시간. 최대치보다 크면 안됨

    public Gold Gold;
    public Gem Gem;
    public TimeOptionInfo[] TimeOptionInfos;

    #region IPacket 멤버

    /// <summary>
    /// Virtual so that the elite member info packet sends these same fields under its own ID.
    /// </summary>
    public virtual PacketID ID
    {
      get
      {
        return PacketID.MultiBattleCoopMemberInfo;
      }
    }

    #endregion
  }
}
