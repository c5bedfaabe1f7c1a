/*
 * Answers an extinct stage check with a result code, the remaining and maximum ticket counts, and
 * the accumulated gem use count.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    internal class ExtinctStageCheckConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0,
        }
        public ExtinctStageCheckConfirmPacket.ResultType Result;

        public int RemainTicketCount;

        public int MaxTicketCount;

        public int AccumulatedGemUseCount;

        public ExtinctStageCheckConfirmPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.ExtinctStageCheckConfirm; }
        }
        /// <summary>
        /// SUCCESS is 0, the enum default, so a new packet reports success until Result is set.
        /// MessageIndex returns the same code as an int.
        /// </summary>
        public bool IsSuccess
        {
            get { return Result == ResultType.SUCCESS; }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }
    }
}
