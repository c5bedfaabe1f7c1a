/*
 * Opens the forge dialog for a chosen operation on an item. The ItemID overload looks the item up
 * in the inventory and hands it to the matching UIContainer dialog. The StackInventoryItem
 * overload covers the two rune operations and takes the stack item as given.
 */
using ServerLibrary.Packets;

public class ForgeMenuAction : IContentsLogic
{
    // --------------------------------------------------------------------------------------------
    public override void Initialize()
    {
    }

    public override void Release()
    {
    }

    /// <summary>
    /// Dispatches by dialog type; types not listed here, including the two rune types, do nothing
    /// in this overload.
    /// </summary>
    public void Execute(ForgeMenuDialogType type, ItemID itemId)
    {
        switch (type)
        {
            case ForgeMenuDialogType.ItemSocket:
                {
                    CreateItemSocketDialog(itemId);
                    break;
                }
            case ForgeMenuDialogType.LevelUp:
                {
                    CreateLevelUpDialog(itemId);
                    break;
                }
            case ForgeMenuDialogType.OptionChange:
                {
                    CreateOptionChangeDialog(itemId);
                    break;
                }
            case ForgeMenuDialogType.PetEvolution:
                {
                    CreatePetEvolveDialog(itemId);
                    break;
                }
            case ForgeMenuDialogType.PetUpgrade:
                {
                    CreatePetUpgradeDialog(itemId);
                    break;
                }
            case ForgeMenuDialogType.Upgrade:
                {
                    CreateItemUpgradeDialog(itemId);
                    break;
                }
            case ForgeMenuDialogType.ValueChange:
                {
                    CreateValueChangeDialog(itemId);
                    break;
                }
            case ForgeMenuDialogType.MagicChange:
                {
                    CreateOptionPrefixChangeDialog(itemId);
                    break;
                }
            case ForgeMenuDialogType.Synthetic:
                {
                    CreateSyntheticDialog(itemId);
                    break;
                }
            case ForgeMenuDialogType.ExistingOptionChange:
                {
                    CreateExistingOptionChangeDialog(itemId);
                    break;
                }
        }
    }

    /// <summary>
    /// Null items are ignored; RuneCompose opens the stack change dialog with false and RuneUpgrade
    /// with true, and any other type does nothing.
    /// </summary>
    public void Execute(ForgeMenuDialogType type, StackInventoryItem item)
    {
        if (item == null)
        {
            return;
        }

        if (type == ForgeMenuDialogType.RuneCompose)
        {
            CreateRuneUpgradeDialog(false, item);
        }
        else if (type == ForgeMenuDialogType.RuneUpgrade)
        {
            CreateRuneUpgradeDialog(true, item);
        }
    }

    // --------------------------------------------------------------------------------------------
    private void CreateItemUpgradeDialog(ItemID itemId)
    {
        // Bag items are fetched with GetBagItem, and the result goes to the upgrade dialog with
        // null as the second argument.
        var inventoryMnr = Assets.Script.Engine.Engine.Instance.InventoryManager;
        var item = inventoryMnr.GetBagItem(itemId);

        Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemUpgradeDialog(item, null);
    }

    /// <summary>
    /// The value change, magic change, option change, existing option change and synthetic dialogs
    /// all follow the same pattern: a bag lookup, then a single UIContainer call.
    /// </summary>
    private void CreateValueChangeDialog(ItemID itemId)
    {
        var inventoryMnr = Assets.Script.Engine.Engine.Instance.InventoryManager;
        var item = inventoryMnr.GetBagItem(itemId);

        Assets.Script.Engine.Engine.Instance.UIContainer.CreateValueChangeDialog(item);
    }

    /// <summary>
    /// The MagicChange type reaches the magic change dialog through this method.
    /// </summary>
    private void CreateOptionPrefixChangeDialog(ItemID itemId)
    {
        var inventoryMnr = Assets.Script.Engine.Engine.Instance.InventoryManager;
        var item = inventoryMnr.GetBagItem(itemId);

        Assets.Script.Engine.Engine.Instance.UIContainer.CreateMagicChangeDialog(item);
    }

    private void CreateLevelUpDialog(ItemID itemID)
    {
        var inventoryMnr = Assets.Script.Engine.Engine.Instance.InventoryManager;
        var item = inventoryMnr.GetBagItem(itemID);

        // Passes false as the dialog's second argument; the socket dialog below does the same.
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemLevelupDialog(item, false);
    }

    private void CreateOptionChangeDialog(ItemID itemID)
    {
        var inventoryMnr = Assets.Script.Engine.Engine.Instance.InventoryManager;
        var item = inventoryMnr.GetBagItem(itemID);

        Assets.Script.Engine.Engine.Instance.UIContainer.CreateOptionChangeDialog(item);
    }

    private void CreateExistingOptionChangeDialog(ItemID itemID)
    {
        var inventoryMgr = Assets.Script.Engine.Engine.Instance.InventoryManager;
        var item = inventoryMgr.GetBagItem(itemID);

        Assets.Script.Engine.Engine.Instance.UIContainer.CreateExistingOptionChangeDialog(item);
    }

    private void CreateItemSocketDialog(ItemID itemID)
    {
        var inventoryMnr = Assets.Script.Engine.Engine.Instance.InventoryManager;
        var item = inventoryMnr.GetBagItem(itemID);

        Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemSocketDialog(item, false);
    }

    /// <summary>
    /// Pet operations look the item up with FindPetItem instead of GetBagItem.
    /// </summary>
    private void CreatePetEvolveDialog(ItemID itemID)
    {
        var inventoryMnr = Assets.Script.Engine.Engine.Instance.InventoryManager;
        var petItem = inventoryMnr.FindPetItem(itemID);

        Assets.Script.Engine.Engine.Instance.UIContainer.CreatePetEvolveDialog(petItem);
    }

    private void CreatePetUpgradeDialog(ItemID itemID)
    {
        var inventoryMnr = Assets.Script.Engine.Engine.Instance.InventoryManager;
        var petItem = inventoryMnr.FindPetItem(itemID);

        // Pet upgrade reuses the item upgrade dialog, given the pet item and a null second
        // argument.
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemUpgradeDialog(petItem, null);
    }

    private void CreateRuneUpgradeDialog(bool bUpdrade, StackInventoryItem item)
    {
        // bUpdrade selects between the two rune modes, as chosen by the StackInventoryItem
        // overload of Execute.
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateStackItemChangeDialog(bUpdrade, item);
    }

    private void CreateSyntheticDialog(ItemID itemID)
    {
        var inventoryMnr = Assets.Script.Engine.Engine.Instance.InventoryManager;
        var item = inventoryMnr.GetBagItem(itemID);

        Assets.Script.Engine.Engine.Instance.UIContainer.CreateSyntheticDialog(item);
    }
}
