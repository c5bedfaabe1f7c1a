using System;

/// <summary>
/// A creature's skill cooltimes by button, and the seconds a normal hit takes off the command
/// skill's cooling.
/// </summary>
[Serializable]
public class CoolTime
{
	public CoolTimeInfo Skill1 = new CoolTimeInfo();
	public CoolTimeInfo Skill2 = new CoolTimeInfo();
	public CoolTimeInfo CommandSkill = new CoolTimeInfo();
	public CoolTimeInfo SupportSkill = new CoolTimeInfo();
	public float CommandSkillCooltimeDecreaseSec;
}
