/*
 * Checks how InventoryManager equips items, reports expiry and tracks stack counts. The static
 * constructor runs once and loads LimitItemTable, OptionTable, StackItemTable and ItemTable from
 * short in-memory CSV texts, so every test sees the same four stack items and two swords.
 * AppendRow writes each row against the table's own ColumnNames, so a row always has one value per
 * column. The equip tests create an Engine, set Engine.Instance and then use
 * engine.InventoryManager. The stack tests use a bare InventoryManager. The shared "Engine"
 * collection keeps these tests from running in parallel with other classes that replace
 * Engine.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Assets.Script.Common;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using Xunit;

/// <summary>
/// InventoryManager as Engine.OnSelectCreatureReceived fills it and as the item confirms (equip,
/// mail receive, shop, sell) then change it. The tables are loaded once with a few rows of their
/// real columns.
/// </summary>
[Collection("Engine")]
public class InventoryManagerTests
{
	/// <summary>
	/// Each id matches the Id column of a row the static constructor appends: 101, 102, 103 and 201
	/// in StackItemTable, and 5001 and 5002 in ItemTable.
	/// </summary>
	static readonly StackItemTableID HpPotion = new StackItemTableID(101);
	static readonly StackItemTableID BigHpPotion = new StackItemTableID(102);
	/// <summary>
	/// TimedHpPotion and TimedSword are the only rows given Limit 7, the id of the single
	/// LimitItemTable row.
	/// </summary>
	static readonly StackItemTableID TimedHpPotion = new StackItemTableID(103);
	static readonly StackItemTableID Rune = new StackItemTableID(201);
	static readonly ItemTableID Sword = new ItemTableID(5001);
	static readonly ItemTableID TimedSword = new ItemTableID(5002);

	static InventoryManagerTests()
	{
		// The option row with Option_ID -1 matches the -1 that AppendRow writes into every column
		// it is not given. Limit 7 is the only limit row the item rows can point to.
		LimitItemTable.Load(Stream("ID,Type,Day,IntervalEnd\n7,Limit,1,\n"));
		OptionTable.LoadItemOptionTable(Stream("Option_ID,Grade,Type_ID1,Type_ID2,Type_ID3,Type_ID4\n-1,D,None,None,None,None\n"));

		// The header line is the table's ColumnNames joined by commas, so the header and the rows
		// share one column order.
		StringBuilder stackItems = new StringBuilder(string.Join(",", StackItemTable.ColumnNames)).Append('\n');
		AppendRow(stackItems, StackItemTable.ColumnNames, 101, "StackItemCategory", "Potion", "StackItemType", "Potion");
		AppendRow(stackItems, StackItemTable.ColumnNames, 102, "StackItemCategory", "Potion", "StackItemType", "Potion");
		AppendRow(stackItems, StackItemTable.ColumnNames, 103, "StackItemCategory", "Potion", "StackItemType", "Potion", "Limit", "7");
		AppendRow(stackItems, StackItemTable.ColumnNames, 201, "StackItemCategory", "Rune", "StackItemType", "None");
		// Clear runs before Load, so the load starts from an empty table whatever an earlier test
		// class put there.
		StackItemTable.Clear();
		StackItemTable.Load(Stream(stackItems.ToString()));

		StringBuilder items = new StringBuilder(string.Join(",", ItemTable.ColumnNames)).Append('\n');
		AppendRow(items, ItemTable.ColumnNames, 5001, "ItemType", "Weapon", "ItemCategory", "WeaponGear");
		AppendRow(items, ItemTable.ColumnNames, 5002, "ItemType", "Weapon", "ItemCategory", "WeaponGear", "Limit", "7");
		ItemTable.Clear();
		ItemTable.Load(Stream(items.ToString()));
	}

	/// <summary>
	/// Wraps the UTF-8 bytes in a MemoryStream positioned at the start, ready for the table's Load
	/// to read.
	/// </summary>
	static Stream Stream(string text)
	{
		return new MemoryStream(Encoding.UTF8.GetBytes(text));
	}

	/// <summary>
	/// One row: the given column/value pairs, names for the text columns, D grade, -1 elsewhere.
	/// </summary>
	static void AppendRow(StringBuilder text, string[] columns, int id, params string[] pairs)
	{
		// Builds one value per column. For example, with pairs
		// {"StackItemCategory","Potion","StackItemType","Potion"}, the StackItemType column is
		// found at index 2 and takes pairs[3].
		List<string> values = new List<string>();
		foreach (string column in columns)
		{
			// Array.IndexOf returns the first match only. A column name must sit at an even index
			// to count; if its first match is at an odd (value) index, the column falls through to
			// the defaults below.
			int pair = Array.IndexOf(pairs, column);
			if (pair >= 0 && pair % 2 == 0) values.Add(pairs[pair + 1]);
			else if (column == "Id") values.Add(id.ToString());
			else if (column == "Name" || column == "Icon_ID" || column == "Item_Desc" || column == "ItemDesc") values.Add("item" + id);
			else if (column == "Grade") values.Add("D");
			else if (column == "AttackSpeed") values.Add("None");
			else if (column == "Produced_Group_ID") values.Add("0");
			else values.Add("-1");
		}
		text.Append(string.Join(",", values)).Append('\n');
	}

	/// <summary>
	/// Builds an unequipped item: no EquipIndex and the invalid slot group. remainSec defaults to
	/// 0.
	/// </summary>
	static InventoryItem Item(long id, ItemTableID tableID, int remainSec = 0)
	{
		return new InventoryItem { ID = new ItemID(id), ItemTableID = tableID, EquipIndex = EquipIndex.None, EquipmentSlotGroup = EquipmentSlotGroup.INVALID_EQUIPMENT_SLOT_GROUP, RemainSec = remainSec };
	}

	[Fact]
	public void AnEquipConfirmPutsTheItemInItsSlotOfTheCurrentGroupAndUnequipsTheOneItReplaces()
	{
		Engine engine = new Engine(null);
		Engine.Instance = engine;
		// The slot group set here is the one EquipItem records on the item, as the assertion on
		// second.EquipmentSlotGroup checks.
		engine.CurrentEquipmentSlotGroup = EquipmentSlotGroup.EQUIPMENT_SLOT_A;
		InventoryManager inventory = engine.InventoryManager;
		InventoryItem first = Item(1, Sword);
		InventoryItem second = Item(2, Sword);
		inventory.AddOrAppendItem(new[] { first, second });

		// Both swords go to EquipIndex.Weapon, so the second equip replaces the first, and the
		// first must then report IsEquip false.
		inventory.EquipItem(first.ID, EquipIndex.Weapon);
		inventory.EquipItem(second.ID, EquipIndex.Weapon);

		Assert.Same(second, inventory.GetEquippedItem(EquipIndex.Weapon));
		Assert.Equal(EquipmentSlotGroup.EQUIPMENT_SLOT_A, second.EquipmentSlotGroup);
		Assert.False(first.IsEquip);

		inventory.UnEquipItem(second.ID);
		Assert.Null(inventory.GetEquippedItem(EquipIndex.Weapon));
		Assert.False(second.IsEquip);
	}

	[Fact]
	public void AnEquippedTimedItemOrPotionWhoseTimeHasRunOutIsReportedExpired()
	{
		Engine engine = new Engine(null);
		Engine.Instance = engine;
		// Server time is set to the current Unix time before any timed item is checked.
		Util.SetServerTime(Util.GetUnixTimeNow());
		InventoryManager inventory = engine.InventoryManager;
		// Two days is 172800 seconds of RemainSec, so the equipped sword is not yet expired.
		InventoryItem sword = Item(1, TimedSword, (int)TimeSpan.FromDays(2).TotalSeconds);
		inventory.AddOrAppendItem(sword);
		inventory.EquipItem(sword.ID, EquipIndex.Weapon);
		inventory.AddStackItem(new StackInventoryItem(TimedHpPotion, 3, 0));
		Assert.False(inventory.IsExistExpiredEquipItems());

		// With the limited potion equipped and the host stepped by 1, the check becomes true.
		inventory.EquipPotionItem = TimedHpPotion;
		UnityEngine.Host.Step(1f);
		Assert.True(inventory.IsExistExpiredEquipItems());

		// With no potion equipped, a RemainSec of 0 on the equipped timed sword is enough on its
		// own for the check to be true.
		inventory.EquipPotionItem = StackItemTableID.Invalid;
		sword.RemainSec = 0;
		Assert.True(inventory.IsExistExpiredEquipItems());
	}

	[Fact]
	public void StackConfirmSetsCountsMarksGainsNewAndAnEmptiedEquippedPotionLeavesItsSlot()
	{
		// A bare InventoryManager, with no Engine. FirstAddedItemFlag is cleared after the first
		// fill, and the later refresh then marks only the newly gained Rune as a new arrival.
		InventoryManager inventory = new InventoryManager();
		inventory.AddStackItem(new[] { new StackInventoryItem(HpPotion, 5, 0) });
		inventory.FirstAddedItemFlag = false;
		inventory.EquipPotionItem = HpPotion;

		// Counts are replaced, not added: HpPotion goes from 5 to 2, not 7.
		inventory.RefreshStackItem(new[] { new StackInventoryItem(HpPotion, 2, 0), new StackInventoryItem(Rune, 4, 0) });

		Assert.Equal(2, inventory.GetStackInventoryItem(HpPotion).Count);
		Assert.Equal(4, inventory.GetStackInventoryItem(Rune).Count);
		Assert.True(inventory.IsNewArrivalStackItem(Rune));
		Assert.False(inventory.IsNewArrivalStackItem(HpPotion));

		// A count of 0 removes the stack entirely, so the lookup returns null. Because that potion
		// was equipped, EquipPotionItem falls back to Invalid.
		inventory.RefreshStackItem(new[] { new StackInventoryItem(HpPotion, 0, 0) });

		Assert.Null(inventory.GetStackInventoryItem(HpPotion));
		Assert.Equal(StackItemTableID.Invalid, inventory.EquipPotionItem);
	}

	[Fact]
	public void APotionGainedWithNoneEquippedIsSuggestedButNotOnceItsStackShrinks()
	{
		InventoryManager inventory = new InventoryManager();

		// Gaining a potion while none is equipped makes it EarnedPotion. Going from 5 to 3 clears
		// it, and a gain from 3 to 9 is not suggested once HpPotion is equipped.
		inventory.RefreshStackItem(BigHpPotion, 5, 0);
		Assert.Equal(BigHpPotion, inventory.EarnedPotion);

		inventory.RefreshStackItem(BigHpPotion, 3, 0);
		Assert.Equal(StackItemTableID.Invalid, inventory.EarnedPotion);

		inventory.EquipPotionItem = HpPotion;
		inventory.RefreshStackItem(BigHpPotion, 9, 0);
		Assert.Equal(StackItemTableID.Invalid, inventory.EarnedPotion);
	}
}
