/*
 * Server event kinds numbered implicitly from Time_Option 0. Blank lines do not reset the count,
 * so Item_Upgrade is 19 and Elemental_Wood_Levelup is 30. TimeOption aliases Time_Option.
 */
namespace ServerLibrary.Packets
{
    public enum ServerEventType
    {
        Time_Option = 0,
        Ticket,
        Shop,
        Notify,
        Ranker,
        Gold_Dungeon,
        Weekly_Dungeon,
        InfinityTower_Honor_Point,
        Leauge_Honor_Point,
        Shop_Free_Count,
        Rune_Upgrade,
        Rune_Change,
        Rune_Remove,
        Skill_Init,
        Item_Value_Change,
        Select_Option_Change,
        Group_Option_Change,
        EliteRaid_Ticket,
        EliteRaid_SpecialBoss,

        Item_Upgrade,

        Dispatch_Time,
		Dispatch_RewardItem,
		Dispatch_RewardPackageItem ,

		Sealed_Stone_Remove_Gold,

		Mastery_Init_Gem,

		Trade_Open,
		Survey,
		Marble,

		Elemental_Fire_Levelup,
		Elemental_Water_Levelup,
		Elemental_Wood_Levelup,
		TimeOption = Time_Option,
	}

}
