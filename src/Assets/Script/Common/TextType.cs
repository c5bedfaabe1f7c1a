/*
 * Text roles: tab name, sub-tab name, title and description, numbered from zero.
 */
namespace Assets.Script.Common
{
    public enum TextType
    {
        TabName,
        SubTabName,
        Title,
        Desc
    }
}
