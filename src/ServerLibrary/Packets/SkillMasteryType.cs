/*
 * Byte-backed mastery slots: None 0, Mastery_A to Mastery_C as 1 to 3, and Mastery_Count 4.
 */
namespace ServerLibrary.Packets
{
    public enum SkillMasteryType : byte
    {
        None,
        Mastery_A,
        Mastery_B,
        Mastery_C,
        Mastery_Count
    }
}
