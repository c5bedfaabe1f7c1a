using System.Collections.Generic;
using System.IO;
using System.Text;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using Xunit;

/// <summary>
/// InventoryManager as Engine.OnSelectCreatureReceived fills it (stack items, then the equipped
/// potion) and as the item confirms (mail receive, shop, sell) then set absolute stack counts.
/// </summary>
[Collection("StackItemTable")]
public class InventoryManagerTests
{
	static readonly StackItemTableID HpPotion = new StackItemTableID(101);
	static readonly StackItemTableID BigHpPotion = new StackItemTableID(102);
	static readonly StackItemTableID Rune = new StackItemTableID(201);

	static InventoryManagerTests()
	{
		StringBuilder text = new StringBuilder(string.Join(",", StackItemTable.ColumnNames)).Append('\n');
		AppendRow(text, 101, StackItemCategory.Potion, StackItemType.Potion);
		AppendRow(text, 102, StackItemCategory.Potion, StackItemType.Potion);
		AppendRow(text, 201, StackItemCategory.Rune, StackItemType.None);
		StackItemTable.Clear();
		StackItemTable.Load(new MemoryStream(Encoding.UTF8.GetBytes(text.ToString())));
	}

	static void AppendRow(StringBuilder text, int id, StackItemCategory category, StackItemType type)
	{
		List<string> values = new List<string>();
		foreach (string column in StackItemTable.ColumnNames)
		{
			switch (column)
			{
				case "Name": case "Icon_ID": case "Item_Desc": values.Add("item" + id); break;
				case "Id": values.Add(id.ToString()); break;
				case "StackItemCategory": values.Add(category.ToString()); break;
				case "StackItemType": values.Add(type.ToString()); break;
				case "Grade": values.Add(GradeType.D.ToString()); break;
				default: values.Add("-1"); break;
			}
		}
		text.Append(string.Join(",", values)).Append('\n');
	}

	[Fact]
	public void StackConfirmSetsCountsMarksGainsNewAndAnEmptiedEquippedPotionLeavesItsSlot()
	{
		InventoryManager inventory = new InventoryManager();
		inventory.AddStackItem(new[] { new StackInventoryItem(HpPotion, 5, 0) });
		inventory.FirstAddedItemFlag = false;
		inventory.EquipPotionItem = HpPotion;

		inventory.RefreshStackItem(new[] { new StackInventoryItem(HpPotion, 2, 0), new StackInventoryItem(Rune, 4, 0) });

		Assert.Equal(2, inventory.GetStackInventoryItem(HpPotion).Count);
		Assert.Equal(4, inventory.GetStackInventoryItem(Rune).Count);
		Assert.True(inventory.IsNewArrivalStackItem(Rune));
		Assert.False(inventory.IsNewArrivalStackItem(HpPotion));

		inventory.RefreshStackItem(new[] { new StackInventoryItem(HpPotion, 0, 0) });

		Assert.Null(inventory.GetStackInventoryItem(HpPotion));
		Assert.Equal(StackItemTableID.Invalid, inventory.EquipPotionItem);
	}

	[Fact]
	public void APotionGainedWithNoneEquippedIsSuggestedButNotOnceItsStackShrinks()
	{
		InventoryManager inventory = new InventoryManager();

		inventory.RefreshStackItem(BigHpPotion, 5, 0);
		Assert.Equal(BigHpPotion, inventory.EarnedPotion);

		inventory.RefreshStackItem(BigHpPotion, 3, 0);
		Assert.Equal(StackItemTableID.Invalid, inventory.EarnedPotion);

		inventory.EquipPotionItem = HpPotion;
		inventory.RefreshStackItem(BigHpPotion, 9, 0);
		Assert.Equal(StackItemTableID.Invalid, inventory.EarnedPotion);
	}
}
