/*
 * Pairs a free-for-all friend score request, which has no fields, with its confirmation. The
 * confirmation carries a Success flag and an array of FreeForAllRankerInfo entries.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FreeForAllFriendScoreRequestPacket : AbstractRequestPacket, IPacket
    {
        public FreeForAllFriendScoreRequestPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.FreeForAllFriendScoreRequest; }
        }
    }

    public class FreeForAllFriendScoreConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;
        public FreeForAllRankerInfo[] Rankers;

        public FreeForAllFriendScoreConfirmPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.FreeForAllFriendScoreConfirm; }
        }

        /// <summary>
        /// Success is a plain bool here, not a result code. MessageIndex therefore has no code to
        /// report and always returns -1.
        /// </summary>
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
