/*
 * Server reply to a marble dice throw, carrying a result code, a Position value, marble points and
 * MailBoxInfo entries. IsSuccess is true only for ResultType.SUCCESS.
 */
namespace ServerLibrary.Packets
{
    /// <summary>
    /// 마블 데이터
    /// </summary>
    public class MarbleThrowConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS,
        }

        //필드
        public ResultType       Result;
        public int              Position;
        public int              MarblePoint;
        public MailBoxInfo[]    MailBoxInfos;
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.MarbleThrowConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            get { return (this.Result == ResultType.SUCCESS); }
        }
        /// <summary>
        /// Result cast to int, which is 0 for SUCCESS.
        /// </summary>
        public int MessageIndex
        {
            get { return (int)Result; }
        }

        #endregion
    }
}
