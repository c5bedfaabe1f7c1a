/*
 * Party payment options: member pays only 0, owner pays if the member cannot 1, owner always pays
 * 2.
 */
namespace ServerLibrary.Packets
{
    public enum PartyOption
    {
        PARTY_OPTION_MEMBER_PAY_ONLY,
        PARTY_OPTION_OWNER_PAY_IF_MEMBER_CANNOT_PAY,
        PARTY_OPTION_OWNER_PAY_ALWAYS
    }
}
