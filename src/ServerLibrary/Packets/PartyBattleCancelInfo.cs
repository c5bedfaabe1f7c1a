/*
 * Pairs an int cancel reason code with the user it concerns.
 */
namespace ServerLibrary.Packets
{
	public struct PartyBattleCancelInfo
    {
        public int Reason;
        public UserID UserID;
    }
}
