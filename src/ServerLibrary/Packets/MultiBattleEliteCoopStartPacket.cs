/*
 * Elite coop start packet: has no fields, only its packet ID.
 */
namespace ServerLibrary.Packets
{
  public class MultiBattleEliteCoopStartPacket : IPacket
  {
    #region IPacket 멤버

    public PacketID ID
    {
      get
      {
        return PacketID.MultiBattleEliteCoopStart;
      }
    }

    #endregion
  }
}
