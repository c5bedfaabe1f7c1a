using System.Reflection.Emit;

namespace ServerLibrary.Packets
{
  /// <summary>
  /// 크롭 모드에서 호스트가 바뀔 때 서버가 쏴주는 패킷.
  /// </summary>
  public class CoopChangeHostPacket : IPacket
  {
    #region IPacket 멤버

    /// <summary>
    /// This class declares no fields; the packet ID alone signals the host change.
    /// </summary>
    public PacketID ID
    {
      get
      {
        return PacketID.CoopChangeHost;
      }
    }

    #endregion
  }
}
