/*
 * Internal reasons for a party member update: level up 0 and equip change 1.
 */
namespace ServerLibrary.Packets
{
	internal enum PartyMemberUpdateReason
    {
        PARTY_MEMBER_UPDATE_REASON_LEVEL_UP,
        PARTY_MEMBER_UPDATE_REASON_EQUIP_UNEQUIP
    }
}
