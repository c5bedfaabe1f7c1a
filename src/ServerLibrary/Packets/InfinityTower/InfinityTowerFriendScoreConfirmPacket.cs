/*
 * Carries friends' ranker entries with a plain success flag; IsSuccess returns that flag, and
 * MessageIndex is always -1, so no result code comes with a failure.
 */
namespace ServerLibrary.Packets.InfinityTower
{
	public class InfinityTowerFriendScoreConfirmPacket : IPacket, ISuccessCheckPacket
	{

        public PacketID ID
        {
            get { return PacketID.InfinityTowerFriendScoreConfirm; }
        }

        public bool Success;
        public RankerInfo[] FriendRankerInfos;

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
