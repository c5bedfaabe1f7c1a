/*
 * Answers a ticket purchase with a result code, the remaining and maximum ticket counts, the
 * accumulated gem use count, and the player's remaining gold and gems.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    internal class ExtinctTicketAddConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0,
        }
        public ExtinctTicketAddConfirmPacket.ResultType Result;

        public int RemainTicketCount;

        public int MaxTicketCount;

        public int AccExtinctGemUseCount;

        public Gold RemainGold;
        public Gem RemainGem;

        public ExtinctTicketAddConfirmPacket()
        {}

        #region IPacket implementation

        public PacketID ID
        {
            get { return PacketID.ExtinctTicketAddConfirm; }
        }
        /// <summary>
        /// True only when Result equals SUCCESS (0), the enum default. MessageIndex hands the same
        /// code back as an int.
        /// </summary>
        public bool IsSuccess
        {
            get { return Result == ResultType.SUCCESS; }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }
        #endregion
    }
}
