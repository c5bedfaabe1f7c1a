/*
 * Level and long experience for one WarfareSkillType.
 */
namespace ServerLibrary.Packets.Guild
{
    public struct WarfareSkillInfo
    {
        public WarfareSkillType WarfareSkillType;
        public int Level;
        public long Exp;
    }    
}
