/*
 * Response with only a ResultType; IsSuccess compares it with SUCCESS, and MessageIndex returns it
 * as an int.
 */
namespace ServerLibrary.Packets
{
    public class SecessionConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public ResultType Result;
        
        public SecessionConfirmPacket()
        {
        }

        public PacketID ID
        {
            get
            {
                return PacketID.SecessionConfirm;
            }
        }

        public bool IsSuccess
        {
            get
            {
                return this.Result == ResultType.SUCCESS;
            }
        }

        public int MessageIndex
        {
            get
            {
                return ( int ) Result;
            }
        }

        /// <summary>
        /// SUCCESS is 0, so the default Result already reads as success.
        /// </summary>
        public enum ResultType : int
        {
            SUCCESS,
        }

        /// <summary>
        /// The name RESULT for the ResultType values that some callers use.
        /// </summary>
        public static class RESULT
        {
            /// <summary>
            /// A const alias of ResultType.SUCCESS, so comparing Result with it matches IsSuccess.
            /// </summary>
            public const ResultType SUCCESS = ResultType.SUCCESS;
        }
    }
}
