/*
 * Asks for a camp move for the user in UserID. The one-argument constructor sets it; the
 * parameterless one leaves it at its default.
 */
using ServerLibrary;


namespace ServerLibrary.Packets
{
    internal class UserCampMoveRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID UserID;

        public UserCampMoveRequestPacket(UserID userID)
        {
            this.UserID = userID;
        }

        public UserCampMoveRequestPacket()
        { }


        public PacketID ID
        {
            get { return PacketID.UserCampMoveRequest; }
        }
    }
}
