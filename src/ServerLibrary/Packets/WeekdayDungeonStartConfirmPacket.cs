/*
 * Server reply to starting a weekday dungeon, carrying gold, gems and time option info. IsSuccess
 * holds only when Result is 0, and MessageIndex returns the result as a number.
 */
namespace ServerLibrary.Packets
{
	public class WeekdayDungeonStartConfirmPacket : IPacket, ISuccessCheckPacket
	{
        public enum ResultType
        {
            SUCCESS = 0,
        }
        public ResultType Result;

        public Gold Gold;
        public Gem Gem;
        public TimeOptionInfo[] TimeOptionInfos;

#region IPacket member
		public PacketID ID
		{
			get { return PacketID.WeekdayDungeonStartConfirm; }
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
}
