namespace ServerLibrary.Packets
{
    /// <summary>
    /// RemainGem is the gem balance left after paying for the revive.
    /// </summary>
    public class BattleReviveConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            Success = 0
        }

        /// <summary>
        /// The name ResultCode for the ResultType values that some callers use.
        /// </summary>
        public static class ResultCode
        {
            public const ResultType OK = ResultType.Success;
        }

        /// <summary>
        /// The name ResultKind for the ResultType values that some callers use.
        /// </summary>
        public static class ResultKind
        {
            public const ResultType Success = ResultType.Success;
        }

        public ResultType Result;

        public Gem RemainGem;

        public PacketID ID { get { return PacketID.BattleReviveConfirm; } }
        public bool IsSuccess { get { return Result == ResultType.Success; } }
        public int MessageIndex { get { return (int)Result; } }
    }
}
