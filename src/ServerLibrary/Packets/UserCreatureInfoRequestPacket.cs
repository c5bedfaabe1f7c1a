/*
 * Requests creature info for the user in UserID, together with a ClassID.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    internal class UserCreatureInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID UserID;
        public ClassID ClassID;

        /// <summary>
        /// This form always sets ClassID to new ClassID(0). The parameterless form leaves ClassID
        /// at its default instead.
        /// </summary>
        public UserCreatureInfoRequestPacket(UserID userID)
        {
            this.UserID = userID;
            this.ClassID = new ClassID(0);
        }

        public UserCreatureInfoRequestPacket()
        { }


        public PacketID ID
        {
            get { return PacketID.UserCreatureInfoRequest; }
        }
    }
}
