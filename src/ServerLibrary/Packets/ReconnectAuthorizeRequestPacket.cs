/*
 * Holds a user ID, a long InstantKey and a tutorial sequence number; the three-argument
 * constructor fills all three, while the empty one leaves defaults for later assignment.
 */
namespace ServerLibrary.Packets
{
    public class ReconnectAuthorizeRequestPacket : IPacket
    {
        public UserID UserID;
        public long InstantKey;
        public int TutorialSequence;

        public ReconnectAuthorizeRequestPacket( UserID userId, long instantKey, int tutorialSequence )
        {
            this.UserID = userId;
            this.InstantKey = instantKey;
            this.TutorialSequence = tutorialSequence;
        }

        public ReconnectAuthorizeRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.ReconnectAuthorizeRequest; }
        }
    }
}
