/*
 * Response with a ResultType, the rank as an int and its exp as a long; it has no IsSuccess
 * property, so success is read by comparing Result.
 */
namespace ServerLibrary.Packets
{
    public class RoyalRankUpConfirmPacket : IPacket
    {
        public ResultType Result;
        public int RoyalRank;
        public long RoyalRankExp;

        public RoyalRankUpConfirmPacket()
        {
        }

        public PacketID ID
        {
            get
            {
                return PacketID.RoyalRankUpConfirm;
            }
        }

        public enum ResultType : int
        {
            SUCCESS,
        }

        /// <summary>
        /// The name eResultCode for the ResultType values that some callers use.
        /// </summary>
        public static class eResultCode
        {
            /// <summary>
            /// A const alias of SUCCESS, which is 0.
            /// </summary>
            public const ResultType ResultCode_Success = ResultType.SUCCESS;
        }
    }
}
