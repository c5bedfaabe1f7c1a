/*
 * Skill growth result; Success, at zero, is its only member.
 */
namespace Assets.Script.Common
{
    public enum SkillGrownResult
    {
        Success,
    } // RV_SkillGrown


}
