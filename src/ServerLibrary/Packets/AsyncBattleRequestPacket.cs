/*
 * Requests an async battle for a user, class and map; every instance, from either constructor,
 * draws a fresh request key from the base class.
 */
namespace ServerLibrary.Packets
{
    public class AsyncBattleRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID UserID;
        public ClassID ClassID;
        public MapID MapID;

        /// <summary>
        /// The arguments come as user, map, class, which is not the order the fields are declared
        /// in.
        /// </summary>
        public AsyncBattleRequestPacket( UserID userID, MapID mapID, ClassID classID )
        {
            this.UserID = userID;
            this.MapID = mapID;
            this.ClassID = classID;
        }

        public AsyncBattleRequestPacket() { }

        public PacketID ID { get { return PacketID.AsyncBattleRequest; } }
    }
}
