/*
 * Reports whether a free-for-all start succeeded, as a single ResultType code.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FreeForAllStartConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0,
        }
        public FreeForAllStartConfirmPacket.ResultType Result;

        public FreeForAllStartConfirmPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.FreeForAllStartConfirm; }
        }
        /// <summary>
        /// True only for SUCCESS (0). MessageIndex returns the same value cast to int, so a
        /// successful packet reports 0.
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
