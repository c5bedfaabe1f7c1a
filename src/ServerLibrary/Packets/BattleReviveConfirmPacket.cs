namespace ServerLibrary.Packets
{
    /// <summary>
    /// RemainGem is the gem balance left after paying for the revive.
    /// </summary>
    public class BattleReviveConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            Success = 0
        }

        public ResultType Result;

        public Gem RemainGem;

        public PacketID ID { get { return PacketID.BattleReviveConfirm; } }
        public bool IsSuccess { get { return Result == ResultType.Success; } }
        public int MessageIndex { get { return (int)Result; } }
    }
}
