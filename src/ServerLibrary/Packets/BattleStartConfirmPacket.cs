/*
 * Reply to a battle start, carrying drops rolled ahead of time for bosses, semi-bosses and a
 * golden toad, plus ticket state, currencies and time options. Only result 0 counts as success,
 * and the result doubles as the message index.
 */
namespace ServerLibrary.Packets
{
    public class BattleStartConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0
        }

        public ResultType Result;

        public GachaResult[] BossDropItemIDs;
        public GachaResult[] SemiBossDropItemIDs;
        public GachaResult GoldenToadDropInfo;

        public bool GoldenToad;

        public int TicketCount;
        public int RemainSec;

        public Gold Gold;

        public Gem Gem;

        public TimeOptionInfo[] TimeOptionInfos;

        public PacketID ID { get { return PacketID.BattleStartConfirm; } }
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        public int MessageIndex { get { return (int)Result; } }
    }
}
