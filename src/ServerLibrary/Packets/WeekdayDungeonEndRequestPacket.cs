/*
 * Request sent when a weekday dungeon ends, carrying whether it was cleared, the gold earned, the
 * battle result and the play time in seconds. The parameterless constructor leaves all fields at
 * their defaults.
 */
using Assets.Script.Engine;

namespace ServerLibrary.Packets
{
    public class WeekdayDungeonEndRequestPacket : AbstractRequestPacket, IPacket
	{
        public bool IsClear;
        public Gold Gold;
        public BattleResult BattleResult;
        public int PlayTimeSec;

        public WeekdayDungeonEndRequestPacket(bool isClear, Gold gold, BattleResult battleResult, int playTimeSec)
        {
            IsClear = isClear;
            Gold = gold;
            BattleResult = battleResult;
            PlayTimeSec = playTimeSec;
        }

        public WeekdayDungeonEndRequestPacket()
        {
        }

#region IPacket member
        public PacketID ID
        {
            get { return PacketID.WeekdayDungeonEndRequest; }
        }
#endregion
	}
}
