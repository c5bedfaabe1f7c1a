/// <summary>
/// Holds a renderer index and a friend name, both fixed once constructed.
/// </summary>
public class FriendsListData
{
    public readonly int rendererIndex;
    public readonly string friendNameStr = string.Empty;
    
    public FriendsListData(int index, string friendName)
    {
        rendererIndex = index;
        friendNameStr = friendName;
    }
}
