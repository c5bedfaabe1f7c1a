/*
 * Two engine tests. The first checks that a new account's list replaces the old one, with
 * characters kept by class ID, and that a created character fills or overwrites its class slot.
 * The second builds a CreateCharacterDialog from bare components and checks the name it offers,
 * when its confirm button is enabled, and what confirm passes on.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Xunit;

/// <summary>
/// The character list as the engine keeps it (ServerConnectorScript hands it the authorize
/// confirm's creatures, CharacterCreateScene the created one) and the name the create dialog offers.
/// </summary>
[Collection("Engine")]
public class CharacterTests
{
	[Fact]
	public void TheListHoldsTheAccountsCharactersPlusACreatedOneAndNoneOfTheLastAccounts()
	{
		Engine engine = new Engine(null);
		// Old, in class slot 1, belongs to the previous account; the next SetPlayerInfos must
		// clear it.
		engine.SetPlayerInfos(new[] { new CreatureInfo { ClassID = 1, CreatureName = "Old" } });

		engine.SetPlayerInfos(new[] { new CreatureInfo { ClassID = 0, CreatureName = "Ann" } });
		engine.SetPlayerInfo(new CreatureInfo { ClassID = 2, CreatureName = "Will" });
		// A second created character of class 2 replaces Will in that slot.
		engine.SetPlayerInfo(new CreatureInfo { ClassID = 2, CreatureName = "William" });

		Assert.Equal("Ann", engine.GetPlayerInfo(0).CreatureName);
		Assert.Null(engine.GetPlayerInfo(1));
		Assert.Equal("William", engine.GetPlayerInfo(2).CreatureName);
	}

	[Fact]
	public void TheCreateDialogOffersTheKnightageNameCutToEightLettersWithTheClassNumberAndTakesOnlyTwoLettersOrMore()
	{
		Engine engine = new Engine(null);
		Engine.Instance = engine;
		GameObject root = new GameObject();
		CreateCharacterDialog dialog = root.AddComponent<CreateCharacterDialog>();
		dialog.m_titleLabel = root.AddComponent<UILabel>();
		dialog.m_infoLabel = new GameObject().AddComponent<UILabel>();
		dialog.m_confirmButtonLabel = new GameObject().AddComponent<UILabel>();
		dialog.m_inputLabel = root.AddComponent<UIInput>();
		dialog.m_confirmButton = new GameObject().AddComponent<UIButton>();
		int createdClass = -1;
		string createdName = null;
		Action<int, string> onCreate = (classID, name) => { createdClass = classID; createdName = name; };

		engine.KnightAgeName = "Ninechars";
		dialog.SetData(0, onCreate);
		// A nine-letter name is offered whole, followed by the class ID plus one: class 0 gives
		// Ninechars1.
		Assert.Equal("Ninechars1", dialog.m_inputLabel.value);

		engine.KnightAgeName = "Knightsofold";
		dialog.SetData(1, onCreate);
		// The twelve-letter name is offered as its first eight letters plus 2 for class 1.
		Assert.Equal("Knightso2", dialog.m_inputLabel.value);

		// The test steps a frame before each check of the button.
		UnityEngine.Host.Step(0.1f);
		Assert.True(dialog.m_confirmButton.isEnabled);
		dialog.m_inputLabel.value = "K";
		UnityEngine.Host.Step(0.1f);
		Assert.False(dialog.m_confirmButton.isEnabled);

		dialog.m_inputLabel.value = "Knightso2";
		// Confirm passes the class from the last SetData, 1, and the typed name to the callback.
		dialog.OnButtonClick(dialog.m_confirmButton.gameObject);
		Assert.Equal(1, createdClass);
		Assert.Equal("Knightso2", createdName);
	}
}
