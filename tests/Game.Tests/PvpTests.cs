using Xunit;

public class PvpTests
{
	[Fact]
	public void LeagueAndFriendDuelsArePvpButOnlyTheLeagueAndFreeForAllGoThroughTheServer()
	{
		Assert.True(CombatType.PvPLeague.IsPvpType());
		Assert.True(CombatType.AsyncBattle.IsPvpType());
		Assert.False(CombatType.FreeForAll.IsPvpType());
		Assert.True(CombatType.FreeForAll.IsPlayerVSFightType());
		Assert.False(CombatType.Coop.IsPlayerVSFightType());

		// The friend duel is fought against a recorded opponent on this device.
		Assert.False(CombatType.AsyncBattle.IsNetworkPlay());
		Assert.True(CombatType.PvPLeague.IsNetworkPlay());
		Assert.True(CombatType.FreeForAll.IsNetworkPlay());
	}

	[Fact]
	public void OnlyTheFreeForAllLetsAFallenPlayerBackAndNoPvpGetsTheGuildBuff()
	{
		Assert.True(CombatType.FreeForAll.IsRevivePossible());
		Assert.False(CombatType.PvPLeague.IsRevivePossible());
		Assert.False(CombatType.AsyncBattle.IsRevivePossible());
		Assert.False(CombatType.PvPLeague.CanApplyGuildBuff());
		Assert.False(CombatType.AsyncBattle.CanApplyGuildBuff());
		Assert.True(CombatType.Coop.CanApplyGuildBuff());
	}
}
