/*
 * Bundles the battle result, per-NetID scores, gold, stone HP, times, stack items and ranking
 * figures into one packet; it adds no logic of its own.
 */
using Assets.Script.Common;

namespace ServerLibrary.Packets
{
    public class MultiBattleDefenceEndPacket : IPacket
    {
        /// <summary>
        /// One score entry per NetID; as a struct, each array element holds its values inline.
        /// </summary>
        public struct DefenceModeRanking
        {
            public NetID NetID;
            public long Score;
        }

        public MultiBattleResult Result;
        public DefenceModeRanking[] DefenceModeRankings;
        public int StrategyPoint;
        public Gold Gold;
        /// <summary>
        /// A byte, limited to 0 through 255.
        /// </summary>
        public byte StoneHP;
        public int RestSeconds;

        public StackInventoryItem PotionStackItem;
        public StackInventoryItem PotionStackItem2;
        public int Ranking;
        public long RankScore;
        public int playTime;
        public int MapGrade;
        public RankerDefenceModeInfo[] RankerDefenceModeInfos;
        public long EndTime;
        public bool WithPlayGuildMember;

        public StackInventoryItem RewardStackInventoryItem;

        public MultiBattleDefenceEndPacket()
        {
        }

        public PacketID ID { get { return PacketID.MultiBattleDefenceEnd; } }
    }
}
