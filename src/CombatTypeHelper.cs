/*
 * Classifies each CombatType for battle setup through extension methods that share no state. Each
 * method is a switch that returns a fixed answer for the listed modes and the opposite for every
 * other mode, so a newly added CombatType falls to the default branch of every method until it is
 * listed. Only IsRevivePossible reads runtime state. The two modes of IsPvpType are a subset of
 * IsPlayerVSFightType, which adds FreeForAll.
 */
using ServerLibrary.Packets;

public static class CombatTypeHelper
{
    /// <summary>
    /// 전투 시작 시 미리 UI를 초기화 해줘야하는 전투타입인지 판별
    /// </summary>
    public static bool ShouldInitUIAtStartUp(this CombatType type)
    {
        // These five modes are exactly the modes IsNetworkPlay treats as local, minus AsyncBattle.
        switch (type)
        {  
            case CombatType.Normal:
            case CombatType.InfinityTower:
            case CombatType.WeekdayDungeon:
            case CombatType.Tutorial:
            case CombatType.ProofTower:
                return true;
        }
        return false;
    }

    public static bool IsNetworkPlay(this CombatType type)
    {
        // The sense is inverted here: the listed modes are local and return false, so any mode not
        // listed, including a new one, counts as network play.
        switch (type)
        {
            case CombatType.Normal:
            case CombatType.AsyncBattle:
            case CombatType.InfinityTower:
            case CombatType.WeekdayDungeon:
            case CombatType.Tutorial:
            case CombatType.ProofTower:
                return false;
        }
        return true;
    }

    public static bool IsPvpType(this CombatType type)
    {
        switch (type)
        {
            case CombatType.AsyncBattle:
            case CombatType.PvPLeague:
                return true;
        }
        return false;
    }

    public static bool IsPlayerVSFightType(this CombatType type)
    {
        switch (type)
        {
            case CombatType.AsyncBattle:
            case CombatType.PvPLeague:
            case CombatType.FreeForAll:
                return true;
        }
        return false;
    }

    /// <summary>
    /// 부활이 가능한 전투인지 판별
    /// </summary>
    public static bool IsRevivePossible(this CombatType type)
    {
        switch (type)
        {
            // Normal allows revival only while the engine is not running a tag battle, so the
            // answer depends on when it is called, and Engine.Instance must exist at that time.
            case CombatType.Normal:
                return Assets.Script.Engine.Engine.Instance.IsBattleTagType == false;
            case CombatType.Defence:
            case CombatType.InfinityTower:
            case CombatType.WeekdayDungeon:
            case CombatType.FreeForAll:
                return true;
        }

        return false;
    }

    public static bool IsTagType(this CombatType type)
    {
        switch (type)
        {
            case CombatType.Normal:
            case CombatType.ProofTower:
                return true;
        }

        return false;
    }

    public static bool CanApplyGuildBuff(this CombatType type)
    {
        switch (type)
        {
            case CombatType.Normal:
            case CombatType.EliteRaid:
            case CombatType.Defence:
            case CombatType.Coop:
            case CombatType.ProofTower:
                return true;
        }

        return false;
    }
}
