/*
 * Fifteen condition kinds numbered 0 to 14; Count is a member at 6, not a total.
 */
namespace Assets.Script
{
    public enum ConditionType { Animation, Skill, HpRate, Delay, HitCount, Dead, Count, PlayerSkill, Spawn, PlayerHpRate, Trigger, Hp_10Second_Ago, Time, PlayerHp, Dummy };
}
