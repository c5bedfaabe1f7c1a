/*
 * Kinds of chat link: None (the default, 0), User or Item.
 */
namespace Assets.Script.Engine
{
    public enum ChatLinkType
    {
        None,
        User,
        Item,
    }
}
