using GameHost;
using ServerLibrary.Packets.Guild;
using Xunit;
using GameEngine = Assets.Script.Engine.Engine;

[Collection("Engine")]
public class GuildSkillTests
{
	/// <summary>
	/// As the user taps it: a new guild's warfare tab lists its skills, a skill's level-up popup with nothing added
	/// keeps its donation disabled, five gold units (GuildFormulaTable: 100 gold, 10 exp each) raise it to level 2.
	/// </summary>
	[Fact]
	public void FiveGoldUnitsDonatedFromTheWarfareTabRaiseTheGuildsSkillALevel()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			Commands.Run("move 100 0 0.5");
			StartTests.RunUntil(() => GameEngine.Instance.UIContainer.HudScene.IsPossibleButtonEvent, "the HUD's buttons after a move");
			StartTests.RunUntil(() => Commands.Tap("m_guildButton"), "the guild button");
			StartTests.RunUntil(() => Commands.Tap("createGuildButton"), "the guild list");
			StartTests.RunUntil(() => Commands.Type("guildNameInput", "Tanks"), "the create dialog");
			Assert.True(Commands.Tap("createButton"));
			foreach (string tap in new[] { "ConfirmButton", "m_exitButton", "m_guildButton", "m_guildMenuButton0", "tabbuttonPrefab(Clone)@GuildWarFareInfo", "skillRenderers2/m_levelUpButton" })
			{
				StartTests.RunUntil(() => Commands.Tap(tap), tap);
				UnityEngine.Host.RunFrames(30);
			}
			Assert.Contains("<m_levelUpButton> (disabled)", Commands.Look());
			long gold = GameEngine.Instance.InventoryManager.CurrentGold.RawValue;
			for (int i = 0; i < 5; i++)
				Assert.True(Commands.Tap("m_plusButton0"));
			Assert.True(Commands.Tap("m_levelUpButton"));
			StartTests.RunUntil(() => GameEngine.Instance.GuildManager.GetGuildWarFareSkillInfo(WarfareSkillType.TankHP).Level == 2, "the skill's level 2");
			// The warfare intro's skill slot shows it (its sides are the warfare's team renderer).
			GameEngine.Instance.UIContainer.GuildBattleWarfareDialog.SetSkillDatas(new[] { GameEngine.Instance.GuildManager.GetGuildWarFareSkillInfo(WarfareSkillType.TankHP) }, null);
			Assert.Contains("Lv.2", Commands.Look());
			Assert.Equal(gold - 500, GameEngine.Instance.InventoryManager.CurrentGold.RawValue);
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
}
