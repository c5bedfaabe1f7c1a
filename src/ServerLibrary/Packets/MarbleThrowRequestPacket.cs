/*
 * Request to throw the marble dice. It declares no fields, only the packet ID MarbleThrowRequest,
 * on top of AbstractRequestPacket.
 */
namespace ServerLibrary.Packets
{
    /// <summary>
    /// 마블의 주사위를 던집니다.
    /// </summary>
    public class MarbleThrowRequestPacket : AbstractRequestPacket, IPacket
    {

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.MarbleThrowRequest; }
        }

        #endregion
    }
}
