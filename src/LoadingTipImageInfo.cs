/// <summary>
/// Holds one loading-tip image entry with its level range and class ID; the constructor's word
/// argument becomes ImageURL.
/// </summary>
public class LoadingTipImageInfo
{
    public int ID;
    public int MinLevel;
    public int MaxLevel;
    public int ClassID;
    public string ImageURL;

    public LoadingTipImageInfo(
        int id,
        int minLevel,
        int maxLevel,
        int classID,
        string word)
    {
        ID = id;
        MinLevel = minLevel;
        MaxLevel = maxLevel;
        ClassID = classID;
        ImageURL = word;
    }
}
