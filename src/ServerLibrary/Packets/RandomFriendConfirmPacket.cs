/*
 * Returns random friend candidates as RandomFriendInfo entries, along with a ResultType code.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class RandomFriendConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0,
        }
        public RandomFriendConfirmPacket.ResultType Result;

        public RandomFriendInfo[] RandomFriendInfos;

        public RandomFriendConfirmPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.RandomFriendConfirm; }
        }
        /// <summary>
        /// True only for SUCCESS (0), the default. MessageIndex passes Result on as an int.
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
