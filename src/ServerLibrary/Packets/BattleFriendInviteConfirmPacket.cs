/*
 * Reports the outcome of a battle invite as one ResultType code. IsSuccess and MessageIndex both
 * derive from that single Result field.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class BattleFriendInviteConfirmPacket : IPacket,  ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0,
        }
        public BattleFriendInviteConfirmPacket.ResultType Result;

        public BattleFriendInviteConfirmPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.BattleFriendInviteConfirm; }
        }
        /// <summary>
        /// True only when Result is SUCCESS (0), which is also the enum default, so a freshly built
        /// packet reads as successful.
        /// </summary>
        public bool IsSuccess
        {
            get { return Result == ResultType.SUCCESS; }
        }

        /// <summary>
        /// Casts Result to int, so SUCCESS yields 0.
        /// </summary>
        public int MessageIndex
        {
            get { return (int)Result; }
        }
    }
}
