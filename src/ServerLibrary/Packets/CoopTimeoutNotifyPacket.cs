namespace ServerLibrary.Packets
{
  /// <summary>
  /// 코탑 타임 아웃
  /// </summary>
  public class CoopTimeoutNotifyPacket : IPacket
  {
    /// <summary>
    /// This class declares no fields; the ID alone reports the timeout.
    /// </summary>
    public PacketID ID
    {
      get
      {
        return PacketID.CoopTimeoutNotify;
      }
    }
  }
}
