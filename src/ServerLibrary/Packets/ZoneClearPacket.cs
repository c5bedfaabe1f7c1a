/*
 * Packet carrying nothing beyond its ZoneClear packet ID.
 */
namespace ServerLibrary.Packets
{
    public class ZoneClearPacket : IPacket
    {
        #region IPacket member
        public PacketID ID
        {
            get { return PacketID.ZoneClear; }
        }
        #endregion
    }
}
