/*
 * Pairs a MultiBattleResult with a RankingBattleResult in one end-of-battle packet; no logic of
 * its own.
 */
using Assets.Script.Common;

namespace ServerLibrary.Packets
{
    public class MultiBattlePvpLeagueEndPacket : IPacket
    {
        public MultiBattleResult Result;
        public RankingBattleResult RankingBattleResult;

        public MultiBattlePvpLeagueEndPacket()
        {
        }

        public PacketID ID { get { return PacketID.MultiBattlePvpLeagueEnd; } }
    }
}
