/// <summary>
/// A guild contribution reward box: the weekly contribution it needs, its name and box icon.
/// </summary>
public class GuildContributionRewardInfo
{
    public int ID;
    public string Name;
    public string BoxIcon;
    public int Min;

    public GuildContributionRewardInfo(int id, string name, string boxIcon, int min)
    {
        ID = id;
        Name = name;
        BoxIcon = boxIcon;
        Min = min;
    }
}
