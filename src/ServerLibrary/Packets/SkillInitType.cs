/*
 * Byte-backed skill reset scope: Tab 0 or ALL 1.
 */
namespace ServerLibrary.Packets
{
    public enum SkillInitType : byte
    {
        Tab,
        ALL
    }
}
