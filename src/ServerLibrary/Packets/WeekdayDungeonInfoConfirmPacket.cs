/*
 * Server reply listing per-weekday dungeon entries. Result 0 means success, and MessageIndex gives
 * the result as a number.
 */
namespace ServerLibrary.Packets
{
    public class WeekdayDungeonInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType
        {
            SUCCESS = 0,
        }
        public ResultType Result;

        public WeekdayDungeonInfo[] WeekdayDungeonInfos;

#region IPacket member
        public PacketID ID
        {
            get { return PacketID.WeekdayDungeonInfoConfirm; }
        }
#endregion

#region ISuccessCheckPacket member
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

    /// <summary>
    /// Pairs a weekday with a count. The count is a byte, so it ranges from 0 to 255.
    /// </summary>
    public struct WeekdayDungeonInfo
    {
        public WeekdayType WeekdayType;
        public byte Count;

        public WeekdayDungeonInfo(WeekdayType weekdayType, byte count)
        {
            WeekdayType = weekdayType;
            Count = count;
        }
    }
}
