
/// <summary>
/// Three ways to choose an AI skill, with implicit values 0 to 2.
/// </summary>
public enum AISkillPriority
{
    InfoByHp,
    NormalAttackOnly,
    SettingValue,
}
