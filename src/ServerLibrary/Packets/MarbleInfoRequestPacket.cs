/*
 * Marble info request that adds no fields; only its packet ID, MarbleInfoRequest, distinguishes it
 * on top of AbstractRequestPacket.
 */
namespace ServerLibrary.Packets
{
    /// <summary>
    /// 마블 게임 정보를 열람합니다.
    /// </summary>
    public class MarbleInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.MarbleInfoRequest; }
        }

        #endregion
    }
}
