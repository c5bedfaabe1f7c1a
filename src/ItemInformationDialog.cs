/*
 * Shows the details of one inventory item and turns its action buttons into requests. SetData
 * reads the item's tables and fills the grade, description, value, level limit, experience bar,
 * rune sockets and buttons. It also saves its arguments so that RefreshDialog can replay them. The
 * set-effect area compares the item's prefix with the items passed to SetEquipItems, on either the
 * normal tab or the elite tab. SetEquipItems must therefore be called before SetData for an
 * equipped item that belongs to a set. Clicks go through OnButtonClick to forge menu actions,
 * equip and unequip requests, lock packets, storage moves or the owner's delegates, and most paths
 * then close the dialog through fadeOutEffect.
 */
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Engine.Option;
using Assets.Script.Engine;
using UnityEngine;
using Assets.Script.Common;

/// <summary>
/// Keeps one selected item at a time in m_selectedItem, and every helper below reads that field
/// rather than a parameter, so SetData has to run before any button handler or tab callback.
/// </summary>
public class ItemInformationDialog : DialogComponent
{
    /// <summary>
    /// Called by the sell button with the selected item's ID when the item is not locked; it is
    /// invoked without a null check, so it must be assigned in any layout that has a sell button.
    /// </summary>
    public System.Action<ItemID> CreateItemSellDialog;
    /// <summary>
    /// Called from ItemDisassembleRequest, either directly or after the one-time grade notice in
    /// CheckMythGradeItemSellHistory is confirmed.
    /// </summary>
    public System.Action<ItemID> CreateItemDisassembleDialog;
    /// <summary>
    /// Raised last by fadeOutEffect, after the tooltip is disposed, when it has been assigned.
    /// </summary>
    public System.Action OnFadeOut;
    public System.Action<ItemType, bool> PartsInvisibleAction;
    /// <summary>
    /// Whether this is assigned decides if the show-my-item button is shown at all; when pressed it
    /// receives the selected item's EquipTargetIndex.
    /// </summary>
    public System.Action<EquipIndex> OnClickShowMyItemButtonDelegate;

    public UILabel m_titleLabel;
    public UILabel m_itemDescLabel;
    public UILabel m_itemTradeCountLabel;
    public UILabel m_itemDescValueLabel;
    public UILabel m_defaultValueLabel;
    public UILabel m_levelLimitLabel;
    public UILabel m_expPercentLabel;
    /// <summary>
    /// Indexed by socket slot in step with m_runeValueLabel, m_descSockets, m_descRuneSockets and
    /// m_socketPlusSprites; SetData indexes all of them by the position in item.SocketInfos, so
    /// each needs at least that many entries.
    /// </summary>
    public UILabel[] m_runeDescLabel;
    public UILabel[] m_runeValueLabel;
    public UILabel m_optionChangeButtonLabel;
    public UILabel m_valueChangeButtonLabel;
    public UILabel m_itemStoryLabel;

    public UILabel m_showMyItemButtonLabel;
    public UILabel m_runeEquipButtonLabel;

    public UILabel m_gradeLabel;

    public UILabel m_imortalGradeLabel;
	public UILabel m_setEffectShowLabel;

    public GameObject m_setEffectAnchorSeticonObject;
    public UISprite m_setEffectBackgroundSprite;
    public UISprite m_setEffectSpriteLight2Sprite;
    public UILabel m_setEffectSetTitleLabel;
    public UILabel m_setEffectDescLabel;
    
    public UILabel m_petUpgradeButtonLabel;

    public UILabel m_petEvolveButtonLabel;

    public UILabel m_petDisassembleButtonLabel;

    public UILabel m_petSellButtonLabel;

    /// <summary>
    /// One icon per equip slot position; icon i is lit when i appears in the matching prefix set's
    /// SameParts, and its sprite name is built by appending i to the on or off prefix.
    /// </summary>
    public UISprite[] m_setEffectIcons;

    /// <summary>
    /// Shown only for Gear items with at least one socket, both when buttons are hidden and when
    /// they are active.
    /// </summary>
    public GameObject m_socketDataContainer;

    public UIToggle m_itemUpgradeGroupToggle;
    public UIButton m_optionChangeButton;
    public UIButton m_magicChagneButton;
    public UIButton m_valueChangeButton;
    /// <summary>
    /// Used in place of m_valueChangeButton for GuardianEquip and HeirEquip items and for grade X.
    /// </summary>
    public GameObject m_imortalValueChangeGO;

    public UIButton m_sellButton;
    public UIButton m_itemUpgradeButton;
    public UIButton m_itemLevelUpButton;
    public UIButton m_equipButton;
    public UIButton m_disassembleButton;
    public UIButton m_optionGroupChangeButton;
    public UIButton m_runeEquipButton;
    public UIButton m_exitButton;
    public UIButton m_itemStoryShowButton;
    public UIButton m_showMyItemButton;
    public UIButton m_setQuestionButton;
    public UIButton m_showSetEffectButton;
    public UIButton m_itemSynthesisButton;
    public UIButton m_allUnEquipButton;
    public UIButton m_petUpgradeButton;
    public UIButton m_petEvolveButton;
    public UIButton m_petDisassembleButton;
    public UIButton m_petSellButton;

    public UIPanel m_uiPanel;
    public GameObject m_itemStoryObject;
    public GameObject m_expGaugeContainer;
    public UISprite m_arrowSprite;
    public UIButton m_lockButton;
    public UISprite m_lockIcon;
    public UISprite m_gradeSprite;
    public UISprite m_imortalGradeSprite;
    public GameObject m_lockEffect;

    public GameObject m_setItemEffectContainer;

    public UIButton m_StorageMoveButton;
    public UILabel m_StorageMoveLabel;

    /// <summary>
    /// Template only; SetData clones it once into m_inventoryRenderer under m_uiPanel.
    /// </summary>
    public InventoryRenderer m_itemRenderer;
    /// <summary>
    /// Hidden with a near-zero alpha when a rune fills the socket and fully visible when the socket
    /// is empty.
    /// </summary>
    public UISprite[] m_socketPlusSprites;
    public UISprite[] m_descSockets;
    public UITextureLoaderFromAssetBundle[] m_descRuneSockets;
    public UIProgressBar m_itemExpProgressBar;
    public ForgeMenuBar forgeMenubarPrefab;
    /// <summary>
    /// The items that set bonuses are counted against; SetEquipItems swaps null for an empty array
    /// so the set code can read Length safely.
    /// </summary>
    InventoryItem[] m_equipedItems;

    /// <summary>
    /// Keeps a reference to the caller's array without copying it, so later changes to that array
    /// are seen on the next SetPartsData or PrefixDataInfoDialog call.
    /// </summary>
    public void SetEquipItems(InventoryItem[] equipItems)
    {
        if(equipItems != null) {
            m_equipedItems = equipItems;
        } else {
            m_equipedItems = new InventoryItem[0];
        }
    }

    public System.Action OnCloseStackItemInformationDialog { get; set; }
	/// <summary>
	/// Tab 0 shows the normal description and the Dynamic prefix set, and tab 1 shows the legend
	/// description and the Elite_Dynamic set; selectedTabbuttonIndex is read whenever set data is
	/// built.
	/// </summary>
	public TabContainer m_tabContainer;
	public UILabel m_setTitleLabel;

