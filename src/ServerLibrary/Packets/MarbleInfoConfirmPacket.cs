/*
 * Server reply to a marble info request, carrying a result code, marble points, the MarbleID
 * value, the current position and a reward count. IsSuccess and MessageIndex both derive from
 * Result.
 */
namespace ServerLibrary.Packets
{
    /// <summary>
    /// 마블 게임 정보 확인
    /// </summary>
    public class MarbleInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        /// <summary>
        /// SUCCESS is the only member and has value 0, so MessageIndex is 0 whenever IsSuccess is
        /// true.
        /// </summary>
        public enum ResultType : int
        {
            SUCCESS,
        }

        //필드
        public ResultType   Result;
        public int          MarblePoint;
        public int          MarbleID;
        public int          CurrentPosition;
        public byte         RewardCount;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.MarbleInfoConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            get { return (this.Result == ResultType.SUCCESS); }
        }
        public int MessageIndex
        {
            get { return (int)Result; }
        }

        #endregion
    }
}
