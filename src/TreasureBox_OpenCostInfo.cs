/// <summary>
/// What opening a treasure box slot asks: the character level and the gem price.
/// </summary>
public class TreasureBox_OpenCostInfo
{
    public int Slot;
    public int Box_Open_Level;
    public int Box_Open_Cost_Gem;

    public TreasureBox_OpenCostInfo(int slot, int boxOpenLevel, int boxOpenCostGem)
    {
        Slot = slot;
        Box_Open_Level = boxOpenLevel;
        Box_Open_Cost_Gem = boxOpenCostGem;
    }
}
