/*
 * Pairs a request to move to a friend's village with its confirmation. The confirmation returns a
 * result code plus the village's IP, port, ID and an InstantKey. The request's one-argument
 * constructor sets FriendUserID.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    public class MoveFriendVillageRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID FriendUserID; 

        public MoveFriendVillageRequestPacket(UserID friendUserID)
        {
            FriendUserID = friendUserID;
        }

        public MoveFriendVillageRequestPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.MoveFriendVillageRequest; }
        }
    }

    public class MoveFriendVillageConfirmPacket : IPacket, ISuccessCheckPacket
    {
        /// <summary>
        /// IsSuccess is true only for Success (0). SuccessSameVillage gives IsSuccess false with
        /// MessageIndex 1, and Failed and FailedFriendNotConnected give 2 and 3.
        /// </summary>
        public enum ResultType : int
        {
            Success = 0,
            SuccessSameVillage = 1,
            Failed = 2,
            FailedFriendNotConnected = 3,
        }
        public MoveFriendVillageConfirmPacket.ResultType Result;

        /// <summary>
        /// These are the village connection details returned with the result. Being a ushort,
        /// VillagePort ranges from 0 to 65535.
        /// </summary>
        public string VillageIP;
        public ushort VillagePort;
        public int VillageID;
        public long InstantKey;


        public MoveFriendVillageConfirmPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.MoveFriendVillageConfirm; }
        }
        public bool IsSuccess
        {
            get { return Result == ResultType.Success; }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }
    }
}
