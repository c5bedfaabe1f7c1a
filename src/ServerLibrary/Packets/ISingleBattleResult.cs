/*
 * Read-only view of one battle's outcome: clear flag, gacha result, experience, level, reward
 * items and stack items, win experience, reward gold and map clear level.
 */
namespace ServerLibrary.Packets
{
    public interface ISingleBattleResult
    {
        bool IsCleared { get; }
        GachaResult IGachaResults { get; }
        Exp IExp { get; }

        Level ILevel { get; }
        ItemTableID[] IRewardItems {get;}
        StackInventoryItem[] IRewardStackItems{get;}

        Exp IWinExp { get; }
        Gold IRewardGold { get; }
        MapClearLevel IMapClearLevel { get; }
    }
}
