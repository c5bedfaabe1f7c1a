/*
 * Per-member warfare tally: NetID, user kills, tank kills and relic skill count.
 */
namespace ServerLibrary.Packets
{
	public struct WarfareMemberScore
    {
        public NetID NetID;
        public int UserKillCount;
        public int TankKillCount;
        public int RelicSkillCount;
    }
}
