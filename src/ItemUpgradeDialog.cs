/*
 * A dialog that feeds stackable material items into one selected equipment or pet item to raise
 * its experience and grade. SetTargetSlot must run before Start, because Start and every refresh
 * read m_selectedItem. Slider counts, presses and removals reported by owned-material renderers
 * change m_workingMaterials, the shared list from which the expected experience, gold cost, grade
 * preview and upgrade button state are all recomputed. The upgrade button runs a coroutine that
 * sends that list to the game server, applies the confirmed gold, experience or replacement item
 * and material counts to the inventory, invokes the caller's callback, then fades the dialog out
 * and destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;

public class ItemUpgradeDialog : MaterialScrollView, ForgeLinker
{
    #region Fields
    /// <summary>
    /// CanAddMaterial compares this with the number of distinct material entries in the working
    /// list and refuses only when that number is greater than this value.
    /// </summary>
    public const int UPGRADE_MATERIAL_MAX_COUNT = 10;

    [SerializeField, Header("기타")]
    private ForgeMenuBar m_forgeMenubarPrefab;

    [SerializeField, Header("작업대")]
    private GameObject m_itemIconAchor;
    [SerializeField] private InventoryRenderer m_inventoryRendererPrefab;

    [SerializeField] private UILabel m_propertyLimitMsgLabel;   // 능력치 레벨 제한 Msg
    [SerializeField] private UILabel m_propertyLabel;           // 능력치
    [SerializeField] private UILabel m_informationLabel;
    [SerializeField] private UIProgressBar m_upgradeProgressbar;
    [SerializeField] private UIProgressBar m_upgradeExpectedProgressbar;
    [SerializeField] private UILabel m_upgradeGradeLabel;
    [SerializeField] private UILabel m_upgradePercentLabel;
    [SerializeField] private UIScrollView m_workingMaterialView;
    [SerializeField] private UIGrid m_workingMaterialGrid;
    [SerializeField] private UIContainerProxy m_upgradeButton;
    [SerializeField] private GameObject m_arrowObject;
    [SerializeField] private GameObject m_upgradeEffect;

    [SerializeField, Header("재료 부")]
    private UIButton m_closeButton;
    [SerializeField] private UIButton m_openMiniShopButton0;
    [SerializeField] private UIButton m_openMiniShopButton1;
    [SerializeField] private UILabel m_openMiniShopButton0Label;
    [SerializeField] private UILabel m_openMiniShopButton1Label;

    [SerializeField, Space]
    private UILabel m_titleLabel;
    [SerializeField] private UILabel m_invenTitleLabel;
    [SerializeField] private UILabel m_selectMaterialLabel;
    [SerializeField] private UILabel m_upgradeButtonLabel;

    [SerializeField, Space]
    private int m_rendererIdentifierNumber;

    [SerializeField]
    private UIButton m_questionButton;

    [SerializeField] private UILabel m_noHaveLabel1;
    [SerializeField] private UILabel m_noHaveLabel2;

    /// <summary>
    /// Grade shown by the preview on its last refresh, seeded in SetTargetSlot with the item's
    /// current grade. The upgrade effect plays only when a new preview grade is higher than this
    /// value, which is then overwritten. Removing materials lowers it silently, so adding them back
    /// plays the effect again.
    /// </summary>
    private GradeType m_prevGrade;
    /// <summary>
    /// One entry per material table id, whose Count is how many units are committed to this
    /// upgrade. Entries are created with count 0 and leave only through RemoveFromWorkingMaterial,
    /// so a slider moved down to zero leaves a zero-count entry. This list goes to the server as it
    /// stands.
    /// </summary>
    private readonly List<StackInventoryItem> m_workingMaterials = new List<StackInventoryItem>();
    /// <summary>
    /// Rebuilt from the inventory on each InvalidateOwnedMaterials call and then handed to the
    /// scroll view.
    /// </summary>
    private readonly List<StackInventoryItem> m_ownedMaterials = new List<StackInventoryItem>();
    /// <summary>
    /// Set by SetTargetSlot before Start. After a successful grade-up it is replaced by the new
    /// item that the server returns.
    /// </summary>
    private InventoryItem m_selectedItem;
    /// <summary>
    /// Handed to the result dialogs, then invoked once after a successful upgrade.
    /// </summary>
    private Action OnUpgradeDelegate;

    private ForgeMenuBar m_forgeMenuBar;
    /// <summary>
    /// Material most recently pressed in the owned list. OnClickOwnedMaterial does nothing while
    /// this is null, and tapping a working material clears it.
    /// </summary>
    private StackInventoryItem m_selectedOwnMaterialItem;

    /// <summary>
    /// Created lazily by InvalidateItemIcon and reused after that.
    /// </summary>
    private InventoryRenderer m_inventoryItemRenderer;
    #endregion

    #region Properties
    #endregion

    #region Methods
    /// <summary>
    /// Sums per-unit upgrade exp and gold times count for each entry. Two units at 50 exp and 100
    /// gold plus one unit at 200 exp and 300 gold give 300 exp and 500 gold. Only a positive cost
    /// goes through the event adjustment, so an empty list yields 0 and 0.
    /// </summary>
    private static void CalcExpectedExpAndCost(List<StackInventoryItem> workingMats, out int expectedExp, out int expectedCost)
    {
        expectedExp = 0;
        expectedCost = 0;
        for (int i = 0; i < workingMats.Count; ++i)
        {
            var item = StackItemTable.GetInfo(workingMats[i].StackItemTableID);
            expectedExp += item.ItemUpgradeExp * workingMats[i].Count;
            expectedCost += item.ItemUpgradeGold * workingMats[i].Count;
        }
        if (0 < expectedCost)
        {
            var cost = expectedCost;
            expectedCost = UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Item_Upgrade, cost);
        }
    }

    /// <summary>
    /// Returns the number of grades gained plus the fraction of the next grade's required exp that
    /// the leftover exp covers. With 1 grade gained, 150 leftover and 600 needed, the result is
    /// 1.25. When the required exp is zero, the result is 1 whatever the grade count. Pets read
    /// their requirement from PetGradeTable, other items from ItemGradeTable by item type.
    /// </summary>
    private static float GetExpectedLevelRatio(ItemInfo nextItemInfo, int remainExp, int upgradeCount)
    {
        float expectedLevelRatio = upgradeCount;
        int needExp = 0;
        if (nextItemInfo.Type == ItemType.Pet)
        {
            needExp = PetGradeTable.GetExp(nextItemInfo.GetGradeKey().ItemGrade);
        }
        else
        {
            ItemGradeInfo nextGradeInfo = ItemGradeTable.GetGradeInfo(nextItemInfo.GetGradeKey());
            needExp = nextGradeInfo.NeedUpgradeExp(nextItemInfo.Type);
        }
        if (0 < needExp)
        {
            expectedLevelRatio += remainExp / (float)needExp;
        }
        else
        {
            expectedLevelRatio = 1;
        }
        return expectedLevelRatio;
    }

    /// <summary>
    /// Alpha is set to zero at once so the dialog stays hidden until Start fades it in.
    /// </summary>
    private void Awake()
    {
        // 처음엔 Dialog가 보이지 않도록..
        TweenAlpha.Begin(gameObject, 0.0f, 0.0f);
    }

    private void Start()
    {
        // The fade-in takes 0.3 seconds. The refreshes below dereference m_selectedItem, so
        // SetTargetSlot must already have run.
        TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, 0.3f, 1.0f);
        tweenAlpha.method = UITweener.Method.EaseIn;
        // Forces the tween to begin fully transparent rather than from whatever alpha the object
        // has at this point.
        tweenAlpha.@from = 0.0f;

        InvalidateTargetItem();
        InvalidateWorkingMaterials();
        InitLabels();
    }

    /// <summary>
    /// Fills the static texts for either the pet or the equipment variant. The pet branch leaves
    /// the first shop button's label untouched, because InvalidateTargetItem hides that button for
    /// pets.
    /// </summary>
    private void InitLabels()
    {
        if (m_selectedItem.Info.Type == ItemType.Pet)
        {            
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetUpgrade);
            m_invenTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetUpgradeItemSelect);
            m_informationLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetUpgradeGuide2);
            m_selectMaterialLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetUpgradeGuide3);
            m_noHaveLabel1.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetUpgradeItemNone);
            m_noHaveLabel2.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetCoversionGuide2);
            m_upgradeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetMenuBtn1);               
            m_openMiniShopButton1Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetBuy);                      
        }
        else
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Growth);
            m_invenTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.UpgradeMaterialChoice);
            m_informationLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.InventoryUpgradeImformation);
            m_selectMaterialLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChooseMaterial);
            m_noHaveLabel1.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemUpgradeNoHaveMaterial1);
            m_noHaveLabel2.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemUpgradeNoHaveMaterial2);
            m_upgradeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Growth);
            m_openMiniShopButton0Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BuyDefenceItem);
            m_openMiniShopButton1Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BuyWeaponItem);            
        }
    }

    /// <summary>
    /// Shows the item's description and its current-exp bar, then refreshes the expected-exp
    /// preview.
    /// </summary>
    private void InvalidateTargetItem()
    {
        if (m_selectedItem.Info.Type == ItemType.Pet)
        {
            m_propertyLimitMsgLabel.gameObject.SetActive(false);
            m_propertyLabel.text = m_selectedItem.Info.Name;
        }
        else
        {
            bool isEnough;
            string levelString = UIUnitConverter.RequireLvCheck(m_selectedItem.Info.RequireLv, Assets.Script.Engine.Engine.Instance.PlayerInfo.Level.RawValue, out isEnough, ItemCategory.Equip);
            // A player below the required level sees the limit message instead of the level text,
            // and the arrow is hidden.
            if (isEnough == false)
            {
                levelString = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemUpgradeDialogHasNoLevelLimitMsg);
            }
            m_propertyLimitMsgLabel.text = levelString;
            m_propertyLabel.text = m_selectedItem.GetValueDescAppendLevelValue;
            m_arrowObject.SetActive(isEnough);
        }

        // Looked up from the item's own table id, so the bar's denominator is the exp required by
        // the item's current grade entry.
        ItemInfo nextItemInfo = ItemTable.GetItemInfo(m_selectedItem.ItemTableID);
        float remainTotalExp = 0;
        if (m_selectedItem.Info.Type == ItemType.Pet)
        {
            // Pets get only the pet shop button. For other items, the visibility of both buttons
            // is not changed here.
            m_openMiniShopButton0.gameObject.SetActive(false);
            m_openMiniShopButton1.gameObject.SetActive(true);
            remainTotalExp = PetGradeTable.GetExp(nextItemInfo.GetGradeKey().ItemGrade);
        }
        else
        {
            ItemGradeInfo nextGradeInfo = ItemGradeTable.GetGradeInfo(nextItemInfo.GetGradeKey());
            remainTotalExp = nextGradeInfo.NeedUpgradeExp(nextItemInfo.Type);
        }

        m_upgradeProgressbar.value = m_selectedItem.Exp / remainTotalExp;
        InvalidateTargetItemExpectedExp();

        // Clears the server event type and hides the event badge, so no event marker shows on the
        // pet upgrade button.
        if (m_selectedItem.Info.Type == ItemType.Pet)
        {
            EventBadge eventBadge = m_upgradeButton.GetComponent<EventBadge>();
            eventBadge.serverEventType = null;
            eventBadge.m_eventBadge.SetActive(false);
        }
    }

    /// <summary>
    /// Instantiates the icon renderer once, parents it to the anchor with zero offset and unit
    /// scale, and on every call rebinds it to the current item.
    /// </summary>
    private void InvalidateItemIcon()
    {
        if (m_inventoryItemRenderer == null)
        {
            m_inventoryItemRenderer = Instantiate<InventoryRenderer>(m_inventoryRendererPrefab);
            m_inventoryItemRenderer.transform.parent = m_itemIconAchor.transform;
            m_inventoryItemRenderer.transform.localPosition = Vector3.zero;
            m_inventoryItemRenderer.transform.localScale = Vector3.one;
        }
        m_inventoryItemRenderer.setData(m_selectedItem, null);
    }

    /// <summary>
    /// Recomputes the preview from the working materials. GetUpgradeItemInfo reports the grade the
    /// expected exp reaches, the exp left over, how many grades are crossed and whether the top
    /// grade is reached.
    /// </summary>
    private void InvalidateTargetItemExpectedExp()
    {
        int expectedExp;
        int expectedCost;
        CalcExpectedExpAndCost(m_workingMaterials, out expectedExp, out expectedCost);

        ItemInfo nextItemInfo;
        int remainExp;
        int upgradeCount;
        bool isMaxGrade;
        m_selectedItem.GetUpgradeItemInfo(expectedExp, out nextItemInfo, out remainExp, out upgradeCount, out isMaxGrade);
        // Only the fractional part is shown: 1.25 becomes 0.25, and the label reads "25.00%". The
        // top grade shows 100%. A ratio that lands exactly on a whole number, including the 1
        // returned when no exp is needed, shows 0.00%.
        float expectedLevelRatio = isMaxGrade ? 1 : GetExpectedLevelRatio(nextItemInfo, remainExp, upgradeCount) % 1;
        m_upgradeExpectedProgressbar.value = expectedLevelRatio;
        m_upgradePercentLabel.text = string.Format("{0}%", (expectedLevelRatio * 100).ToString("F"));

        // Once at least one grade is crossed, the current-exp bar is hidden, leaving only the
        // expected bar, which then measures progress inside the new grade.
        if (0 < upgradeCount)
        {
            NGUITools.SetActive(m_upgradeProgressbar.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(m_upgradeProgressbar.gameObject, true);
        }
        m_upgradeGradeLabel.text = UIDefines.ItemGradeToColorCode(nextItemInfo.Grade) + UIDefines.SystemGradeToDisplayGrade(nextItemInfo.Grade);

        // The comparison must use the old m_prevGrade, so the assignment has to follow the call.
        PlayUpgradeEffect(m_prevGrade < nextItemInfo.Grade);
        m_prevGrade = nextItemInfo.Grade;

        // Called without the message flag, this only checks that the list is non-empty. The button
        // is therefore enabled even when gold is short, and the shortage is reported on click. The
        // button text shows the event-adjusted cost.
        var userCanUpgrade = CanUpgrade();
        m_upgradeButton.SetText(Util.GetCurrencyFormat(expectedCost, false));
        m_upgradeButton.button.isEnabled = userCanUpgrade;
    }

    /// <summary>
    /// Restarts every alpha and scale tween under the effect object from its beginning, so each
    /// grade increase replays the whole effect.
    /// </summary>
    private void PlayUpgradeEffect(bool isShow)
    {
        if (!isShow)
        {
            return;
        }

        var tweenAlphaArray = m_upgradeEffect.GetComponentsInChildren<TweenAlpha>();
        for (var i = 0; i < tweenAlphaArray.Length; i++)
        {
            tweenAlphaArray[i].ResetToBeginning();
            tweenAlphaArray[i].PlayForward();
        }

        var tweenScaleArray = m_upgradeEffect.GetComponentsInChildren<TweenScale>();
        for (var i = 0; i < tweenScaleArray.Length; i++)
        {
            tweenScaleArray[i].ResetToBeginning();
            tweenScaleArray[i].PlayForward();
        }
    }

    /// <summary>
    /// Syncs the grid's child renderers with the working list by index. Existing children are
    /// reused, missing ones are added from the material renderer prefab, and surplus ones are
    /// destroyed from the end. The grid and scroll view are repositioned only when the child count
    /// changed.
    /// </summary>
    private void InvalidateWorkingMaterials()
    {
        bool needReposition = false;

        var children = m_workingMaterialGrid.GetChildList();
        for (var i = 0; i < m_workingMaterials.Count; i++)
        {
            MaterialItemRenderer component;
            if (children.Count <= i)
            {
                component = NGUITools.AddChild(m_workingMaterialGrid.gameObject, _materialRenderer.gameObject).GetComponent<MaterialItemRenderer>();
                needReposition = true;
            }
            else
            {
                component = m_workingMaterialGrid.GetChild(i).GetComponent<MaterialItemRenderer>();
            }

            component.setData(m_workingMaterials[i], OnClickWorkingMaterial, true);
            component.m_minusSprite.SetActive(true);
        }

        // Uses the child count taken before any additions, so this loop runs only when the list
        // has shrunk.
        for (var i = children.Count - 1; i >= m_workingMaterials.Count; i--)
        {
            Destroy(m_workingMaterialGrid.GetChild(i).gameObject);
            needReposition = true;
        }

        if (needReposition)
        {
            m_workingMaterialGrid.Reposition();
            m_workingMaterialView.ResetPosition();
        }

        InvalidateTargetItemExpectedExp();
    }

    /// <summary>
    /// Fast path that updates a single renderer's count. When no renderer exists yet for this
    /// material, as for a newly added entry, it falls back to the full rebuild, which also
    /// refreshes the preview.
    /// </summary>
    private void InvalidateWorkingMaterial(StackInventoryItem material)
    {
        var renderer = FindWorkingMaterialRenderer(material.StackItemTableID);
        if (renderer == null)
        {
            InvalidateWorkingMaterials();
            return;
        }

        renderer.SetBaseCount(material.Count);
        m_workingMaterialGrid.Reposition();
        InvalidateTargetItemExpectedExp();
    }

    /// <summary>
    /// Pets draw from pet upgrade materials and every other item from upgrade materials. The result
    /// is copied into m_ownedMaterials and bound to the scroll view.
    /// </summary>
    private void InvalidateOwnedMaterials()
    {
        m_ownedMaterials.Clear();

        // 재료 아이템을 뽑아낸다.
        StackInventoryItem[] materials;
        if (m_selectedItem.Info.Type == ItemType.Pet)
        {
            materials = Assets.Script.Engine.Engine.Instance.InventoryManager.ExtractStackItems(StackItemType.PetUpgradeMaterial);
        }
        else
        {
            materials = Assets.Script.Engine.Engine.Instance.InventoryManager.ExtractStackItems(StackItemType.UpgradeMaterial);
        }

        for (int i = 0; i < materials.Length; ++i)
            m_ownedMaterials.Add(materials[i]);

        setInventoryData(m_ownedMaterials.ToArray());
    }

    /// <summary>
    /// Linear search over the grid children by stack table id. Returns null when no child matches.
    /// </summary>
    private MaterialItemRenderer FindWorkingMaterialRenderer(StackItemTableID materialId)
    {
        var children = m_workingMaterialGrid.GetChildList();
        for (var i = 0; i < children.Count; i++)
        {
            var renderer = children[i].GetComponent<MaterialItemRenderer>();
            if (renderer.m_stackTableID == materialId)
            {
                return renderer;
            }
        }
        return null;
    }

    /// <summary>
    /// 재료 목록에 추가한다.
    /// </summary>
    /// <param name="materialId"></param>
    /// <param name="deltaCount"></param>
    private void AddToWorkingMaterail(StackItemTableID materialId, int deltaCount, int maxCount)
    {
        // Finds the entry for this material or appends one with count 0, then clamps count plus
        // delta into zero through maxCount. maxCount is the owned count. For example, 3 plus 4
        // with 5 owned gives 5. The second search finds the same entry again to refresh its
        // renderer.
        AudioController.Play("UI_Effect_charge_count");
        StackInventoryItem item = null;
        for (int i = 0; i < m_workingMaterials.Count; ++i)
        {
            if (m_workingMaterials[i].StackItemTableID == materialId)
            {
                item = m_workingMaterials[i];
                break;
            }
        }

        if (item == null)
        {
            item = new StackInventoryItem(materialId, 0, 0);
            m_workingMaterials.Add(item);
        }

        item.Count = Mathf.Clamp(item.Count + deltaCount, 0, maxCount);

        for (int i = 0; i < m_workingMaterials.Count; ++i)
        {
            if (m_workingMaterials[i].StackItemTableID == materialId)
            {
                InvalidateWorkingMaterial(m_workingMaterials[i]);
                break;
            }
        }
    }

    private void RemoveToWorkingMaterail(StackInventoryItem ownedMaterial, int deltaCount)
    {
        AudioController.Play("UI_Effect_charge_count");
        // Expects an entry for this material to exist already. SetMaterialCountBySlider calls this
        // only when one is found.
        StackInventoryItem item = null;
        for (int i = 0; i < m_workingMaterials.Count; ++i)
        {
            if (m_workingMaterials[i].StackItemTableID == ownedMaterial.StackItemTableID)
            {
                item = m_workingMaterials[i];
                break;
            }
        }

        // The clamp keeps the count between zero and the owned count. For example, 5 minus 2 gives
        // 3. An entry that falls to zero stays in the list.
        item.Count = Mathf.Clamp(item.Count - deltaCount, 0, ownedMaterial.Count);
        for (var i = 0; i < m_workingMaterials.Count; i++)
        {
            if (m_workingMaterials[i].StackItemTableID == ownedMaterial.StackItemTableID)
            {
                InvalidateWorkingMaterial(m_workingMaterials[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Drops the whole entry and resets the owned renderer's count. It does not rebuild the working
    /// grid, so the caller must do that.
    /// </summary>
    private void RemoveFromWorkingMaterial(StackItemTableID materialId)
    {
        for (int i = 0; i < m_workingMaterials.Count; ++i)
        {
            if (m_workingMaterials[i].StackItemTableID == materialId)
            {
                m_workingMaterials.RemoveAt(i);
                break;
            }
        }
        var ownedRenderer = FindInventoryMaterialItemRenderer(materialId);
        if (ownedRenderer != null)
        {
            ownedRenderer.ResetCount();
        }
    }

    /// <summary>
    /// An empty list can never be upgraded. With the message flag set, the shortfall is the
    /// event-adjusted cost minus current gold. For example, a cost of 1,500 against 1,200 gold
    /// opens the not-enough-gold dialog for 300 and returns false. Without the flag, any non-empty
    /// list passes.
    /// </summary>
    private bool CanUpgrade(bool checkAndShowMsg=false)
    {
        if (m_workingMaterials.Count == 0)
        {
            return false;
        }

        int expectedExp;
        int expectedCost;
        CalcExpectedExpAndCost(m_workingMaterials, out expectedExp, out expectedCost);
        long needGold = expectedCost - Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentGold.RawValue;
        if(checkAndShowMsg && 0 < needGold)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gold, (int)needGold, null);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Refuses in three cases: the expected exp already reaches the total exp left to upgrade
    /// (1,000 of 1,000 refuses), the list holds more entries than the maximum, or every owned unit
    /// of this material is already committed.
    /// </summary>
    private bool CanAddMaterial(List<StackInventoryItem> workingMaterials, StackInventoryItem ownedMaterial)
    {
        int expectedExp;
        int expectedCost;
        CalcExpectedExpAndCost(workingMaterials, out expectedExp, out expectedCost);
        int remainExp = m_selectedItem.GetTotalRemainExpForUpgrade();
        if(remainExp <= expectedExp)
        {
            return false;
        }
        if(UPGRADE_MATERIAL_MAX_COUNT < workingMaterials.Count)
        {
            return false;
        }
        for (var i = 0; i < workingMaterials.Count; i++)
        {
            if (workingMaterials[i].StackItemTableID != ownedMaterial.StackItemTableID)
            {
                continue;
            }

            if (workingMaterials[i].Count == ownedMaterial.Count)
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    #region Event Handlers
    /// <summary>
    /// Tapping a working material removes its whole stack, clears the pressed selection, rebuilds
    /// the grid and preview, and unhighlights every owned renderer.
    /// </summary>
    private void OnClickWorkingMaterial(StackItemTableID materialId)
    {
        AudioController.Play("UI_Effect_charge_count");
        m_selectedOwnMaterialItem = null;

        RemoveFromWorkingMaterial(materialId);
        InvalidateWorkingMaterials();
        ResetOwnedMaterialRendererState();
    }

    private void ResetOwnedMaterialRendererState()
    {
        for (int i = 0; i < materialRendererList.Count; i++)
            materialRendererList[i].SetSelected(false);
    }

    /// <summary>
    /// Assigned as each owned renderer's repeat-press handler. After the guard, it asks that
    /// material's renderer to decrease its count. Pressing a material other than the previous one
    /// moves the highlight and recomputes its slider maximum. The field is updated afterwards so
    /// the comparison sees the previous selection.
    /// </summary>
    protected void OnPressOwnedMaterial(StackInventoryItem ownedMaterial)
    {
        if (!CanAddMaterial(m_workingMaterials, ownedMaterial))
        {
            return;
        }

        var renderer = FindInventoryMaterialItemRenderer(ownedMaterial.StackItemTableID);
        renderer.DecreaseCountWithBase();
        if (m_selectedOwnMaterialItem == null || m_selectedOwnMaterialItem.StackItemTableID != ownedMaterial.StackItemTableID)
        {
            SetSelectedOwnedMaterial(ownedMaterial);
        }
        m_selectedOwnMaterialItem = ownedMaterial;
    }

    /// <summary>
    /// Highlights only the renderer that matches this material and gives it the slider maximum
    /// computed from the remaining exp.
    /// </summary>
    private void SetSelectedOwnedMaterial(StackInventoryItem selectedOwnItem)
    {
        for (int i = 0; i < materialRendererList.Count; ++i)
        {
            materialRendererList[i].SetSelected(materialRendererList[i].m_stackTableID == selectedOwnItem.StackItemTableID);
            if (materialRendererList[i].m_stackTableID == selectedOwnItem.StackItemTableID)
            {
                materialRendererList[i].m_canUseMaxCount = GetMaxCountBySelectedMaterial(selectedOwnItem);
                materialRendererList[i].SetSliderValuePos();
            }
        }
    }

    /// <summary>
    /// Needs an earlier press to set the selection. The guard checks the selected material, but the
    /// count decrease goes to the renderer of the clicked id.
    /// </summary>
    private void OnClickOwnedMaterial(StackItemTableID ownedMaterialID)
    {
        if (m_selectedOwnMaterialItem == null)
        {
            return;
        }
        if (!CanAddMaterial(m_workingMaterials, m_selectedOwnMaterialItem))
        {
            return;
        }

        var renderer = FindInventoryMaterialItemRenderer(ownedMaterialID);
        renderer.DecreaseCountWithBase();
    }

    /// <summary>
    /// Reverse of a press: asks the owned renderer to increase its count.
    /// </summary>
    private void OnRemoveOnOwnedMaterial(StackInventoryItem ownedMaterial)
    {
        var renderer = FindInventoryMaterialItemRenderer(ownedMaterial.StackItemTableID);
        renderer.IncreaseCountWithBase();
    }

    /// <summary>
    /// Turns the absolute count reported by the slider into a change to the working list. With 2
    /// committed, a slider value of 5 adds 3, capped at the owned count, and a value of 1 removes
    /// 1. An equal value changes nothing. A material with no entry gets the full slider value
    /// added.
    /// </summary>
    private void SetMaterialCountBySlider(StackInventoryItem ownedMaterial, int changedMaterialCount)
    {

        StackInventoryItem item = null;
        for (int i = 0; i < m_workingMaterials.Count; ++i)
        {
            if (m_workingMaterials[i].StackItemTableID == ownedMaterial.StackItemTableID)
            {
                item = m_workingMaterials[i];
                break;
            }
        }

        if (item == null ||  item.Count < changedMaterialCount)
        {
            int deltaCount = item == null ? changedMaterialCount : changedMaterialCount - item.Count;
            AddToWorkingMaterail(ownedMaterial.StackItemTableID, deltaCount, ownedMaterial.Count);
        }
        else if (item.Count > changedMaterialCount)
        {
            RemoveToWorkingMaterail(ownedMaterial, item.Count - changedMaterialCount);
        }
    }

    /// <summary>
    /// Dispatches by comparing the clicked object with each button in turn. The first match wins.
    /// </summary>
    public void OnButtonClick(GameObject _target)
    {
        if (m_closeButton.gameObject == _target)
        {
            FadeOutEffect();
        }
        else if (m_upgradeButton.button.gameObject == _target)
        {
            // Runs as a coroutine because it waits for the server's reply.
            StartCoroutine(TryToUpgrade());
        }
        else if (m_openMiniShopButton0.gameObject == _target)
        {
            GoShopMiniDialog(LinkShopInfo.ShopLinkType.ItemGrade_Armor, UIStringDatas.GetStringData(UIStringDatas.StringData.BuyDefenceItem));
        }
        else if (m_openMiniShopButton1.gameObject == _target)
        {
            if (m_selectedItem.Info.Type == ItemType.Pet)
            {
                GoShopMiniDialog(LinkShopInfo.ShopLinkType.Pet, UIStringDatas.GetStringData(UIStringDatas.StringData.PetBuy));
            }
            else
            {
                GoShopMiniDialog(LinkShopInfo.ShopLinkType.ItemGrade_Weapon, UIStringDatas.GetStringData(UIStringDatas.StringData.BuyWeaponItem));
            }
        }
        else if (m_questionButton.gameObject == _target)
        {
            if (m_selectedItem.Info.Type == ItemType.Pet)
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, SubHelpType.Help_Equip_11);
            }
            else
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, SubHelpType.Help_Equip_1);
            }
        }
    }

    /// <summary>
    /// Checks gold with a message, sends the item id and working materials, and waits for the
    /// reply. A failed round trip or a failed gold check returns without closing the dialog. Any
    /// reply that arrives closes it, whatever its result code.
    /// </summary>
    private IEnumerator TryToUpgrade()
    {
        if (!CanUpgrade(true))
        {
            yield break;
        }

        var requestPacket = new ItemUpgradeRequestPacket(m_selectedItem.ID, m_workingMaterials.ToArray());
        var boomerang = new PacketBoomerangForGameServer<ItemUpgradeRequestPacket, ItemUpgradeConfirmPacket>(requestPacket);
        yield return StartCoroutine(boomerang.Go(this));
        if (boomerang.Result != PacketBoomerangResult.Success)
        {
            yield break;
        }

        var confirmPacket = boomerang.receivedPacket;
        if (confirmPacket.Result == ItemUpgradeConfirmPacket.ResultType.SUCCESS)
        {
            var inventory = Assets.Script.Engine.Engine.Instance.InventoryManager;
            var uiContainer = Assets.Script.Engine.Engine.Instance.UIRoot.GetComponentInChildren<UIContainer>();
            inventory.CurrentGold = confirmPacket.CurrentGold;
            // An invalid new item id means the item gained exp without changing grade. Otherwise
            // the server returned a higher-grade item that replaces the old one.
            if (confirmPacket.NewInventoryItem.ID == ItemID.Invalid)
            {
                // Exp up
                inventory.Refresh();
                // The exp dialog receives the item while it still holds its previous exp, together
                // with the confirmed exp. The stored exp is updated afterwards.
                uiContainer.CreateItemExpUpDialog(m_selectedItem, confirmPacket.ItemExp, OnUpgradeDelegate);
                m_selectedItem.Exp = confirmPacket.ItemExp.RawValue;
            }
            else
            {
                // Over upgrade
                var uiItem = m_selectedItem;
                // The old item is kept so that the inventory replacement can find it by its id,
                // and so the success dialog can show the old item beside the new one.
                m_selectedItem = confirmPacket.NewInventoryItem;
                Assets.Script.Engine.Engine.Instance.InventoryManager.ReplaceItem(uiItem.ID, confirmPacket.NewInventoryItem);
                uiContainer.CreateItemUpgradeSuccessDialog(uiItem, m_selectedItem, OnUpgradeDelegate);
            }
            // The code treats each returned material count as the amount consumed and subtracts it
            // from the inventory stack. For example, 7 owned and 3 returned leave 4. The packet's
            // remaining seconds are passed through.
            for (int i = 0; i < confirmPacket.MaterialStackItems.Length; ++i)
            {
                var target = inventory.GetStackInventoryItem(confirmPacket.MaterialStackItems[i].StackItemTableID);
                inventory.RefreshStackItem(confirmPacket.MaterialStackItems[i].StackItemTableID, target.Count - confirmPacket.MaterialStackItems[i].Count, confirmPacket.MaterialStackItems[i].RemainSec);
            }

            if (OnUpgradeDelegate != null)
            {
                OnUpgradeDelegate();
            }
        }

        FadeOutEffect();
    }

    /// <summary>
    /// Must be called before Start. Binds the item, seeds the preview grade, lists the matching
    /// owned materials, builds the icon and menu bar, and stores the completion callback.
    /// </summary>
    public void SetTargetSlot(InventoryItem item, Action OnUpgrade)
    {
        m_selectedItem = item;
        m_prevGrade = m_selectedItem.Info.Grade;
        InvalidateOwnedMaterials();
        InvalidateItemIcon();
        CreateMenuBar();
        OnUpgradeDelegate = OnUpgrade;
    }

    private void CreateMenuBar()
    {
        // The menu bar is instantiated once under this dialog with zero offset and unit scale. It
        // then receives this dialog as its link, whose OnForgeMenuClick closes the dialog.
        if (m_forgeMenuBar == null)
        {
            m_forgeMenuBar = Instantiate<ForgeMenuBar>(m_forgeMenubarPrefab);
            m_forgeMenuBar.transform.parent = transform;
            m_forgeMenuBar.transform.localPosition = Vector3.zero;
            m_forgeMenuBar.transform.localScale = Vector3.one;
        }
        var forgeMenuType = m_selectedItem.Info.Type == ItemType.Pet ? ForgeMenuDialogType.ItemPetUpgrade : ForgeMenuDialogType.ItemUpgrade;
        m_forgeMenuBar.SetData(forgeMenuType, m_selectedItem, this);
    }

    private void GoShopMiniDialog(LinkShopInfo.ShopLinkType type, string title)
    {
        // Opens the mini shop over this dialog.
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateShopMiniDialog(type, title);
        // Don't close dialog
    }
    #endregion

    /// <summary>
    /// Binds each owned material to a scroll-view renderer by index, reusing an existing child
    /// where one exists and otherwise creating a new one. Every bound renderer gets this dialog's
    /// click, repeat-press, remove and slider handlers.
    /// </summary>
    public override void setInventoryData(StackInventoryItem[] _arguments)
    {
        var children = _scrollViewGrid.GetChildList();
        for (var i = 0; i < _arguments.Length; i++)
        {
            MaterialItemRenderer itemRenderer;
            if (children.Count <= i)
            {
                itemRenderer = this.RendererInstantiate(i);
                // Only newly created renderers are tagged with the raw table id.
                itemRenderer.m_Identifier.m_identifier = _arguments[i].StackItemTableID.RawValue;
            }
            else
            {
                itemRenderer = children[i].GetComponent<MaterialItemRenderer>();
            }
            itemRenderer.setData(_arguments[i], OnClickOwnedMaterial, true);
            itemRenderer.OnPressRepeatDelegate = OnPressOwnedMaterial;
            itemRenderer.RemoveMaterialEvent = OnRemoveOnOwnedMaterial;
            itemRenderer.OnCountEventFromSlider = SetMaterialCountBySlider;
        }

        for (var i = children.Count - 1; i >= 0; i--)
        {
            Destroy(children[i].gameObject);
        }

        OnSortRenderer();
    }

    /// <summary>
    /// slider에서 이벤트 발생시 사용... 
    /// </summary>
    /// <param name="selectedMaterialItem">슬라이더가 처리하는 대상 stackitem</param>
    /// <returns>사용 가능한 최대 값</returns>
    private int GetMaxCountBySelectedMaterial(StackInventoryItem selectedMaterialItem)
    {
        // Computes how many units of this material cover the exp still needed after the other
        // working materials, rounded up and capped at the owned count. For example, 1,000
        // remaining minus 300 from the others leaves 700. At 200 exp per unit that is 3 with a
        // remainder, so 4, and owning only 2 gives 2.
        int maxCount = -1;
        int totalRemainExp = m_selectedItem.GetTotalRemainExpForUpgrade();

        int prevExpCount = 0;
        for (int i = 0; i < m_workingMaterials.Count; i++)
        {
            if (m_workingMaterials[i].StackItemTableID == selectedMaterialItem.StackItemTableID)
            {
                // The material's own committed units are skipped, so its current count does not
                // shrink its own maximum.
                continue;
            }

            var item = StackItemTable.GetInfo(m_workingMaterials[i].StackItemTableID);
            prevExpCount += item.ItemUpgradeExp * m_workingMaterials[i].Count;
        }
        int needRemainExp = totalRemainExp - prevExpCount;
        bool moreThanOne = needRemainExp % selectedMaterialItem.Info.ItemUpgradeExp > 0;
        maxCount = moreThanOne ? needRemainExp / selectedMaterialItem.Info.ItemUpgradeExp + 1 : needRemainExp / selectedMaterialItem.Info.ItemUpgradeExp;

        if (selectedMaterialItem.Count < maxCount)
        {
            maxCount = selectedMaterialItem.Count;
        }

        return maxCount;
    }

    void FadeOutEffect()
    {
        // Every close path ends here. The 0.05-second fade calls Dispose by name on this object
        // when it finishes.
        TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, 0.05f, 0.0f);
        tweenAlpha.eventReceiver = gameObject;
        tweenAlpha.callWhenFinished = "Dispose";
        tweenAlpha.method = UITweener.Method.EaseOut;
    }

    void Dispose()
    {
        // Invoked by the fade-out tween's finish callback and destroys the whole dialog object.
        Destroy(gameObject);
    }

    #region impl. ForgeLinker
    public void OnForgeMenuClick()
    {
        // A forge menu click closes this dialog with the same fade as the close button.
        FadeOutEffect();
    }
    #endregion
}