    /// <summary>
    /// Dims every socket frame to 0.01 alpha until SetData calls SetItemSockets with the item's
    /// real socket count.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        RefreshSocket();
    }

    /// <summary>
    /// Opened by the set question button. It takes the prefix type and index from the selected tab,
    /// finds the matching entry among the sets that the equipped items form, and passes its
    /// SameParts together with the 2 to 6 piece bonus lines to the set info dialog.
    /// </summary>
    void PrefixDataInfoDialog()
    {
        ItemPrefixType iptype;
        int prefixIndex;
        string setTitleText = string.Empty;
        PrefixSet[] prefixSets;
        // On tab 0 the prefix index and the set title both come from the item's dynamic option
        // group row.
        if (m_tabContainer.selectedTabbuttonIndex == 0)
        {
            iptype = ItemPrefixType.Dynamic;
            var dtable = DynamicOptionGroupTable.GetElement(m_selectedItem.DynamicOptionGroupID);
            prefixIndex = dtable.PrefixIndex;
            prefixSets = ItemPrefixOptionCombiner.GetPrefixSets(SettingToEquipIndexArray(m_equipedItems));
            setTitleText = dtable.Name;
        }
        else
        {
            // On tab 1 the prefix index comes from the item's own ElitePrefixIndex, and the title
            // is that index's type text from the combine table.
            iptype = ItemPrefixType.Elite_Dynamic;
            prefixIndex = m_selectedItem.Info.ElitePrefixIndex;
            prefixSets = ItemPrefixOptionCombiner.GetElitePrefixSets(SettingToEquipIndexArray(m_equipedItems));
            setTitleText = ItemPrefixCombineTable.GetPrefixTypeText(prefixIndex);
        }

        // Stays empty when no equipped set has this prefix; when several entries match, the last
        // one wins because the loop does not stop early.
        int[] loopStoper = new int[0];

        for (int i = 0; i < prefixSets.Length; i++)
        {
            if (prefixSets [i].PrefixIndex == prefixIndex) {
                loopStoper = prefixSets [i].SameParts;
            }
        }

        // The prefix data can be null when the item has no prefix, and it is passed on unchanged.
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateSetInfoDialog(iptype, setTitleText, loopStoper, GetSelectItemPrefixData(iptype), m_selectedItem.IsEquip, transform);
    }

    /// <summary>
    /// Builds a fixed 19-entry array indexed by slot. Each item goes to the position of its
    /// EquipTargetIndex, so an item with EquipTargetIndex 3 lands at items[3]. Empty slots stay
    /// null, a later item with the same index overwrites an earlier one, and an index outside 0 to
    /// 18 throws.
    /// </summary>
    InventoryItem[] SettingToEquipIndexArray(InventoryItem[] data)
    {
        InventoryItem[] items = new InventoryItem[19];
        for(int i = 0; i < data.Length; i++) {
            items[(int)data[i].EquipTargetIndex] = data[i];
        }

        return items;
    }

    /// <summary>
    /// Builds one line for each set size from 2 to 6 pieces, using the level-1 description and
    /// value of the option that the combine table lists for that size. It returns null when the
    /// dynamic group row is missing or the prefix index is -1.
    /// </summary>
    string[] GetSelectItemPrefixData(ItemPrefixType type)
    {
        // -1 means the item belongs to no set, on both tabs.
        int prefixIndex = -1;

        if (type == ItemPrefixType.Dynamic)
        {
            DynamicOptionGroupElement dElement = DynamicOptionGroupTable.GetElement(m_selectedItem.DynamicOptionGroupID);

            if (dElement == null)
                return null;
            prefixIndex = dElement.PrefixIndex;
        }
        else
        {
            prefixIndex = m_selectedItem.Info.ElitePrefixIndex;
        }

        if (prefixIndex == -1)
            return null;

        // Every one of the five rows is dereferenced below, so the combine table must hold sizes 2
        // through 6 for any prefix index that reaches this point.
        var data2 = ItemPrefixCombineTable.Get(prefixIndex, 2);
        var data3 = ItemPrefixCombineTable.Get(prefixIndex, 3);
        var data4 = ItemPrefixCombineTable.Get(prefixIndex, 4);
        var data5 = ItemPrefixCombineTable.Get(prefixIndex, 5);
        var data6 = ItemPrefixCombineTable.Get(prefixIndex, 6);
        OptionTableInfo info2 = OptionTable.GetInfo(data2.m_optionTableID);
        OptionTableInfo info3 = OptionTable.GetInfo(data3.m_optionTableID);
        OptionTableInfo info4 = OptionTable.GetInfo(data4.m_optionTableID);
        OptionTableInfo info5 = OptionTable.GetInfo(data5.m_optionTableID);
        OptionTableInfo info6 = OptionTable.GetInfo(data6.m_optionTableID);

        // Each entry is the piece count followed by the ItemSetText string, the option
        // description, a space and the value; for example, the first entry begins with "2".
        List<string> result = new List<string>() {
            2+UIStringDatas.GetStringData (UIStringDatas.StringData.ItemSetText)+info2.GetDesc(1, false) + " " + info2.GetValue(1, false),
            3+UIStringDatas.GetStringData (UIStringDatas.StringData.ItemSetText)+info3.GetDesc(1, false) + " " + info3.GetValue(1, false),
            4+UIStringDatas.GetStringData (UIStringDatas.StringData.ItemSetText)+info4.GetDesc(1, false) + " " + info4.GetValue(1, false),
            5+UIStringDatas.GetStringData (UIStringDatas.StringData.ItemSetText)+info5.GetDesc(1, false) + " " + info5.GetValue(1, false),
            6+UIStringDatas.GetStringData (UIStringDatas.StringData.ItemSetText)+info6.GetDesc(1, false) + " " + info6.GetValue(1, false)
        };

        return result.ToArray();

    }

    /// <summary>
    /// Resets the set label and every icon to their default state, then lights the icons and fills
    /// in the bonus only for an equipped item that has a prefix on the current tab. For example,
    /// SameParts {0, 2, 5} turns on icons 0, 2 and 5 and shows the 3-piece row's option after the
    /// text "3" and the ItemSetText string.
    /// </summary>
    void SetPartsData(InventoryItem item)
    {
        m_setEffectShowLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SetEffectDefaultStr);
        m_setEffectShowLabel.applyGradient = false;
        // This default colour is the one restored in the else branches below whenever no set bonus
        // is active.
        m_setEffectShowLabel.color = NGUIMath.HexToColor(0x8c8b8aff);

        for (int i = 0; i < m_setEffectIcons.Length; i++) {
            m_setEffectIcons[i].spriteName = "seticon_off_0" + i;
        }

        int prefixIndex = -1;

        InventoryItem[] test;

        if (m_tabContainer.selectedTabbuttonIndex == 0)
        {
            // The normal tab's title is formatted with an empty prefix, and the elite tab's title
            // is formatted with the Extremity text.
            m_setTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SetTitle, string.Empty);

            // Unequipped items and items without a dynamic group keep the reset state set above.
            if (!item.IsEquip || item.DynamicOptionGroupID <= 0)
            {
                return;
            }
            // This is where m_equipedItems is read; SetEquipItems must have been called before
            // this, or the array is null.
            test = SettingToEquipIndexArray(m_equipedItems);

            var prefixSet = ItemPrefixOptionCombiner.GetPrefixSets (test);

            DynamicOptionGroupElement dElement = DynamicOptionGroupTable.GetElement(item.DynamicOptionGroupID);
            prefixIndex = dElement.PrefixIndex;

            if(prefixIndex != -1 && prefixSet != null)
            {
                int[] loopStoper = new int[0];

                for(int i=0; i<prefixSet.Length; i++)
                {
                    if(prefixSet[i].PrefixIndex == prefixIndex)
                    {
                        loopStoper = prefixSet [i].SameParts;
                    }
                }

                // Icons light up only when at least two slots share the prefix; with zero or one
                // slot they all stay off.
                if (loopStoper.Length > 1) {

                    for (int i = 0; i < m_setEffectIcons.Length; i++) {
                        bool hasSameIndex = HasSameIndex (i, loopStoper);
                        m_setEffectIcons [i].spriteName = hasSameIndex ? "seticon_on_0" + i : "seticon_off_0" + i;
                    }
                }

                // The lookup uses the matched slot count as the piece number, so 0 or 1 is looked
                // up too, and a missing row ends the method with the defaults still showing.
                var prefix = ItemPrefixCombineTable.Get(prefixIndex, loopStoper.Length);

                if (prefix == null) {
                    return;
                }

                OptionTableInfo info = OptionTable.GetInfo(prefix.m_optionTableID);

                // The bonus text and white gradient are used only for two or more matching parts;
                // otherwise the default text and colour are written again.
                if (loopStoper.Length > 1 && item.IsEquip)
                {
                    m_setEffectShowLabel.text = loopStoper.Length + UIStringDatas.GetStringData(UIStringDatas.StringData.ItemSetText) + info.GetDesc(1, false) + " " + info.GetValue(1, false);
                    m_setEffectShowLabel.applyGradient = true;
                    m_setEffectShowLabel.color = NGUIMath.HexToColor(0xffffffff);
                }
                else
                {
                    m_setEffectShowLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SetEffectDefaultStr);
                    m_setEffectShowLabel.applyGradient = false;
                    m_setEffectShowLabel.color = NGUIMath.HexToColor(0x8c8b8aff);
                }
            }
        }
        else
        {
            string extremiyText = UIStringDatas.GetStringData(UIStringDatas.StringData.Extremity) + " ";
            m_setTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SetTitle, extremiyText);

            // SetPartsData is only called with m_selectedItem, so this check and the item.Info
            // reads below refer to the same item.
            if (!item.IsEquip || m_selectedItem.Info.ElitePrefixIndex == -1)
            {
                return;
            }

            test = SettingToEquipIndexArray(m_equipedItems);

            // Same flow as the normal tab, but the sets come from the elite prefix combiner.
            var ePrefixSet = ItemPrefixOptionCombiner.GetElitePrefixSets (test);

            prefixIndex = item.Info.ElitePrefixIndex;

            if(prefixIndex != -1 && ePrefixSet != null)
            {
                
                int[] loopStoper = new int[0];

                for(int i=0; i<ePrefixSet.Length; i++)
                {
                    if(ePrefixSet[i].PrefixIndex == prefixIndex)
                    {
                        loopStoper = ePrefixSet [i].SameParts;
                    }
                }

                if(loopStoper.Length > 1)
                {

                    for (int i = 0; i < m_setEffectIcons.Length; i++)
                    {
                        bool hasSameIndex = HasSameIndex(i, loopStoper);
                        m_setEffectIcons [i].spriteName = hasSameIndex ? "seticon_on_0" + i : "seticon_off_0" + i;
                    }
                }

                // As on the normal tab, the piece number is the count of matched slots, and a
                // missing row leaves the defaults in place.
                var prefix = ItemPrefixCombineTable.Get(prefixIndex, loopStoper.Length);

                if (prefix == null) {
                    return;
                }


                OptionTableInfo info = OptionTable.GetInfo(prefix.m_optionTableID);

                if (loopStoper.Length > 1 && item.IsEquip)
                {
                    m_setEffectShowLabel.text = loopStoper.Length + UIStringDatas.GetStringData(UIStringDatas.StringData.ItemSetText) + info.GetDesc(1, false) + " " + info.GetValue(1, false);
                    m_setEffectShowLabel.applyGradient = true;
                    m_setEffectShowLabel.color = NGUIMath.HexToColor(0xffffffff);
                }
                else
                {
                    m_setEffectShowLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SetEffectDefaultStr);
                    m_setEffectShowLabel.applyGradient = false;
                    m_setEffectShowLabel.color = NGUIMath.HexToColor(0x8c8b8aff);
                }
            }
        }

    }


    /// <summary>
    /// Linear membership test that scans the whole array; an empty array gives false.
    /// </summary>
    bool HasSameIndex(int index, int[] datas)
    {

        bool hasSameIndex = false;

        for (int i = 0; i < datas.Length; i++)
        {
            if (datas [i] == index)
            {
                hasSameIndex = true;
            }
        }

        return hasSameIndex;

    }
   
    /// <summary>
    /// Replays the last SetData call with its saved item, compare item, button flag and inventory
    /// flag, so SetData must have run at least once before this.
    /// </summary>
    public void RefreshDialog()
    {
        SetData(m_selectedItem, m_saveEquipedItem, m_backupButtonState, m_bakcupIsMyInven);
    }

    /// <summary>
    /// The four saved SetData arguments that RefreshDialog passes back in.
    /// </summary>
    ServerLibrary.Packets.InventoryItem m_selectedItem;
    ServerLibrary.Packets.InventoryItem m_saveEquipedItem;
    bool m_backupButtonState;
    bool m_bakcupIsMyInven;

    /// <summary>
    /// Clone of m_itemRenderer, created on the first SetData and reused afterwards;
    /// SetItemLockButton reads its lock marker.
    /// </summary>
    InventoryRenderer m_inventoryRenderer;

    /// <summary>
    /// Child labels of the action buttons, looked up again on every SetButtonLabel call;
    /// SetItemButtonState later rewrites itemUpgradeButtonLabel.
    /// </summary>
    UILabel sellButtonLabel;
    UILabel itemUpgradeButtonLabel;
    UILabel levelUpButtonLabel;
    UILabel equipButtonLabel;
    UILabel disassembleButtonLabel;
    UILabel synthesisButtonLabel;

    /// <summary>
    /// Set while the set-effect button is held; OnButtonPress does not create another tooltip while
    /// it is non-null, and fadeOutEffect disposes it.
    /// </summary>
    public TooltipRenderer m_tooltip = null;

    /// <summary>
    /// Fills the whole dialog for an item. The title and buttons are set first, then the texts,
    /// renderer, experience, sockets and slot-group rules. The lock button and option tabs come
    /// last, because OnClickOptionTabButton rewrites the description label and the option change
    /// buttons that earlier steps set.
    /// </summary>
    public void SetData(ServerLibrary.Packets.InventoryItem item, ServerLibrary.Packets.InventoryItem equipItem = null, bool buttonDisabled = false, bool isOnMyInven = false)
    {
        m_isOnMyInven = isOnMyInven;
        ItemInfo itemInfo = ItemTable.GetItemInfo(item.ItemTableID);

        int maxExp = 0;

        // The experience cap comes from the pet grade table for pets and from the grade table's
        // upgrade requirement for every other item type.
        if (itemInfo.Type == ItemType.Pet)
        {
            maxExp = PetGradeTable.GetExp(itemInfo.Grade);
        }
        else
        {
            ItemGradeInfo gradeInfo = ItemGradeTable.GetGradeInfo(itemInfo.GetGradeKey());
            maxExp = gradeInfo.NeedUpgradeExp(itemInfo.Type);
        }

        // Ratio of current to capped experience, with 0 when the cap is 0 to avoid dividing by
        // zero; for example, Exp 150 with a cap of 600 gives 0.25, which the P1 format shows as
        // about 25.0%.
        float percent = maxExp != 0 ? (float)item.Exp /(float)maxExp : 0;

        // The renderer's x position depends on whether this layout has a sell button, and it is
        // applied only when the renderer is first created.
        float rendererPosX = m_sellButton == null ? -408 : 227; 

        m_selectedItem = item;
        m_saveEquipedItem = equipItem;
        m_backupButtonState = buttonDisabled;
        m_bakcupIsMyInven = isOnMyInven;

        SetItemGrade(m_gradeSprite, m_gradeLabel);
        SetItemGrade(m_imortalGradeSprite, m_imortalGradeLabel);

        SetButtonLabel();

        // A disabled dialog hides the action buttons; otherwise each button is enabled from the
        // item's grade, category and limits.
        if(buttonDisabled == true)
        {
            AllButtonHide();
        }
        else
        {
            SetItemButtonState();
        }

        SetTradeCount (item);
        
        m_itemDescLabel.text = m_selectedItem.UniqueDescAppendValue;

        m_expGaugeContainer.SetActive(ItemTypeHelper.IsInCategory(item.Info.Category, ItemCategory.Gear));

        // An equipped item shows its own value text. Otherwise the text is computed against the
        // TotalValue of whatever is equipped in the item's target slot, or at level 0 when that
        // slot is empty.
        if (m_selectedItem.IsEquip)
        {
            m_defaultValueLabel.text = m_selectedItem.GetValueLevelDesc();
        }
        else
        {
            var equipedItem = Assets.Script.Engine.Engine.Instance.InventoryManager.GetEquippedItem(m_selectedItem.EquipTargetIndex);
            if(equipedItem == null)
            {
                m_defaultValueLabel.text = m_selectedItem.GetValueLevelDesc(0);
            }
            else
            {
                m_defaultValueLabel.text = m_selectedItem.GetTotalValueLevelDesc(equipedItem.TotalValue);
            }
        }

        bool isMarked = false;

        // HeirEquip items are level-checked under their own category and everything else as Equip;
        // isMarked controls the arrow sprite.
        if(item.Info.NativeCategory == ItemCategory.HeirEquip) {
            m_levelLimitLabel.text = UIUnitConverter.RequireLvCheck(item.Info.RequireLv, Engine.Instance.PlayerInfo.Level.RawValue, out isMarked, item.Info.NativeCategory);
        } else {
            m_levelLimitLabel.text = UIUnitConverter.RequireLvCheck(item.Info.RequireLv, Engine.Instance.PlayerInfo.Level.RawValue, out isMarked, ItemCategory.Equip);
        }

        if (m_arrowSprite != null)
        {
            m_arrowSprite.gameObject.SetActive(isMarked);
        }


        // Created only once per dialog, so rendererPosX from later calls is not applied again.
        if(m_inventoryRenderer == null)
        {
            m_inventoryRenderer = UnityEngine.Object.Instantiate(m_itemRenderer) as InventoryRenderer;
            m_inventoryRenderer.transform.parent = m_uiPanel.transform;
            m_inventoryRenderer.transform.localScale = Vector3.one;
            m_inventoryRenderer.transform.localPosition = new Vector3(rendererPosX, 88f, 0f);
        }

        if (!string.IsNullOrEmpty(item.Info.ItemDesc))
        {
            m_itemStoryLabel.text = item.Info.ItemDesc;
            m_itemStoryShowButton.gameObject.SetActive(true);
        }

        // The story panel starts closed on every SetData; ItemInfoVisible opens and closes it.
        m_itemStoryObject.SetActive(false);

        m_selectedItem = item;

        m_inventoryRenderer.setData(item, null);

        // Equipping needs the player's level to be at least RequireLv and a class match from
        // ItemEquipType; an expired item in the bag cannot be equipped either.
        m_equipButton.isEnabled = (item.Info.RequireLv <= Engine.Instance.PlayerInfo.Level.RawValue && ItemEquipType(item.Info.ClassID.RawValue, Engine.Instance.PlayerInfo.ClassID));
        if (!m_selectedItem.IsEquip && item.IsExpired())
        {
            m_equipButton.isEnabled = false;
        }

        if (m_itemExpProgressBar != null)
            m_itemExpProgressBar.value = percent;

        if (m_expPercentLabel != null)
            m_expPercentLabel.text = percent > 0 ? percent.ToString("P1") : "0%";

        // Grades 6 and above always show a full bar and the max text, on whichever exp widgets
        // the layout has.
        if(((int)item.Info.Grade) >= 6)
        {
            if (m_itemExpProgressBar != null)
                m_itemExpProgressBar.value = 1f;
            if (m_expPercentLabel != null)
                m_expPercentLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaxText);
        }

        // Sockets are filled in for Equip-category items except accessories and cloaks.
        int socketCount = item.Info.SocketCount;

        if(ItemTypeHelper.IsInCategory(item.Info.Category, ItemCategory.Equip)
            && item.Info.Category != ItemCategory.Accessory
            && item.Info.Type != ItemType.Cloak)
        {
            SetItemSockets(socketCount);

            // A filled socket shows its rune icon. A rune with LimitID -1, or one whose FinishDay
            // is still ahead of game time, shows its option in white; an expired rune is greyed
            // and shows the limited message.
            for (int i = 0; i < item.SocketInfos.Length; i++)
            {
                if (item.SocketInfos[i] != StackItemTableID.Invalid)
                {
                    var stackItemInfo = StackItemTable.GetInfo(item.SocketInfos[i]);
                    
                    m_descRuneSockets[i].SetTextureName(stackItemInfo.IconID);
                    m_descRuneSockets[i].GetTexture().alpha = 1f;

                    if(stackItemInfo.LimitID == -1 || Util.GetGameTimeSince() < stackItemInfo.LimitInfo.FinishDay) {
                        m_descRuneSockets[i].GetTexture().color = Color.white;
                        m_runeDescLabel[i].text = stackItemInfo.UniqueOption.GetDesc(1, false);
                        m_runeValueLabel[i].text = stackItemInfo.UniqueOption.GetValue(1, false);
                    } else {
                        m_descRuneSockets[i].GetTexture().color = Color.grey;
                        m_runeDescLabel[i].text = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedMessage);
                        m_runeValueLabel[i].text = string.Empty;
                    }

                    m_runeDescLabel[i].alpha = 1f;
                    // Near-zero alpha hides the plus sign while leaving its object active.
                    m_socketPlusSprites[i].alpha = 0.001f;

                    // The fourth socket of a weapon, index 3, uses the slot_slot02 frame, and
                    // every other socket uses slot_slot01.
                    if(item.Info.Type == ItemType.Weapon && i == 3)
                    {
                        m_descSockets[i].spriteName = "slot_slot02";
                    }
                    else
                    {
                        m_descSockets[i].spriteName = "slot_slot01";
                    }
                }
                else
                {

                    // Empty sockets inside the item's socket count read EmptySlot at 0.7 alpha,
                    // and those past the count are left blank.
                    if (i < socketCount)
                    {
                        m_runeDescLabel[i].text = UIStringDatas.GetStringData(UIStringDatas.StringData.EmptySlot);
                        m_runeDescLabel[i].alpha = 0.7f;
                    }
                    else
                    {
                        m_runeDescLabel[i].text = string.Empty;
                    }

                    m_runeValueLabel[i].text = string.Empty;
                    m_socketPlusSprites[i].alpha = 1f;
                    m_descRuneSockets[i].GetTexture().alpha = 0.001f;

                    if (item.Info.Type == ItemType.Weapon && i == 3)
                    {
                        m_descSockets[i].spriteName = "slot_slot02";
                    }
                    else
                    {
                        m_descSockets[i].spriteName = "slot_slot01";
                    }
                }
            }
        }

        // The button is hidden when no delegate is assigned; otherwise it is enabled only when
        // something is equipped in the selected item's target slot.
        if(m_showMyItemButton != null)
        {
            if (OnClickShowMyItemButtonDelegate == null)
            {
                m_showMyItemButton.gameObject.SetActive(false);
            }
            else
            {
                m_showMyItemButton.isEnabled = null != Engine.Instance.InventoryManager.GetEquippedItem(m_selectedItem.EquipTargetIndex);
            }
        }

        // The set-effect section is shown for Gear and cloaks and always hidden for HeirEquip.
        if(item.Info.NativeCategory == ItemCategory.HeirEquip) {
            m_setItemEffectContainer.SetActive(false);
        } else {
            m_setItemEffectContainer.SetActive(ItemTypeHelper.IsInCategory(item.Info.Category, ItemCategory.Gear) || item.Info.Type == ItemType.Cloak);
        }

        // An item that belongs to another equipment slot group, and not None, cannot be moved to
        // storage or disassembled from here, so those buttons are hidden.
        if(Engine.Instance.CurrentEquipmentSlotGroup != m_selectedItem.EquipmentSlotGroup && m_selectedItem.EquipmentSlotGroup != EquipmentSlotGroup.None) {
            if(m_StorageMoveButton != null) {
                m_StorageMoveButton.gameObject.SetActive(false);
            }

            if(m_disassembleButton != null) {
                m_disassembleButton.gameObject.SetActive(false);
            }
        }

        // Unequip-all is offered only for items in the Etc slot group.
        if(m_allUnEquipButton != null) {
            if(m_selectedItem.EquipmentSlotGroup == EquipmentSlotGroup.Etc) {
                m_allUnEquipButton.gameObject.SetActive(true);
            } else {
                m_allUnEquipButton.gameObject.SetActive(false);
            }
        }



        SetItemLockButton();
        CreateOptionTabButton();
        SetOptionTabButton();
    }

    /// <summary>
    /// Shared by the normal and the immortal grade widgets, both filled from m_selectedItem.
    /// </summary>
    void SetItemGrade(UISprite gradeSprte, UILabel gradeLabel )
    {
        gradeLabel.text = UIUnitConverter.GetItemGradeText(m_selectedItem);
        gradeSprte.spriteName = UIUnitConverter.GetItemGradeSpriteName(m_selectedItem);
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this is true for Gear that is neither
    /// GuardianEquip nor HeirEquip, or for a cloak whose grade is neither X nor HE. It picks Reset
    /// over OptionChange and hides the magic change button.
    /// </summary>
    bool IsExistingItem()
    {
        return ItemTypeHelper.IsInCategory(m_selectedItem.Info.Category, ItemCategory.Gear)
            && m_selectedItem.Info.NativeCategory != ItemCategory.GuardianEquip &&
            m_selectedItem.Info.NativeCategory != ItemCategory.HeirEquip ||
            m_selectedItem.Info.Type == ItemType.Cloak && m_selectedItem.Info.Grade != GradeType.X && m_selectedItem.Info.Grade != GradeType.HE;
    }

    /// <summary>
    /// Value change applies to Gear and to cloaks.
    /// </summary>
    bool IsValueChangeItem()
    {
        return ItemTypeHelper.IsInCategory(m_selectedItem.Info.Category, ItemCategory.Gear) ||
        m_selectedItem.Info.Type == ItemType.Cloak;
    }

    /// <summary>
    /// The trade count is always blank on iPhone builds. Elsewhere it appears for items at level 11
    /// or higher that are not costumes, formatted with the item's TradePossibleCount and the
    /// ItemTradeMaxCount formula value.
    /// </summary>
    void SetTradeCount(ServerLibrary.Packets.InventoryItem item)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_itemTradeCountLabel.text = string.Empty;
            return;
        }

        bool tradePossibleCountShow = item.Level >= 11 && !ItemTypeHelper.IsInCategory(item.Info.Category, ItemCategory.Costume);

        if(tradePossibleCountShow) {
            m_itemTradeCountLabel.text = string.Format (UIStringDatas.GetStringData (UIStringDatas.StringData.AuctionPossibleCount), item.TradePossibleCount, LocalFormulaTable.Get (LocalFormulaDataTitle.ItemTradeMaxCount).Value);
        } else {
            m_itemTradeCountLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Shows the first count socket frames, labels and rune icons and hides the rest; for example,
    /// count 2 with four slots leaves slots 0 and 1 visible and hides slots 2 and 3.
    /// </summary>
    void SetItemSockets(int count)
    {
        for(int i=0; i<m_descSockets.Length; i++)
        {
            m_descSockets[i].alpha = (i < count) ? 1 : 0;
            m_runeDescLabel[i].gameObject.SetActive((i < count));
            m_descRuneSockets[i].gameObject.SetActive((i < count));
        } 
    }

    /// <summary>
    /// An item class of 10 is accepted for every player class; any other class must match the
    /// player's exactly.
    /// </summary>
    bool ItemEquipType(int itemClass, int playerClass)
    {
        if (itemClass == 10)
        {
            return true;
        }
        else if (itemClass == playerClass)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hides the action buttons when SetData is called with buttonDisabled; the buttons checked for
    /// null here are optional in some layouts, while the others must exist.
    /// </summary>
    void AllButtonHide()
    {
        if (m_sellButton != null)
        {
            m_sellButton.gameObject.SetActive(false);
        }

        if (m_disassembleButton != null)
        {
            m_disassembleButton.gameObject.SetActive(false);
        }

        m_itemUpgradeButton.gameObject.SetActive(false);
        m_itemLevelUpButton.gameObject.SetActive(false);
        m_itemSynthesisButton.gameObject.SetActive(false);

        if (m_optionChangeButton != null)
        {
            m_optionChangeButton.gameObject.SetActive(false);
        }

        if (m_magicChagneButton != null)
        {
            m_magicChagneButton.gameObject.SetActive(false);
        }

        if (m_valueChangeButton != null)
        {
            m_valueChangeButton.gameObject.SetActive(false);
        }

        if (m_imortalValueChangeGO != null)
        {
            m_imortalValueChangeGO.SetActive(false);
        }

        m_equipButton.gameObject.SetActive(false);
        m_runeEquipButton.gameObject.SetActive(false);

        // The socket panel still shows for socketed Gear so the runes can be read even without
        // buttons.
        bool hasSocket = ItemTypeHelper.IsInCategory(m_selectedItem.Info.Category, ItemCategory.Gear) && m_selectedItem.Info.SocketCount > 0;
        m_socketDataContainer.SetActive(hasSocket);

        if (m_StorageMoveButton != null)
        {
            m_StorageMoveButton.gameObject.SetActive(false);
        }

        if (m_petEvolveButton != null)
        {
            m_petEvolveButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets which buttons are visible and enabled for the selected item. Visibility of the option
    /// and magic change buttons is decided again by OnClickOptionTabButton, which runs later in
    /// SetData.
    /// </summary>
    void SetItemButtonState()
    {
        // Level-up is possible below the grade's maximum item level and only for items with no
        // LimitID.
        m_itemLevelUpButton.isEnabled = ItemMaxLevelHelper.GetMaxItemLevel(m_selectedItem.Info.Grade) > m_selectedItem.Level && m_selectedItem.Info.LimitID == -1;
        m_itemLevelUpButton.gameObject.SetActive(true);

        bool hasSocket = ItemTypeHelper.IsInCategory(m_selectedItem.Info.Category, ItemCategory.Gear) && m_selectedItem.Info.SocketCount > 0;
        m_socketDataContainer.SetActive(hasSocket);
        m_runeEquipButton.isEnabled = hasSocket;

        if (m_disassembleButton != null)
        {
            m_disassembleButton.isEnabled = m_selectedItem.Info.DisassembleID != -1;
        }

        if (m_optionChangeButton != null)
        {
            // Option change needs dynamic options, a Gear category, no LimitID and a grade other
            // than HE.
            m_optionChangeButton.isEnabled = m_selectedItem.DynamicOptions.Length != 0
                && ItemTypeHelper.IsInCategory(m_selectedItem.Info.Category, ItemCategory.Gear)
                && m_selectedItem.Info.LimitID == -1
                && m_selectedItem.Info.Grade != GradeType.HE;
        }

        if (m_magicChagneButton != null)
        {
            // Magic change is shown only for items outside IsExistingItem. It is enabled for Gear
            // with dynamic options, except items whose elite prefix equals the
            // ElementalEquip_Group formula value or that carry a LimitID.
            m_magicChagneButton.gameObject.SetActive(!IsExistingItem());

            if (m_magicChagneButton.gameObject.activeSelf)
            {
                m_magicChagneButton.isEnabled = m_selectedItem.DynamicOptions.Length != 0 && ItemTypeHelper.IsInCategory(m_selectedItem.Info.Category, ItemCategory.Gear);
            }

            if (m_magicChagneButton.isEnabled)
            {
                m_magicChagneButton.isEnabled = m_selectedItem.Info.ElitePrefixIndex != LocalFormulaTable.Get(LocalFormulaDataTitle.ElementalEquip_Group).Value
                    && m_selectedItem.Info.LimitID == -1;
            }
        }

        // Upgrading requires Gear below grade value 7 and no LimitID; grade X never upgrades.
        bool upgradeButtonState = ItemTypeHelper.IsInCategory(m_selectedItem.Info.Category, ItemCategory.Gear)
            && (int)m_selectedItem.Info.Grade < 7
            && m_selectedItem.Info.LimitID == -1;

        if (m_selectedItem.Info.Grade == GradeType.X)
        {
            upgradeButtonState = false;
        }
        else if (m_selectedItem.Info.Grade == GradeType.SS && m_selectedItem.Info.NativeCategory == ItemCategory.HeirEquip)
        {
            upgradeButtonState = false;
            m_itemLevelUpButton.gameObject.SetActive(false);

            if (m_disassembleButton != null)
            {
                m_disassembleButton.isEnabled = true;
            }
        }

        // Synthesis is offered only for unequipped items. Grade X non-accessories qualify; grade X
        // and SS accessories qualify except cloaks; everything else is hidden.
        if (m_selectedItem.Info.Grade == GradeType.X && m_selectedItem.Info.NativeCategory != ItemCategory.Accessory)
        {
            m_itemSynthesisButton.gameObject.SetActive(!m_selectedItem.IsEquip);
        }
        else if (m_selectedItem.Info.Grade == GradeType.X || (m_selectedItem.Info.Grade == GradeType.SS && m_selectedItem.Info.NativeCategory == ItemCategory.Accessory))
        {
            m_itemSynthesisButton.gameObject.SetActive(m_selectedItem.Info.Type != ItemType.Cloak && !m_selectedItem.IsEquip);
        }
        else
        {
            m_itemSynthesisButton.gameObject.SetActive(false);
        }

        m_itemSynthesisButton.isEnabled = m_selectedItem.Info.LimitID == -1;

        m_itemUpgradeButton.gameObject.SetActive(upgradeButtonState);

        // At level 5 below SS the label stays Upgrade. For SS items that are not HeirEquip, the
        // button reads KingdomStone and is shown only when a kingdom stone row exists, and
        // OnButtonClick sends SS items to the kingdom stone dialog.
        if (upgradeButtonState)
        {
            if (m_selectedItem.Level == 5 && m_selectedItem.Info.Grade != GradeType.SS)
            {
                if (itemUpgradeButtonLabel != null)
                {
                    itemUpgradeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Upgrade);
                }
            }
            else if (m_selectedItem.Info.Grade == GradeType.SS && m_selectedItem.Info.NativeCategory != ItemCategory.HeirEquip)
            {
                KingdomStoneTableInfo kingdomStoneInfo = KingdomStoneTable.GetInfo(m_selectedItem.Info.KingdomStoneID);
                m_itemUpgradeButton.gameObject.SetActive(kingdomStoneInfo != null);

                if (itemUpgradeButtonLabel != null)
                {
                    itemUpgradeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStone);
                }
            }
        }

        if (m_petEvolveButton != null)
        {
            m_petEvolveButton.gameObject.SetActive(m_selectedItem.Info.Type == ItemType.Pet);
        }

        // Both value buttons are hidden first and then at most one is shown. The HE branch uses
        // both fields without null checks, so layouts that show HE items need both.
        SetValueHide();

        if (m_selectedItem.Info.NativeCategory == ItemCategory.GuardianEquip || m_selectedItem.Info.NativeCategory == ItemCategory.HeirEquip)
        {
            if (m_imortalValueChangeGO != null)
            {
                m_imortalValueChangeGO.SetActive(IsValueChangeItem());
            }
        }
        else if (m_selectedItem.Info.Grade == GradeType.X)
        {
            if (m_imortalValueChangeGO != null)
            {
                m_imortalValueChangeGO.SetActive(IsValueChangeItem());
            }
        }
        else if (m_selectedItem.Info.Grade == GradeType.HE)
        {
            m_imortalValueChangeGO.SetActive(false);
            m_valueChangeButton.gameObject.SetActive(false);
        }
        else if (m_valueChangeButton != null)
        {
            m_valueChangeButton.gameObject.SetActive(IsValueChangeItem());
        }
    }

    void SetValueHide()
    {
        if (m_imortalValueChangeGO != null)
        {
            m_imortalValueChangeGO.SetActive(false);
        }

        if (m_valueChangeButton != null)
        {
            m_valueChangeButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The title reads as the equipped item only when the item is equipped in the current slot
    /// group or in Etc; equipped items from other groups read as selected, and costumes use their
    /// own strings.
    /// </summary>
    void SetButtonLabel()
    {
        if (m_selectedItem.IsEquip)
        {
            if (Engine.Instance.CurrentEquipmentSlotGroup == m_selectedItem.EquipmentSlotGroup || m_selectedItem.EquipmentSlotGroup == EquipmentSlotGroup.Etc)
            {
                m_titleLabel.text = m_selectedItem.Info.Category == ItemCategory.Costume
                    ? UIStringDatas.GetStringData(UIStringDatas.StringData.CurrentEquipedCostume)
                    : UIStringDatas.GetStringData(UIStringDatas.StringData.CurrentEquipedItem);
            }
            else
            {
                m_titleLabel.text = m_selectedItem.Info.Category == ItemCategory.Costume
                    ? UIStringDatas.GetStringData(UIStringDatas.StringData.CurrentEquipedCostume)
                    : UIStringDatas.GetStringData(UIStringDatas.StringData.CurrentSelectedItem);
            }
        }
        else
        {
            m_titleLabel.text = m_selectedItem.Info.Category == ItemCategory.Costume
                ? UIStringDatas.GetStringData(UIStringDatas.StringData.CurrentSelectedcostume)
                : UIStringDatas.GetStringData(UIStringDatas.StringData.CurrentSelectedItem);
        }

        if (m_sellButton != null)
        {
            sellButtonLabel = m_sellButton.GetComponentInChildren<UILabel>();
        }

        itemUpgradeButtonLabel = m_itemUpgradeButton.GetComponentInChildren<UILabel>();
        levelUpButtonLabel = m_itemLevelUpButton.GetComponentInChildren<UILabel>();
        equipButtonLabel = m_equipButton.GetComponentInChildren<UILabel>();
        synthesisButtonLabel = m_itemSynthesisButton.GetComponentInChildren<UILabel>();

        if (m_disassembleButton != null)
        {
            disassembleButtonLabel = m_disassembleButton.GetComponentInChildren<UILabel>();
        }

        if (sellButtonLabel != null)
        {
            sellButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Sell);
        }

        if (itemUpgradeButtonLabel != null)
        {
            itemUpgradeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Upgrade);
        }

        if (synthesisButtonLabel != null)
        {
            synthesisButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Synthetic);
        }

        // The equip label mirrors the routing in OnButtonClick. Items equipped in the current
        // group or in Etc read UnEquip, items equipped elsewhere read NowEquip, slots from Emblem
        // onward always read UnEquip, and unequipped items read NowEquip.
        if (equipButtonLabel != null)
        {
            if (m_selectedItem.IsEquip)
            {
                if (m_selectedItem.EquipTargetIndex < EquipIndex.Emblem)
                {
                    equipButtonLabel.text = (Engine.Instance.CurrentEquipmentSlotGroup == m_selectedItem.EquipmentSlotGroup || m_selectedItem.EquipmentSlotGroup == EquipmentSlotGroup.Etc)
                        ? UIStringDatas.GetStringData(UIStringDatas.StringData.UnEquip)
                        : UIStringDatas.GetStringData(UIStringDatas.StringData.NowEquip);
                }
                else
                {
                    equipButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.UnEquip);
                }
            }
            else
            {
                equipButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NowEquip);
            }
        }

        if (levelUpButtonLabel != null)
        {
            levelUpButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BuildUp);
        }

        if (disassembleButtonLabel != null)
        {
            disassembleButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemInfomationDissassembleAndSell);
        }

        if (m_optionChangeButtonLabel != null)
        {
            m_optionChangeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionChange);
        }

        if (m_valueChangeButtonLabel != null)
        {
            m_valueChangeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ValueChange);
        }

        if (m_showMyItemButtonLabel != null)
        {
            m_showMyItemButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailShowMyItem);
        }

        if (m_runeEquipButtonLabel != null)
        {
            m_runeEquipButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RuneMark);
        }

        if (m_StorageMoveLabel != null)
        {
            m_StorageMoveLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MoveToStorage);
        }

        if (m_petEvolveButtonLabel != null)
        {
            m_petEvolveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetEvolution);
        }
    }


    /// <summary>
    /// Used only from Awake, before any item is set.
    /// </summary>
    void RefreshSocket()
    {
        for(int i=0; i<m_descSockets.Length; i++)
        {
            m_descSockets[i].alpha = 0.01f;
        }
    }

    /// <summary>
    /// One handler for every button, where the first match wins. The value change, show-my-item,
    /// rune, lock, set question and storage branches return and keep the dialog open. All other
    /// branches, including locked sell or disassemble attempts and unmatched targets, close it
    /// through fadeOutEffect.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        ItemID itemID = m_selectedItem.ID;
        if (m_sellButton != null && target == m_sellButton.gameObject)
        {
            if(!CheckItemLockStat()) {
                CreateItemSellDialog(itemID);
            }
        }
        else if (target == m_itemUpgradeButton.gameObject)
        {
            // SS items go to the kingdom stone delegate, which must then be assigned; other grades
            // open the forge upgrade menu.
            if(m_selectedItem.Info.Grade != GradeType.SS) {
                ForgeMenuAction forgeMenu = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
                forgeMenu.Execute(ForgeMenuDialogType.Upgrade, itemID);
            } else {
                OnCreateKingdomstoneInfoDialog(m_selectedItem);
            }

        }
        else if (target == m_equipButton.gameObject)
        {
            // Unequipped items are equipped. Equipped items in the current group, in Etc or at
            // Emblem and later are unequipped, and items equipped in another group are equipped
            // into the current one.
            if(!m_selectedItem.IsEquip) {
                OnClickEquipButton();
            }
            else if( (Engine.Instance.CurrentEquipmentSlotGroup == m_selectedItem.EquipmentSlotGroup) || m_selectedItem.EquipmentSlotGroup == EquipmentSlotGroup.Etc || m_selectedItem.EquipTargetIndex >= EquipIndex.Emblem)
            {
                Engine.Instance.InventoryManager.ReqUnEquipItem(itemID);
            }
            else
            {
                OnClickEquipButton();
            }
        } else if(m_allUnEquipButton != null && target == m_allUnEquipButton.gameObject) {
            // Asks for confirmation first; the actual request is sent by
            // ReceiveItemAllUnEquipConfirmPacket.
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(NoticeDialog.DialogType.YesNo, 
                UIStringDatas.GetStringData(UIStringDatas.StringData.EquipSetAllRelease), 
                UIStringDatas.GetStringData(UIStringDatas.StringData.UnEquip), 
                UIStringDatas.GetStringData(UIStringDatas.StringData.EquipSetAllReleaseNotice), 
                ReceiveItemAllUnEquipConfirmPacket);
        }
        else if (target == m_itemLevelUpButton.gameObject)
        {
            ForgeMenuAction forgeMenu = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
            forgeMenu.Execute(ForgeMenuDialogType.LevelUp, itemID);
        }
        else if (target == m_itemSynthesisButton.gameObject) {
            ForgeMenuAction forgeMenu = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
            forgeMenu.Execute(ForgeMenuDialogType.Synthetic, itemID);
        }
        else if (m_disassembleButton != null && target == m_disassembleButton.gameObject)
        {
            if(!CheckItemLockStat()) {
                CheckMythGradeItemSellHistory();
            }
        }
        else if (m_optionChangeButton != null && target == m_optionChangeButton.gameObject)
        {
            ForgeMenuAction forgeMenu = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
            // Items in IsExistingItem open the Reset menu, and all others open OptionChange.
            forgeMenu.Execute(IsExistingItem() ? ForgeMenuDialogType.Reset : ForgeMenuDialogType.OptionChange, itemID);
        }
        else if (m_magicChagneButton != null && target == m_magicChagneButton.gameObject)
        {
            ForgeMenuAction forgeMenu = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
            forgeMenu.Execute(ForgeMenuDialogType.MagicChange, itemID);
        }
        else if (m_valueChangeButton != null && target == m_valueChangeButton.gameObject)
        {
            ForgeMenuAction forgeMenu = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
            forgeMenu.Execute(ForgeMenuDialogType.ValueChange, itemID);
            return;
        }
        else if(m_showMyItemButton != null && m_showMyItemButton.gameObject == target)
        {
            OnClickShowMyItemButtonDelegate(m_selectedItem.EquipTargetIndex);
            return;
        }
        else if(m_runeEquipButton != null && m_runeEquipButton.gameObject == target)
        {
            ForgeMenuAction forgeMenu = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
            forgeMenu.Execute(ForgeMenuDialogType.ItemSocket, m_selectedItem.ID);
            return;
        }
        else if(target == m_lockButton.gameObject)
        {
            OnClickItemLockButton();
            return;
        }
        else if(m_setQuestionButton != null && target == m_setQuestionButton.gameObject)
        {
            PrefixDataInfoDialog();
            return;
        }
        else if(m_StorageMoveButton != null && target == m_StorageMoveButton.gameObject) {
            // The first press only shows the notice and does not move the item.
            if(!IsShowFirstStorageMoveNotice()) {
                onSetStorageItemInfo();
            }
            return;
        } else if(m_petEvolveButton != null && target == m_petEvolveButton.gameObject) {
            ForgeMenuAction forgeMenu = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
            forgeMenu.Execute(ForgeMenuDialogType.PetEvolution, m_selectedItem.ID);
        } else if(m_petUpgradeButton != null && target == m_petUpgradeButton.gameObject) {
            ForgeMenuAction forgeMenu = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
            forgeMenu.Execute(ForgeMenuDialogType.PetUpgrade, m_selectedItem.ID);
        }
        fadeOutEffect();
    }

    /// <summary>
    /// ToEquipIndex gives the candidate slots for the item type. Costumes ask the player to pick:
    /// the first button equips into equipIndexs[0] and the second into equipIndexs[1]. The lambdas
    /// read m_selectedItem when a button is pressed, not when the dialog is built.
    /// </summary>
    void OnClickEquipButton()
    {
        EquipIndex[] equipIndexs = ItemTypeHelper.ToEquipIndex(m_selectedItem.Info.Type);

        if(m_selectedItem.Info.Category == ItemCategory.Costume) {
            string message = UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeSelectEquipSlot)
                + "\n"
                + UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeSelectEquipSlotTip);

            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNormalTwoButtonDialog(UIStringDatas.GetStringData(UIStringDatas.StringData.Equip),
                 message,
                 UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeValueSlot),
                 UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeLookSlot),
                 () => { Assets.Script.Engine.Engine.Instance.InventoryManager.ReqEquipItem(m_selectedItem.ID, equipIndexs[0]); },
                 () => { Assets.Script.Engine.Engine.Instance.InventoryManager.ReqEquipItem(m_selectedItem.ID, equipIndexs[1]); });
        } else {
            Assets.Script.Engine.Engine.Instance.InventoryManager.ReqEquipItem(m_selectedItem.ID, equipIndexs[0]);
        }
    }

    /// <summary>
    /// Confirm callback of the unequip-all notice; it sends the unequip request for the selected
    /// item with the second argument set to true.
    /// </summary>
    void ReceiveItemAllUnEquipConfirmPacket() {
        ItemID itemID = m_selectedItem.ID;
        Assets.Script.Engine.Engine.Instance.InventoryManager.ReqUnEquipItem(itemID, true);
    }

    /// <summary>
    /// The first disassembly of an SSS, SSS_2 or SSS_3 item, or of an SS HeirEquip item, shows a
    /// yes/no notice whose confirm runs ItemDisassembleRequest. The flag for that grade is saved as
    /// soon as the notice opens, so later attempts skip it whatever was answered.
    /// </summary>
    void CheckMythGradeItemSellHistory()
    {
        if(LocalDataContainer.ExtremityGradeItemSellRecoardState == HasSellRecoard.No &&
           m_selectedItem.Info.Grade == GradeType.SSS)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(NoticeDialog.DialogType.YesNo, 
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Ultimate1DecomposeNotice), 
                ItemDisassembleRequest);

            LocalDataContainer.ExtremityGradeItemSellRecoardState = HasSellRecoard.Yes;
            LocalDataContainer.SaveData();

        }
        else if(LocalDataContainer.Extremity2GradeItemSellRecoardState == HasSellRecoard.No &&
            m_selectedItem.Info.Grade == GradeType.SSS_2)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(NoticeDialog.DialogType.YesNo, 
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Ultimate2DecomposeNotice), 
                ItemDisassembleRequest);

            LocalDataContainer.Extremity2GradeItemSellRecoardState = HasSellRecoard.Yes;
            LocalDataContainer.SaveData();
        }
        else if(LocalDataContainer.Extremity3GradeItemSellRecoardState == HasSellRecoard.No &&
            m_selectedItem.Info.Grade == GradeType.SSS_3)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(NoticeDialog.DialogType.YesNo, 
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Ultimate3DecomposeNotice), 
                ItemDisassembleRequest);

            LocalDataContainer.Extremity3GradeItemSellRecoardState = HasSellRecoard.Yes;
            LocalDataContainer.SaveData();  
        }
        else if(LocalDataContainer.HeirEquipItemSellRecoardRecoardState == HasSellRecoard.No && 
            m_selectedItem.Info.Grade == GradeType.SS && 
            m_selectedItem.Info.NativeCategory == ItemCategory.HeirEquip) {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(NoticeDialog.DialogType.YesNo, 
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.ImortalPartsNotice),
                ItemDisassembleRequest);

            LocalDataContainer.HeirEquipItemSellRecoardRecoardState = HasSellRecoard.Yes;
            LocalDataContainer.SaveData();
        }
        else
        {
            ItemDisassembleRequest();
            return;
        }
    }

    /// <summary>
    /// Sent either after the notice is confirmed or directly, with the ID read at that moment.
    /// </summary>
    void ItemDisassembleRequest()
    {
        CreateItemDisassembleDialog(m_selectedItem.ID);
    }

    /// <summary>
    /// Shows the set bonus list as a tooltip while the set-effect button is held; nothing is shown
    /// when the item has no prefix on the current tab.
    /// </summary>
    public void OnButtonPress(GameObject target)
    {
        if(target == m_showSetEffectButton.gameObject) {
            if(m_tooltip != null) {
                return;
            }

            var setType = (m_tabContainer.selectedTabbuttonIndex == 0 ? ItemPrefixType.Dynamic : ItemPrefixType.Elite_Dynamic);

            string[] setData = GetSelectItemPrefixData(setType);

            if(setData == null) {
                return;
            }

            string tooltipMessage = string.Empty;

            var engine = Assets.Script.Engine.Engine.Instance;

            // Joins the lines with newlines and leaves no trailing newline after the last one.
            for(int i=0; i<setData.Length; i++) {
                tooltipMessage += (i != setData.Length - 1) ? setData[i] + "\n" : setData[i];
            }

            Vector3 targetPosition = target.transform.position;

            // The x position is the world x scaled by the screen's height-to-width ratio and then
            // by half the manual UI width. For example, x 0.5 on a 1920 by 1080 screen gives
            // 0.28125, and with manualWidth 1280 that is 640 * 0.28125 = 180. The y position is
            // half the manual height times world y, so 360 * 0.2 = 72.
            float ratio = target.transform.position.x * ((float)UICameraSingleton.Camera.pixelHeight / (float)UICameraSingleton.Camera.pixelWidth);

            int xAdjust = engine.UIRoot.GetComponent<UIRoot>().manualWidth / 2;
            int yAdjust = engine.UIRoot.GetComponent<UIRoot>().manualHeight / 2;
            
            string setMessage = tooltipMessage;

            m_tooltip = Assets.Script.Engine.Engine.Instance.UIContainer.CreateTooltipRenderer(setMessage, (int)(xAdjust * ratio), (int)(yAdjust * targetPosition.y), false, false);
        }
    }

    /// <summary>
    /// Disposes the tooltip created by OnButtonPress, when there is one.
    /// </summary>
    public void OnButtonRelease(GameObject target)
    {
        if(target == m_showSetEffectButton.gameObject) {
            if(m_tooltip == null) {
                return;
            }
            m_tooltip.DisposeDialog();
        }
    }

    /// <summary>
    /// Returns true after showing the error notice when the item is locked; sell and disassemble go
    /// ahead only on false.
    /// </summary>
    bool CheckItemLockStat()
    {
        if(m_selectedItem.ItemLock) {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(NoticeDialog.DialogType.YesNo, 
                UIStringDatas.GetStringData(UIStringDatas.StringData.Error),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotDisassembleOrSell));
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// The lock state requested from the server, kept until the confirmation arrives.
    /// </summary>
    bool isItemLock = false;

    /// <summary>
    /// Requests the opposite of the current lock state. The coroutine sends the packet and passes
    /// the reply to OnItemLockConfirmReceived, and the local item is not changed until then.
    /// </summary>
    void OnClickItemLockButton()
    {
        isItemLock = !m_selectedItem.ItemLock;

        var packet = new ServerLibrary.Packets.ItemLockRequestPacket();
        packet.ItemID = m_selectedItem.ID;
        packet.ItemLock = isItemLock;
        var boomerang = new PacketBoomerangForGameServer<ServerLibrary.Packets.ItemLockRequestPacket, ServerLibrary.Packets.ItemLockConfirmPacket>(packet);
        StartCoroutine(boomerang.Go(this, OnItemLockConfirmReceived));
    }

    /// <summary>
    /// Only a Success result updates the item, the lock visuals and the inventory; any other result
    /// leaves everything as it was.
    /// </summary>
    void OnItemLockConfirmReceived(ServerLibrary.Packets.ItemLockConfirmPacket packet)
    {
        if(packet.Result == ServerLibrary.Packets.ItemLockConfirmPacket.LockResult.Success) {
            m_selectedItem.ItemLock = isItemLock;
            SetItemLockButton();
            if(OnRefreshIventory != null) {
                OnRefreshIventory();
            }
        }
    }

    public System.Action OnRefreshIventory;
    public System.Action<ServerLibrary.Packets.InventoryItem> OnCreateKingdomstoneInfoDialog;

    public System.Action StatChange;

    /// <summary>
    /// In the player's own inventory, the lock marker, effect and icon follow ItemLock, with the
    /// icon 23 wide when closed and 28 when open. Elsewhere the lock button is hidden. SetData
    /// creates m_inventoryRenderer before this runs.
    /// </summary>
    void SetItemLockButton()
    {
        if(m_isOnMyInven) {
            m_inventoryRenderer.m_itemLock.SetActive(m_selectedItem.ItemLock);
            m_lockEffect.SetActive(m_selectedItem.ItemLock);
            m_lockIcon.spriteName = m_selectedItem.ItemLock ? "inven_lock_close" : "inven_lock_open";
            m_lockIcon.width = m_selectedItem.ItemLock ? 23 : 28;
        } else {
            m_lockButton.gameObject.SetActive(m_isOnMyInven);
        }
    }

    /// <summary>
    /// Casts the integer directly to ForgeMenuDialogType, so index must be that enum's underlying
    /// value, and then closes the dialog.
    /// </summary>
    void OnForgeMenuClick(int index, ItemID targetId)
    {
        ForgeMenuAction forgeMenu = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
        forgeMenu.Execute((ForgeMenuDialogType)index, targetId);
        fadeOutEffect();
    }

    /// <summary>
    /// Clicking the story object itself closes it, and any other target opens it.
    /// </summary>
    public void ItemInfoVisible(GameObject target)
    {
        if(target == m_itemStoryObject)
        {
            m_itemStoryObject.gameObject.SetActive(false);
        }
        else
        {
            m_itemStoryObject.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Runs its body only while the container has no tabs, so OnTabSelected is subscribed once per
    /// dialog; the labels picked here are replaced on every tab change by OnClickOptionTabButton.
    /// </summary>
    void CreateOptionTabButton()
    {
        if (m_tabContainer.tabbuttons.Count > 0)
        {
            return;
        }

        string[] tabButtonText = new string[] { UIStringDatas.GetStringData(UIStringDatas.StringData.NormalOption), UIStringDatas.GetStringData(UIStringDatas.StringData.FinalityOption) };

        // Grade X labels the second tab as the unique option and HE labels it as the heaven
        // option; all other grades keep the finality label.
        if(m_selectedItem.Info.Grade == GradeType.X)
        {
            tabButtonText[0] = UIStringDatas.GetStringData(UIStringDatas.StringData.NormalOption);
            tabButtonText[1] = UIStringDatas.GetStringData(UIStringDatas.StringData.UniqueOptionLabel);
        }

        if(m_selectedItem.Info.Grade == GradeType.HE) {
            tabButtonText[0] = UIStringDatas.GetStringData(UIStringDatas.StringData.NormalOption);
            tabButtonText[1] = UIStringDatas.GetStringData(UIStringDatas.StringData.HeavenOption);
        }


        m_tabContainer.SetTabbuttonText(tabButtonText, false, true);
        m_tabContainer.OnTabSelected += OnClickOptionTabButton;

    }

    /// <summary>
    /// Every SetData starts on tab 0 and applies it at once. The second tab works only for grade
    /// value 7 or higher and is otherwise disabled and nearly transparent, which requires at least
    /// two tab buttons.
    /// </summary>
    void SetOptionTabButton()
    {
        m_tabContainer.selectedTabbuttonIndex = 0;
        OnClickOptionTabButton(0);
        m_tabContainer.tabbuttons[1].GetComponent<UIButton>().enabled = (int)m_selectedItem.Info.Grade >= 7;
        m_tabContainer.tabbuttons[1].GetComponent<UIToggle>().enabled = (int)m_selectedItem.Info.Grade >= 7;
        m_tabContainer.tabbuttons[1].GetComponent<UISprite>().alpha = (int)m_selectedItem.Info.Grade >= 7 ? 1f : 0.005f;
    }

    private bool CheckEquipmentGroup(InventoryItem item)
    {
        if (item.IsEquip)
        {
            if (Engine.Instance.CurrentEquipmentSlotGroup == item.EquipmentSlotGroup)
            {
                return true;
            }
            
            return false;
        }

        return false;
    }

    /// <summary>
    /// Applies a tab change. The set-effect section is hidden on tab 1 for HE and X items and shown
    /// otherwise. The description switches between the unique text on tab 0 and the legend text
    /// elsewhere, and the option change buttons are shown again under this tab's rules.
    /// </summary>
    public void OnClickOptionTabButton(int index)
    {
        if(m_selectedItem.Info.Grade == GradeType.HE) {
            if(index == 1) {
                OnSetItemEffectContainerState(false);
            } else if( index == 0) {
                OnSetItemEffectContainerState(true);
            } else {
                OnSetItemEffectContainerState(true);
            }
        } else {
            if(m_selectedItem.Info.Grade == GradeType.X && index == 1)
            {
                OnSetItemEffectContainerState(false);
            }
            else
            {
                if(index == 0)
                {
                    OnSetItemEffectContainerState(true);
                }
                else
                {
                    OnSetItemEffectContainerState(true);
                }
            }
        }


        m_itemDescLabel.text = (index == 0) ? m_selectedItem.UniqueDescAppendValue : m_selectedItem.LegendOptionDescAppendValue;
        SetPartsData(m_selectedItem);

        if (m_optionChangeButton != null)
        {
            // Option change is shown only when the dialog's buttons are enabled, the item has
            // dynamic options, is not a cloak and tab 0 is selected; costumes never show it, and
            // magic change also requires an item outside IsExistingItem.
            bool optionButtonState = m_backupButtonState ? false : m_selectedItem.DynamicOptions.Length != 0 && m_selectedItem.Info.Type != ItemType.Cloak && index != 1;
            if(m_selectedItem.Info.NativeCategory == ItemCategory.Costume) {
                optionButtonState = false;
            }
            m_optionChangeButton.gameObject.SetActive(optionButtonState);
            if (m_magicChagneButton != null)
            {
                m_magicChagneButton.gameObject.SetActive(optionButtonState && !IsExistingItem());
            }
        }

        string[] tabButtonText = new string[] { UIStringDatas.GetStringData(UIStringDatas.StringData.NormalOption), UIStringDatas.GetStringData(UIStringDatas.StringData.FinalityOption) };

        if(m_selectedItem.Info.Grade == GradeType.X)
        {
            tabButtonText[0] = UIStringDatas.GetStringData(UIStringDatas.StringData.NormalOption);
            tabButtonText[1] = UIStringDatas.GetStringData(UIStringDatas.StringData.UniqueOptionLabel);
        }

        if(m_selectedItem.Info.Grade == GradeType.HE) {
            tabButtonText[0] = UIStringDatas.GetStringData(UIStringDatas.StringData.NormalOption);
            tabButtonText[1] = UIStringDatas.GetStringData(UIStringDatas.StringData.HeavenOption);
        }


        m_tabContainer.SetTabbuttonText(tabButtonText, false, true);
    }

    /// <summary>
    /// Shows or hides the whole set-effect section, including the question and tooltip buttons,
    /// using alpha 0 for the two background sprites.
    /// </summary>
    public void OnSetItemEffectContainerState(bool state)
    {
        if(state) {
            m_showSetEffectButton.isEnabled = true;
            m_setEffectAnchorSeticonObject.SetActive(true);
            m_setEffectDescLabel.gameObject.SetActive(true);
            m_setEffectShowLabel.gameObject.SetActive(true);
            m_setEffectSetTitleLabel.gameObject.SetActive(true);
            m_setQuestionButton.GetComponent<UIButton>().enabled = true;
            m_setEffectBackgroundSprite.alpha = 1f;
            m_setEffectSpriteLight2Sprite.alpha = 1f;
        } else {
            m_setEffectAnchorSeticonObject.SetActive(false);
            m_setEffectDescLabel.gameObject.SetActive(false);
            m_setEffectShowLabel.gameObject.SetActive(false);
            m_setEffectSetTitleLabel.gameObject.SetActive(false);
            m_setQuestionButton.GetComponent<UIButton>().enabled = false;
            m_setEffectBackgroundSprite.alpha = 0f;
            m_setEffectSpriteLight2Sprite.alpha = 0f;
            m_showSetEffectButton.isEnabled = false;
        }
    }

    /// <summary>
    /// Returns false once the notice has been seen. The first time, it saves the flag, opens the
    /// notice and returns true, so the first click only informs the player.
    /// </summary>
    bool IsShowFirstStorageMoveNotice() {
        if(LocalDataContainer.StorageMoveState == true) {
            return false;
        }

        LocalDataContainer.StorageMoveState = true;
        LocalDataContainer.SaveData();

        Assets.Script.Engine.Engine.Instance.UIContainer.CreatePassTicketNoticeDialog(null, false, true);
        return true;
    }

    /// <summary>
    /// Moves the item at once when storage data is loaded; otherwise it requests the storage info
    /// and moves the item in that callback.
    /// </summary>
    void onSetStorageItemInfo() {
        if(Assets.Script.Engine.Engine.Instance.StorageManager.StorageFilled) {
            onMoveItem();
        } else {
            Assets.Script.Engine.Engine.Instance.StorageManager.ReqStorageInfo(() => { onMoveItem(); });
        }
    }

    /// <summary>
    /// Sends a PUT to shared storage and closes the dialog, but only for a valid ID; an invalid ID
    /// leaves the dialog open.
    /// </summary>
    void onMoveItem() {
        ItemID itemID = m_selectedItem.ID;

        if(itemID != ItemID.Invalid) {
            Assets.Script.Engine.Engine.Instance.InventoryManager.ReqSharedStorageItem(itemID, SharedStorageType.PUT);
            fadeOutEffect();
        }
    }

    /// <summary>
    /// Starts the fade with 0 through the float overload, disposes any open tooltip, then notifies
    /// OnFadeOut.
    /// </summary>
    protected void fadeOutEffect()
    {
        fadeOutEffect(0f);
        if(m_tooltip != null) {
            m_tooltip.DisposeDialog();
        }
        
        if (OnFadeOut != null)
        {
            OnFadeOut();
        }                
    }
		
	/// <summary>
	/// Set by SetData; decides whether the lock controls are shown and updated.
	/// </summary>
	bool m_isOnMyInven = false;
}
