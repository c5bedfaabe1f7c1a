/*
 * Returns a user's CreatureInfo and CreatureRankingInfo with a Success flag. IsSuccess mirrors
 * Success, and with no result code MessageIndex is always -1.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class UserCreatureInfoConfirmPacket : IPacket
    {
        public bool Success;
        public CreatureInfo CreatureInfo;
        public CreatureRankingInfo CreatureRankingInfo;

        public UserCreatureInfoConfirmPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.UserCreatureInfoConfirm; }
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
