/*
 * Holds one mastery tab's type, tab index and ID list; a null ID array marks the entry as invalid.
 */
namespace ServerLibrary.Packets
{
    public struct ServerSkillMasteryInfo
    {
        public SkillMasteryType SkillMasteryType;
        public byte TabIndex;
        public int[] SkillMasteryIDs;
        public bool IsInvalid
        {
            get { return SkillMasteryIDs == null; }
        }
    }
}
