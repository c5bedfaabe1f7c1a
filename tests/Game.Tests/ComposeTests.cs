using Assets.Script.Common;
using Assets.Script.Engine;
using GameHost;
using ServerLibrary;
using Xunit;

/// <summary>
/// The compose of X-grade gear (SyntheticDialog) as tapped in the camp, against the game-server stand-in.
/// </summary>
[Collection("Engine")]
public class ComposeTests
{
	/// <summary>
	/// Five crafted X-grade weapons (their recipe found by its title: the row index moves as recipes are appended): four
	/// chosen leave the compose button off; the fifth turns it on, and after the upgraded-material notice the five become
	/// one X-grade weapon for FormulaTable's ImmortalEquip_Synthetic_Cost.
	/// </summary>
	[Fact]
	public void FiveCraftedXGradeWeaponsComposeIntoOneAsTappedInTheCamp()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			IEngine engine = Engine.Instance;
			ItemTableID immortal = new ItemTableID(18001);
			System.Func<int> held = () => engine.InventoryManager.ExtractItems(ItemCategory.Gear).FindAll(i => i.ItemTableID == immortal).Count;
			Assert.True(Commands.Tap("m_button@BuildUpItem"));
			StartTests.RunUntil(() => Commands.Look().Contains("MakeImmortalWeapon"), "the recipes");
			for (int row = 0; !Commands.Tap("Renderer" + row + "@MakeImmortalWeapon"); ++row)
				Assert.True(row < 100, "no MakeImmortalWeapon recipe");
			for (int i = 0; i < 4; ++i)
				Assert.True(Commands.Tap("m_plusButton"));
			Assert.True(Commands.Tap("m_makingButton"));
			StartTests.RunUntil(() => held() == 5, "the five X-grade weapons");
			Assert.True(Commands.Tap("m_exitButton"));
			StartTests.RunUntil(() => Commands.Tap("m_inventoryButton"), "the HUD");
			StartTests.RunUntil(() => Commands.Tap("item0@ImmortalWeapon"), "the bag");
			StartTests.RunUntil(() => Commands.Tap("m_itemSynthesisButton"), "the weapon's information");
			StartTests.RunUntil(() => Commands.Look().Contains("<m_syntheticButton> (disabled)"), "the compose dialog");
			for (int i = 0; i < 4; ++i)
				Assert.True(Commands.Tap("item0"));
			Assert.Contains("<m_syntheticButton> (disabled)", Commands.Look());
			Assert.True(Commands.Tap("item0"));
			Assert.True(Commands.Tap("m_syntheticButton"));
			StartTests.RunUntil(() => Commands.Tap("ConfirmButton"), "the upgraded-material notice");
			StartTests.RunUntil(() => held() == 1, "the composed weapon");
			Assert.Equal(10000 - 5 * 100 - 1000, engine.InventoryManager.CurrentGold.m_value);
			lock (log)
				Assert.Contains(log, line => line.Contains("ItemComposeRequest -> ItemComposeConfirm"));
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
}
