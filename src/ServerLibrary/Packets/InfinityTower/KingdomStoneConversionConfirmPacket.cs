/*
 * Carries the outcome of a kingdom stone conversion: a result code, an item level, an item
 * experience and a list of item IDs. IsSuccess compares Result with SUCCESS, and MessageIndex is
 * Result cast to int, so success maps to 0.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets.InfinityTower
{
    public class KingdomStoneConversionConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType
        {
            SUCCESS
        }

        public ResultType Result;

        public ItemLevel ItemLevel;
        public ItemExp ItemExp;

        public ItemID[] ItemIDs;

        public PacketID ID
        {
            get { return PacketID.KingdomStoneConversionConfirm; }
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
