/*
 * The client's report of a finished battle: whether the stage was cleared, exp and gold won,
 * counts of caught monsters by class, whether a golden toad was caught, play time in seconds and a
 * battle result.
 */
using Assets.Script.Engine;

namespace ServerLibrary.Packets
{
    public class BattleEndRequestPacket : AbstractRequestPacket, IPacket
    {
        /// <summary>
        /// One class ID paired with how many of that class were caught; the constructor sets both.
        /// </summary>
        public struct CatchMonster
        {
            public int ClassID;
            public int Count;

            public CatchMonster(int classID, int count)
            {
                ClassID = classID;
                Count = count;
            }
        }

        public bool IsStageCleared;
        public Exp WinExp;
        public CatchMonster[] CatchMonsters;
        public Gold Gold;

        public bool CatchGoldenToad;

        public int PlayTimeSec;
        public BattleResult BattleResult;

        /// <summary>
        /// Stores the caller's CatchMonsters array reference as it is, without copying it.
        /// </summary>
        public BattleEndRequestPacket(bool isStageCleared, Exp winExp, Gold gold, CatchMonster[] catchMonsters, bool catchGoldenToad, int playTimeSec, BattleResult battleResult)
        {
            IsStageCleared = isStageCleared;
            WinExp = winExp;
            Gold = gold;
            CatchMonsters = catchMonsters;
            CatchGoldenToad = catchGoldenToad;
            PlayTimeSec = playTimeSec;
            BattleResult = battleResult;
        }

        public BattleEndRequestPacket() { }

        public PacketID ID { get { return PacketID.BattleEndRequest; } }
    }
}
