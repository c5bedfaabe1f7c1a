using ServerLibrary.Packets;

/// <summary>
/// One step of the abyss dungeon pass reward: gold, gems and up to two package items (ids of the
/// package item table, 0 or an unknown id for none).
/// </summary>
public class StrategyRewardInfo
{
    public Gold gold;
    public Gem gem;
    public int Pack_0;
    public int Pack_1;

    public StrategyRewardInfo(Gold gold, Gem gem, int pack0, int pack1)
    {
        this.gold = gold;
        this.gem = gem;
        Pack_0 = pack0;
        Pack_1 = pack1;
    }
}
