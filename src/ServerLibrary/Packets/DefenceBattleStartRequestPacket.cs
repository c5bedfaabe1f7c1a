/*
 * Request packet naming a map and bless flags, optionally with an opponent and a room.
 */
namespace ServerLibrary.Packets
{
    public class DefenceBattleStartRequestPacket : AbstractRequestPacket, IPacket
    {
        public MapID MapID;
        public UserID OpponentID;
        public int RoomID;
        public bool[] UsingBless;
        /// <summary>
        /// No constructor sets this, so callers assign it after construction.
        /// </summary>
        public bool UseNormalTicket = false;

        /// <summary>
        /// Fills OpponentID with UserID.Invalid and RoomID with -1 in place of a real opponent and
        /// room.
        /// </summary>
        public DefenceBattleStartRequestPacket(MapID mapID, bool[] usingBless)
        {
            MapID = mapID;
            OpponentID = UserID.Invalid;
            RoomID = -1;
            // The caller's array is stored, not copied, so later changes to it show in the packet.
            UsingBless = usingBless;
        }

        public DefenceBattleStartRequestPacket(MapID mapID, UserID opponentID, int roomID, bool[] usingBless)
        {
            MapID = mapID;
            OpponentID = opponentID;
            RoomID = roomID;
            UsingBless = usingBless;
        }

        public DefenceBattleStartRequestPacket()
        {
        }

        public PacketID ID { get { return PacketID.DefenceBattleStartRequest; } }
    }
}
