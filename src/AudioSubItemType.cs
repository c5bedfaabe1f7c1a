/// <summary>
/// An audio sub item is either a direct clip or a nested item.
/// </summary>
public enum AudioSubItemType
{
    Clip,
    Item
}
