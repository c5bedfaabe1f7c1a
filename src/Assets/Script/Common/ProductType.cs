/*
 * Product kinds numbered by declaration order, from ItemBox at 0 to SelectedItem at 21, so
 * inserting a member shifts every later value.
 */
namespace Assets.Script.Common
{
    public enum ProductType 
    { 
        ItemBox,
        PackageItem,
        LevelPackageItem,
        Ticket,
        Gold,
        Gem,
        Buff,
        PackageCommon,
        HonorPoint,
        Gacha,
        NickNameChangeTicket,
        AccessoriesSelect,
        GuildGold,
        GuildPoint,
        GuildContribution,
        GuildExp,
        Akkad,
        EventRewardID,
        GuildBuff,
        BonusID,
        SelectedRune,
        SelectedItem,
    }
}
