/*
 * Request to start a weekday dungeon on a given map, with an array of bless flags. The
 * parameterless constructor leaves MapID at its default and UsingBless null.
 */
namespace ServerLibrary.Packets
{
	public class WeekdayDungeonStartRequestPacket : AbstractRequestPacket, IPacket
	{
        public MapID MapID;
        public bool[] UsingBless;

        public WeekdayDungeonStartRequestPacket(MapID mapID,bool[] usingBless)
        {
            this.MapID = mapID;
            this.UsingBless = usingBless;
        }

        public WeekdayDungeonStartRequestPacket()
        {
        }

#region IPacket member
		public PacketID ID
		{
			get { return PacketID.WeekdayDungeonStartRequest; }
		}
#endregion
	}
}
