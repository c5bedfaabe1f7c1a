/*
 * Asks to start an exploration run on MapID against OpponentID in match room MatchRoomID. It also
 * carries a bless selection array and a gem flag.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ExplorationStartRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID OpponentID;
        public int MatchRoomID;
        public MapID MapID;
        public bool[] UsingBless;
        public bool UseGem;

        /// <summary>
        /// Copies each argument into its field, and roomID lands in MatchRoomID. The usingBless
        /// array is stored by reference, so later changes by the caller show through.
        /// </summary>
        public ExplorationStartRequestPacket(MapID mapID,UserID opponentID, int roomID, bool[] usingBless, bool useGem)
        {
            MapID = mapID;
            OpponentID = opponentID;
            MatchRoomID = roomID;
            UsingBless = usingBless;
            UseGem = useGem;
        }

        public ExplorationStartRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.ExplorationStartRequest; }
        }

    }
}
