/*
 * Command skill kinds; Normal, at 0, is the default value.
 */
namespace Assets.Script.Engine
{
    public enum CommandSkillType
    {
        Normal,
        Guard,
        Knockdown,
    }
}
