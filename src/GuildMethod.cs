/// <summary>
/// Two guild battle methods plus a key pairing a combat type with a method.
/// </summary>
public enum GuildMethod
{
	Battle,  //야전
	Regist,  //성곽전
}

public struct GuildTimeKey
{
	public CombatType combatType;
	public GuildMethod method;
}
