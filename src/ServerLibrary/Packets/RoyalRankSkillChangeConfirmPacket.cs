namespace ServerLibrary.Packets
{
    /// <summary>
    /// Result and the skill index now in effect.
    /// </summary>
    public class RoyalRankSkillChangeConfirmPacket : IPacket
    {
        public ResultType Result;
        public sbyte RoyalRankSkillIndex;

        public RoyalRankSkillChangeConfirmPacket()
        {
        }

        public PacketID ID
        {
            get
            {
                return PacketID.RoyalRankSkillChangeConfirm;
            }
        }

        public enum ResultType : int
        {
            SUCCESS,
        }
    }
}
