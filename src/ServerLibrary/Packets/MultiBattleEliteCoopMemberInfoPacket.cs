/*
 * Elite variant of the coop member-info packet; it keeps all inherited fields and changes only the
 * ID.
 */
namespace ServerLibrary.Packets
{
  public class MultiBattleEliteCoopMemberInfoPacket : MultiBattleCoopMemberInfoPacket
  {
    #region IPacket 멤버

    public override PacketID ID
    {
      get
      {
        return PacketID.MultiBattleEliteCoopMemberInfo;
      }
    }

    #endregion
  }
}
