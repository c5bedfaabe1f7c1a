using System.Reflection.Emit;


namespace ServerLibrary.Packets
{
  /// <summary>
  /// 크롭 모드에서 클라가 레벨을 클리어하면 쏴주는 패킷.
  /// </summary>
  public class CoopLevelClearPacket : IPacket
  {
    #region IPacket 멤버

    /// <summary>
    /// This class declares no fields; receiving the ID is the whole message.
    /// </summary>
    public PacketID ID
    {
      get
      {
        return PacketID.CoopLevelClear;
      }
    }

    #endregion
  }
}
