//Time 뒤에 _J, _D, _K 만 적음
public enum GuildBattleTimeName
{
	/// <summary>
	/// Only the base name is listed; the suffixed names are built from it.
	/// </summary>
	GuildBattle, //GuildBattle_J, GuildBattle_D, GuildBattle_K
}
