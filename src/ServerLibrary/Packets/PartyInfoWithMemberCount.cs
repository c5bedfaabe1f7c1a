/*
 * Wraps a PartyInfo by value together with the current member count.
 */
namespace ServerLibrary.Packets
{
	public struct PartyInfoWithMemberCount
    {
        public PartyInfo PartyInfo;
        public int CurrentMemberCount;
    }
}
