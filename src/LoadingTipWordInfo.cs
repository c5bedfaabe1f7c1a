/// <summary>
/// Holds one loading-tip text entry: its ID, its minimum and maximum level, and the tip word.
/// </summary>
public class LoadingTipWordInfo
{
    public int ID;
    public int MinLevel;
    public int MaxLevel;
    public string Word;

    public LoadingTipWordInfo(
        int id,
        int minLevel,
        int maxLevel,
        string word)
    {
        ID = id;
        MinLevel = minLevel;
        MaxLevel = maxLevel;
        Word = word;
    }
}
