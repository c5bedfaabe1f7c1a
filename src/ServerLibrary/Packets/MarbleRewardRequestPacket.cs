/*
 * Marble reward request with no fields of its own; only its packet ID, MarbleRewardRequest, sets
 * it apart.
 */
namespace ServerLibrary.Packets
{
    /// <summary>
    /// 마블 보상을 요청합니다.
    /// </summary>
    public class MarbleRewardRequestPacket : AbstractRequestPacket, IPacket
    {

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.MarbleRewardRequest; }
        }

        #endregion
    }
}
