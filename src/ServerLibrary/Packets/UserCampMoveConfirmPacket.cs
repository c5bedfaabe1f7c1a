/*
 * Answers a camp move with a Success flag and a CreatureInfo array. IsSuccess mirrors Success, and
 * MessageIndex always returns -1.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class UserCampMoveConfirmPacket : IPacket
    {
        public bool Success;
        public CreatureInfo[] CreatureInfos;

        public UserCampMoveConfirmPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.UserCampMoveConfirm; }
        }

        public bool IsSuccess
        {
            get { return Success; }
        }

        public int MessageIndex
        {
            get { return -1; }
        }
    }
}
