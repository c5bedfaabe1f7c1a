/*
 * Response with a ResultType, a Gold value and RewardGold; IsSuccess tests Result against SUCCESS,
 * and MessageIndex returns Result as an int.
 */
namespace ServerLibrary.Packets
{
    public class RestRewardForMaxLevelConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public RestRewardForMaxLevelConfirmPacket.ResultType Result;
        public Gold Gold;
        public Gold RewardGold;

        public RestRewardForMaxLevelConfirmPacket()
        {
        }

        public PacketID ID
        {
            get
            {
                return PacketID.RestRewardForMaxLevelConfirm;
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
        /// SUCCESS is 0, so a default-constructed packet reports success with MessageIndex 0.
        /// </summary>
        public enum ResultType : int
        {
            SUCCESS,
        }
    }
}
