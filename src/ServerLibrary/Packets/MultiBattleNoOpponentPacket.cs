namespace ServerLibrary.Packets
{
  // 해당 코드는 자동 생성되었습니다.
  public class MultiBattleNoOpponentPacket : IPacket
  {
    /// <summary>
    /// 패킷 ID
    /// </summary>
    public PacketID ID
    {
      // This class declares no fields; the ID alone reports that no opponent was found.
      get
      {
        return PacketID.MultiBattleNoOpponent;
      }
    }
  }
}
