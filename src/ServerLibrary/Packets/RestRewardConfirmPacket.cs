/*
 * Response holding a ResultType plus updated level, exp, skill points, gold, gems, ticket state
 * and mail infos. IsSuccess is true only when Result is SUCCESS, and MessageIndex exposes the raw
 * result number.
 */
namespace ServerLibrary.Packets
{
    public class RestRewardConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public RestRewardConfirmPacket.ResultType Result;
        public Level Level;
        public Exp Exp;
        public int SkillPoint;
        public Gold Gold;
        public Gem Gem;
        public int NormalTicketCount;
        public int NormalTicketRemainSec;
        public MailBoxInfo[] MailBoxInfos;
        public Exp RewardExp; // 보상으로 획득한 경험치

        public RestRewardConfirmPacket()
        {
        }

        public PacketID ID
        {
            get
            {
                return PacketID.RestRewardConfirm;
            }
        }
        
        public bool IsSuccess
        {
            get
            {
                return this.Result == ResultType.SUCCESS;
            }
        }

        public int MessageIndex
        {
            get
            {
                return ( int ) Result;
            }
        }

        /// <summary>
        /// SUCCESS is 0, so a zero result reads as success, and any other value cast into Result
        /// reads as failure with that value as MessageIndex.
        /// </summary>
        public enum ResultType : int
        {
            SUCCESS,
        }
    }
}
