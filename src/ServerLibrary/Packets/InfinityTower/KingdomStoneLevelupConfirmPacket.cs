/*
 * Carries a kingdom stone level-up result together with an item level and an item experience.
 * IsSuccess tests Result against SUCCESS, and MessageIndex is Result as an int, which is 0 for
 * success.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets.InfinityTower
{
    public class KingdomStoneLevelupConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType
        {
            SUCCESS
        }

        public ResultType Result;

        public ItemLevel ItemLevel;
        public ItemExp ItemExp;
        public PacketID ID
        {
            get { return PacketID.KingdomStoneLevelupConfirm; }
        }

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
