/*
 * Combat AI kinds grouped by hundreds: monsters 100–111, friends 200–203, hostages 300–301,
 * self-destruct 400, statue 500, golden toads 600–601; None is zero, and integer division by 100
 * gives each kind's group.
 */
using ServerLibrary;



namespace Assets.Script.Common
{
    public enum NormalCombatAIType {
        None = 0,

        SimpleMonster = 100,
        DefenceMonster = 101,
        SemiBossMonster = 102,
        BossMonster = 103,
        RaidBossMonster = 104,
        Monster2 = 105,
        Monster3 = 106,
        Monster4 = 107,
        Monster5 = 108,
        DefenceMonsterAttackCoreOnly = 109,
        StandMonster = 110,
        Monster6 = 111,

        Friend = 200,
        FriendExtra = 201,
		DefenceFriend = 202,
		SupportFriend = 203,

        Hostage = 300,
        HostageRun = 301,

        SelfDestroy = 400,

        Statue = 500,

		GoldenToad = 600,
		GoldenToadMonster = 601,
    }
}
