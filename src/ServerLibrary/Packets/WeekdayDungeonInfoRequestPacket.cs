/*
 * Request for weekday dungeon information, carrying nothing beyond its packet ID.
 */
namespace ServerLibrary.Packets
{
	public class WeekdayDungeonInfoRequestPacket : AbstractRequestPacket, IPacket
	{
#region IPacket member
        public PacketID ID
        {
            get { return PacketID.WeekdayDungeonInfoRequest; }
        }
#endregion
	}
}
