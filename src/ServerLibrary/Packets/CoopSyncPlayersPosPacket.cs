using System.Reflection.Emit;


namespace ServerLibrary.Packets
{
  /// <summary>
  /// 크롭 모드에서 서버가 보내는 플레이어 위치 동기화 패킷.
  /// </summary>
  public class CoopSyncPlayersPosPacket : IPacket
  {
    #region IPacket 멤버

    /// <summary>
    /// This class declares no fields; only the packet ID is defined here.
    /// </summary>
    public PacketID ID
    {
      get
      {
        return PacketID.CoopSyncPlayersPos;
      }
    }

    #endregion
  }
}
