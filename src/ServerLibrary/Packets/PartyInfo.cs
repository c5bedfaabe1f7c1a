/*
 * Party listing: name, payment option, long party ID, owner ID, an int class ID, owner level and
 * owner name.
 */
namespace ServerLibrary.Packets
{
	public struct PartyInfo
    {
        public string PartyName;
        public PartyOption PartyOption;
        public long PartyID;
        public UserID OwnerID;
        public int ClassID;
        public Level OwnerLevel;
        public string OwnerName;
    }
}
