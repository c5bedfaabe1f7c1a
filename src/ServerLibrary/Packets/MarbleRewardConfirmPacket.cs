/*
 * Server reply to a marble reward request, carrying a result code, a reward count and an array of
 * MailBoxInfo entries; success is read from Result.
 */
namespace ServerLibrary.Packets
{
    /// <summary>
    /// 마블 보상 데이터
    /// </summary>
    public class MarbleRewardConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS,
        }

        //필드
        public ResultType       Result;
        public byte             RewardCount;
        /// <summary>
        /// Held as received; nothing here ties its length to RewardCount.
        /// </summary>
        public MailBoxInfo[]    MailBoxInfos;
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.MarbleRewardConfirm; }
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
