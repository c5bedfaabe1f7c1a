/*
 * Byte-backed mail attachment kinds, counted from ItemPackage 0 to PackageItemTable 19; Normal
 * aliases ItemPackage. The values are implicit, so inserting a member renumbers every later one.
 */
namespace ServerLibrary.Packets
{
    public enum MailType : byte
    {
        ItemPackage,
        Gold,
        Gem,
        PVE_TICKET,
        Level_ItemPackage,
        HonorPoint,
        StackItem,
        PurchaseGem,
        NickNameChange,
        JewerlySelection,
        Auction_Item,
        Auction_StackItem,
        Auction_Gem,
		Akkad,
		SelectedItem,
		SelectedRune,
		Exp,
		SkillPoint,
		RoyalRankExp,
		PackageItemTable,
		Normal = ItemPackage,
		
    }
}
