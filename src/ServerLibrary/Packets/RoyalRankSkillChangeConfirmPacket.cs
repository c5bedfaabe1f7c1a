/*
 * Response with a ResultType and the resulting sbyte skill index; unlike the ISuccessCheckPacket
 * responses, it has no IsSuccess or MessageIndex, so success is read from Result directly.
 */
namespace ServerLibrary.Packets
{
    public class RoyalRankSkillChangeConfirmPacket : IPacket
    {
        public ResultType Result;
        public sbyte RoyalRankSkillIndex;

        public RoyalRankSkillChangeConfirmPacket()
        {
        }

        public PacketID ID
        {
            get
            {
                return PacketID.RoyalRankSkillChangeConfirm;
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
            /// A const alias of SUCCESS (0), so it compares equal to Result on success.
            /// </summary>
            public const ResultType ResultCode_Success = ResultType.SUCCESS;
        }
    }
}
