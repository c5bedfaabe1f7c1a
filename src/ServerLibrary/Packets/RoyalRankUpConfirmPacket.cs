namespace ServerLibrary.Packets
{
    /// <summary>
    /// Returns the new rank and its remaining experience.
    /// </summary>
    public class RoyalRankUpConfirmPacket : IPacket
    {
        public ResultType Result;
        public int RoyalRank;
        public long RoyalRankExp;

        public RoyalRankUpConfirmPacket()
        {
        }

        public PacketID ID
        {
            get
            {
                return PacketID.RoyalRankUpConfirm;
            }
        }

        public enum ResultType : int
        {
            SUCCESS,
        }
    }
}
