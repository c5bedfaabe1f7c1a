/*
 * Fills one inventory-style item slot (icon, name, grade, sockets, rune icons, tags, lock, level
 * limit, time limit and comparison arrow) from several kinds of source data through the overloaded
 * setData methods, and sends clicks and long presses back through callbacks stored on the
 * component. Every overload writes straight into the serialized widgets and into shared state:
 * m_itemID or m_stackTableID, the two click callbacks, m_itemIndex and m_selectedStackItem.
 * OnClickEvent and PressAndHold later read that state. DataRefresh puts a grade color code in
 * front of whatever NameLabel already holds, so callers either set the name before calling it or
 * overwrite the name afterwards. Many widgets are hidden by dropping their alpha to a tiny value
 * rather than deactivating them.
 */
using System.Collections;
using System.Collections.Generic;
using ServerLibrary.Packets;
using System;
using UnityEngine;

using Assets.Script.Engine;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// Widget fields are public and are expected to be wired on the component. Optional objects such as
/// m_setTagObject and m_runeSlot entries are null-checked before use.
/// </summary>
public class InventoryRenderer : MonoBehaviour
{
    /// <summary>
    /// Threshold used only by the seal-stone and upgrade-item branches of the count-based stack
    /// overload: it is compared against counts there and used as the divisor for the upgrade count.
    /// </summary>
    [HeaderAttribute("봉인석진화 제작하는데 필요한 최소 갯수")]
    public int m_necessaryItemCount = 6;

    #region ***** Public Variables and Properties *****
    /// <summary>
    /// Main icon. Every overload compares assetName first and only requests a new texture when the
    /// name differs.
    /// </summary>
    public UITextureLoaderFromAssetBundle IconImage;
    /// <summary>
    /// Icon used only by the mail-reward overload, which also activates it.
    /// </summary>
    public UITextureLoaderFromAssetBundle guardianIconImage;
    public UISprite BackGroundImage;
    /// <summary>
    /// Shown only for stack-style slots: DataRefresh activates it exactly when isStackItem is true,
    /// and the mail overload sets its sprite.
    /// </summary>
    public UISprite HightGradeImage;
    public UISprite StackItemTitleSprite;
    /// <summary>
    /// Class/level lock overlay. ClassLockChecker raises its alpha to 1 and the other paths push it
    /// back to near zero.
    /// </summary>
    public UISprite ClassLockSprite;
    public UILabel GradeLabel;
    public UILabel ItemLevelLabel;
    public UILabel NameLabel;

    public UILabel ClassLockLabel;
    /// <summary>
    /// Text showing the total-value difference against the equipped item, written only by
    /// CompareToEquipedItem.
    /// </summary>
    public UILabel m_compareValue;
    public UILabel m_itemLevelLimitLabel;

    public GameObject m_itemSocketContainer;

    /// <summary>
    /// Socket frames. SetSocketCount loops over m_runeSlot.Length but indexes this array with the
    /// same i, so this array must be at least as long as m_runeSlot.
    /// </summary>
    public UISprite[] m_sockets;
    /// <summary>
    /// Rune icons, one per socket index. Entries may be null and are checked before each use.
    /// </summary>
    public UITextureLoaderFromAssetBundle[] m_runeSlot;
    /// <summary>
    /// Up/down comparison arrow. Its alpha is mirrored into m_compareIconParent on most paths.
    /// </summary>
    public UISprite m_compareEquipItem;
    public GameObject m_isBestItem;
    public UISprite m_overSprite;

    public UISprite m_itemLevelLimitSymbol;

    /// <summary>
    /// The component appears nowhere else in this class.
    /// </summary>
    public UIButtonIdentifier m_identifier;

    public GameObject m_itemLock;
    public GameObject m_EffectOnPressing;
    public GameObject m_newBadge = null;

    public GameObject m_maxLevel;
    public GameObject m_guardian_BG;
    public GameObject m_setTagObject;
    public GameObject m_setTagAllObject;
    public UILabel m_setTagLabel;
    public UILabel m_setTagAllLabel;

    public UISprite m_compareIconParent;
    public GameObject m_compareIconObject;

    /// <summary>
    /// Gate for CompareToEquipedItem: when false, that method only hides the arrow and returns
    /// before comparing.
    /// </summary>
    public bool isInventoryScene;

    public bool IsRuneChange;

    /// <summary>
    /// Count recorded by the stack overloads: the item's own Count, or the explicit count passed
    /// in.
    /// </summary>
    public int GetStackItemCount { get { return m_stackItemCount; } }

    /// <summary>
    /// Set only by the InventoryItem overload; UpdateLock reads it.
    /// </summary>
    public InventoryItem GetInventoryItem { get { return m_inventoryItem; } }
    public ItemID ID { get { return m_itemID; } }
    #endregion

    /// <summary>
    /// Item callback. The InventoryItem overload sets it, the stack and mail-related paths clear
    /// it, and OnClickEvent passes it m_itemID.
    /// </summary>
    private Action<ItemID> m_clickEvent;
    /// <summary>
    /// Stack callback. The InventoryItem overload clears it, and two of the stack overloads set it
    /// when one is given.
    /// </summary>
    private Action<StackItemTableID> m_stackClickEvent;
    private ItemID m_itemID;
    /// <summary>
    /// Integer form of the grade, written by each overload that knows a grade. The mail overload
    /// does not write it.
    /// </summary>
    public int m_grade;
    /// <summary>
    /// True after any stack overload, false after the InventoryItem or ItemInfo overloads.
    /// </summary>
    public bool m_stackItemType;
    public StackItemTableID m_stackTableID;
    protected int m_stackItemCount;
    /// <summary>
    /// The stack item passed to OnPressRepeatDelegate on each repeat of a long press.
    /// </summary>
    protected StackInventoryItem m_selectedStackItem;
    private InventoryItem m_inventoryItem;
    /// <summary>
    /// Selection index. When it is greater than -1, OnClickEvent also calls m_SeletClickEvent with
    /// it. The ItemInfo, StackItemInfo and ItemTableID overloads set it.
    /// </summary>
    private int m_itemIndex = -1;

    /// <summary>
    /// Effect object toggled by the delayed-effect pair below for grade X and HE items.
    /// </summary>
    public GameObject UndyingEffect;
    /// <summary>
    /// Lower bound, in seconds, of the random delay before UndyingEffect appears. It feeds
    /// UnityEngine.Random.Range(int, int), whose upper bound is exclusive.
    /// </summary>
    public int min;
    /// <summary>
    /// Exclusive upper bound of the delay. For example, with min 2 and max 5 the delay is 2, 3 or 4
    /// seconds.
    /// </summary>
    public int max;

    public GameObject m_TimeLimit;
    public UILabel m_LeftLimitTimeLabel;

    /// <summary>
    /// Set by OnImmortalEffect and cleared by OffDealyEffect. OnDealyEffect checks it, so a delayed
    /// call that lands after the slot was reset does nothing.
    /// </summary>
    private bool EffectState;
    /// <summary>
    /// Called by name through Invoke from OnImmortalEffect after the random delay.
    /// </summary>
    public void OnDealyEffect()
    {
        if (EffectState)
        {
            UndyingEffect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the effect and clears the flag. When UndyingEffect is null it returns before clearing
    /// EffectState.
    /// </summary>
    public void OffDealyEffect()
    {
        if (UndyingEffect == null)
        {
            return;
        }
        UndyingEffect.gameObject.SetActive(false);
        EffectState = false;
    }

    /// <summary>
    /// Whole-second delay drawn from [min, max).
    /// </summary>
    int RandomDealyTime()
    {
        int dealyTime = UnityEngine.Random.Range(min, max);
        return dealyTime;
    }

    #region **** Public Interface Functions ****
    /// <summary>
    /// Display-only fill for gacha results. Emptify first clears both ids and both callbacks, and
    /// the button is then disabled, so the slot cannot raise click events.
    /// </summary>
    public void setData(GachaData data, bool isRaidReward = false)
    {
        Emptify();

        this.gameObject.GetComponent<UIButton>().isEnabled = false;

        // The count label is visible only for raid rewards, even though its text is also written
        // for other callers.
        ItemLevelLabel.gameObject.SetActive(isRaidReward);

        if (IconImage.assetName != data.iconURL)
            IconImage.SetTextureName(data.iconURL);

        // Sets grade visuals with the non-stack background. A D grade leaves GradeLabel empty. The
        // name prefix this adds is replaced at the name lines below when itemInfo is present.
        DataRefresh(data.itemGrade, false);

        // A number of 0 gives an empty label. Otherwise 3 shows "3", or "x3" when isRaidReward is
        // true.
        ItemLevelLabel.text = data.number == 0 ? string.Empty : data.number.ToString();
        if(isRaidReward)
        {
            ItemLevelLabel.text = data.number == 0 ? string.Empty : "x" + data.number;
        }

        // Nearly transparent alpha hides the class-lock overlay and the comparison arrow, since
        // gacha slots show neither.
        this.ClassLockSprite.alpha = 0.005f;
        this.m_compareEquipItem.alpha = 0.005f;
        m_compareIconParent.alpha = m_compareEquipItem.alpha;

        // Non-item rewards show no sockets. Item rewards get their socket count from itemInfo just
        // below.
        if (data.gachaType != GachaType.Item)
            SetSocketCount(0);

        if (data.itemInfo != null && this.NameLabel != null)
        {
            // D-grade names get no color code; every other grade is prefixed by its grade color.
            NameLabel.text = data.itemGrade != GradeType.D ? UIDefines.ItemGradeToColorCode(data.itemGrade) + data.itemInfo.Name : data.itemInfo.Name;
            SetSocketCount(data.itemInfo.SocketCount);
        }

        // A stack reward overrides the name with its plain table name, without a color code.
        if (data.stackItemInfo != null)
            NameLabel.text = data.stackItemInfo.Name;

        ShowNameEffect(false);

        if (m_setTagObject != null)
            m_setTagObject.SetActive(false);

        if (m_setTagAllObject != null)
            m_setTagAllObject.SetActive(false);
    }

    /// <summary>
    /// Full fill for an owned inventory item: level limit, sockets and runes, grade, name effects,
    /// class lock, comparison, pet max level, equip tags and time limit. A null item leaves the
    /// slot unchanged.
    /// </summary>
    public void setData(InventoryItem item, Action<ItemID> clickEvent)
    {
        if (item == null)
            return;

        ItemLevelLabel.gameObject.SetActive(false);

        // save the table id
        m_itemID = item.ID;

        // save inventory item
        m_inventoryItem = item;

        // Clears the stack callback so that OnClickEvent reports only the ItemID for this slot.
        m_stackClickEvent = null;

        if (clickEvent != null)
        {
            m_clickEvent = clickEvent;
        }
        else
        {
            // Without a callback the button is disabled instead, and any previously stored
            // m_clickEvent is left in place.
            this.gameObject.GetComponent<UIButton>().isEnabled = false;
        }

        // set the grade
        m_grade = (int)item.Info.Grade;

        m_stackItemType = false;

        // Table lookup by ItemTableID. If the lookup fails the method returns after the id, item
        // and grade have been stored, with the visuals left from the previous fill.
        ItemInfo info = ItemTable.GetItemInfo(item.ItemTableID);

        if (info == null)
            return;

        #region ***** Socket Mapping *****

        // Number of socket frames the grade allows. Pets use the pet-specific limit.
        int maxSocket = info.Type == ItemType.Pet ? ItemMaxSocketHelper.GetMaxPetSocketCount(item.Info.Grade) : ItemMaxSocketHelper.GetMaxSocketCount(item.Info.Grade);

        // Starts or stops the delayed effect for X/HE grades before the rest of the fill.
        OnImmortalEffect(info);

        // Branch 1 covers ordinary gear with a non-negative level requirement that is not X, HE,
        // guardian or heaven equipment, and shows "Lv.N". A requirement of 0 is shown as "Lv.1".
        if (info.RequireLv >= 0 && ItemTypeHelper.IsInCategory(info.Category , ItemCategory.Gear) && info.Grade != GradeType.X && info.NativeCategory != ItemCategory.GuardianEquip && info.Grade != GradeType.HE && info.NativeCategory != ItemCategory.HeavenEquip)
        {
            m_itemLevelLimitLabel.text = "Lv." + (info.RequireLv == 0 ? 1 : info.RequireLv);
            m_itemLevelLimitLabel.gameObject.SetActive(true);

            // 가디언용
            m_guardian_BG.gameObject.SetActive(false);
            m_itemLevelLimitLabel.gradientTop = Util.HexStringToColor("FFFFFFFF");
            m_itemLevelLimitLabel.gradientBottom = Util.HexStringToColor("AEAEAEFF");
            m_itemLevelLimitSymbol.color = Util.HexStringToColor("FFFFFFFF");
        }
        else if (info.NativeCategory == ItemCategory.GuardianEquip || info.Grade == GradeType.X && ItemTypeHelper.IsInCategory(info.Category , ItemCategory.Gear))
        {
            m_itemLevelLimitLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GurdianClass);
            m_itemLevelLimitLabel.gameObject.SetActive(true);

            // 가디언용
            m_guardian_BG.gameObject.SetActive(true);
            m_itemLevelLimitLabel.gradientTop = Util.HexStringToColor("FFF0C9FF");
            m_itemLevelLimitLabel.gradientBottom = Util.HexStringToColor("E48A1EFF");
            m_itemLevelLimitSymbol.color = Util.HexStringToColor("FFD988FF");
        }
        else if (info.NativeCategory == ItemCategory.HeavenEquip || info.Grade == GradeType.HE && ItemTypeHelper.IsInCategory(info.Category, ItemCategory.Gear))
        {
            m_itemLevelLimitLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GurdianClass);
            m_itemLevelLimitLabel.gameObject.SetActive(true);

            m_guardian_BG.gameObject.SetActive(true);
            m_itemLevelLimitLabel.gradientTop = Util.HexStringToColor("FFFFFFFF");
            m_itemLevelLimitLabel.gradientBottom = Util.HexStringToColor("92E4FFFF");
            m_itemLevelLimitSymbol.color = Util.HexStringToColor("92E4FFFF");
        }
        else
        {
            m_itemLevelLimitLabel.gameObject.SetActive(false);
        }

        // The symbol follows only the sign of RequireLv, independent of which label branch ran.
        m_itemLevelLimitSymbol.gameObject.SetActive(info.RequireLv >= 0);
        m_itemLock.SetActive(item.ItemLock);

        // set the image (with async call)
        if (IconImage.assetName != info.IconID)
            IconImage.SetTextureName(info.IconID);

        // Frames at index maxSocket and above are hidden. Below it, frames stay hidden for cloaks
        // and for non-gear items that are not pets. All other items show them.
        for (int i = 0; i < m_sockets.Length; i++)
        {
            if (i < maxSocket)
            {
                if ((item.Info.Type == ItemType.Cloak || !ItemTypeHelper.IsInCategory(item.Info.Category, ItemCategory.Gear) ) && item.Info.Type != ItemType.Pet)
                {
                    m_sockets[i].alpha = 0.005f;
                    if (m_runeSlot[i] != null)
                        m_runeSlot[i].GetTexture().alpha = 0.005f;
                }
                else
                {
                    m_sockets[i].alpha = 1f;

                    // Only the last frame of a weapon uses the alternate sprite, and only when
                    // maxSocket reaches it. With 4 frames and maxSocket 3, frame 3 stays hidden.
                    if (i == m_sockets.Length - 1 && item.Info.Type == ItemType.Weapon)
                    {
                        m_sockets[i].spriteName = "slot_slot02";
                    }
                    else
                    {
                        m_sockets[i].spriteName = "slot_slot01";
                    }

                    if (m_runeSlot[i] != null)
                        m_runeSlot[i].GetTexture().alpha = 1f;
                }
            }
            else
            {
                m_sockets[i].alpha = 0.005f;
                if (m_runeSlot[i] != null)
                    m_runeSlot[i].GetTexture().alpha = 0.005f;
            }
        }

        #endregion

        // Non-stack grade visuals plus the "+level" suffix on GradeLabel. The name prefix it adds
        // is discarded when NameLabel is reassigned just below.
        DataRefresh(info.Grade, false, false, item.Level, info.NativeCategory);

        // The comparison runs only when the player's class and level allow the item.
        // ClassLockChecker hides the arrow otherwise.
        if (ClassLockChecker(info))
            CompareToEquipedItem(item, info);

        if (NameLabel != null)
        {
            // Name with the category-aware grade color. X and HE grades replace it with a white
            // color tag.
            NameLabel.text = UIDefines.ItemGradeToColorCode(item.Info.Grade, item.Info.NativeCategory) + item.NameForRenderer;

            if (item.Info.Grade == GradeType.X || item.Info.Grade == GradeType.HE)
                NameLabel.text = "[FFFFFFFF]" + item.NameForRenderer;

            // A dynamic option group whose Name_Effect_ID is 1 turns the name gradient on. The
            // grade checks below can still override the gradient type.
            var dynamicOptionGroup = DynamicOptionGroupTable.GetElement(item.DynamicOptionGroupID);

            if (dynamicOptionGroup != null)
                ShowNameEffect(dynamicOptionGroup.Name_Effect_ID == 1);
        }

        // Rune icons follow SocketInfos by index. Filled sockets load the rune's icon, and empty
        // sockets clear a texture that was left over from an earlier fill.
        for (int i = 0; i < item.SocketInfos.Length; i++)
        {
            if (item.SocketInfos[i] != StackItemTableID.Invalid)
            {
                var stackItemInfo = StackItemTable.GetInfo(item.SocketInfos[i]);

                if (m_runeSlot[i] != null && m_runeSlot[i].assetName != stackItemInfo.IconID)
                    m_runeSlot[i].SetTextureName(stackItemInfo.IconID);
            }
            else if (m_runeSlot[i] != null && m_runeSlot[i].assetName != string.Empty)
                m_runeSlot[i].SetTextureName(string.Empty);
        }

        // Integer grades 7 to 9 use gradient type 1, grade 10 uses type 2, and HE uses type 3.
        // Other grades keep whatever state the dynamic option or DataRefresh left.
        if ( (int) item.Info.Grade >= 7 && (int) item.Info.Grade < 10)
        {
            ShowNameEffect(true, 1);
        }
        else if((int) item.Info.Grade >= 10 && (int) item.Info.Grade < 11)
        {
            ShowNameEffect(true, 2);
        }
        else if (item.Info.Grade == GradeType.HE)
        {
            ShowNameEffect(true, 3);
        }

        CheckMaxLevel(item);

        // Costume slots (indices from COSTUME_EQUIP_HEAD up to COSTUME_MAX) show an "equipped"
        // tag. All other items show their A/B/ALL slot-group tag.
        if (item.EquipTargetIndex >= EquipIndex.COSTUME_EQUIP_HEAD && item.EquipTargetIndex < EquipIndex.COSTUME_MAX)
        {
            SetTagCostume(item.IsEquip);
        }
        else
        {
            SetTag(item.EquipmentSlotGroup);
        }

        // LimitID -1 means no time limit, so the limit badge is hidden and the icon tint is reset
        // to white.
        if (info.LimitID != -1)
        {
            SetTimeLimit(info.LimitInfo, item.RemainSec);
        }
        else
        {
            m_TimeLimit.SetActive(false);
            IconImage.GetTexture().color = UnityEngine.Color.white; 
        }
    }


    /// <summary>
    /// Shows the max-level marker only for pets whose exp has reached their grade's table exp. For
    /// example, exp 500 against 500 shows it, and a table value of 0 never shows it.
    /// </summary>
    void CheckMaxLevel(InventoryItem item)
    {
        if(item.Info.Type == ItemType.Pet)
        {
            int currentExp = item.Exp;
            int maxExp = PetGradeTable.GetExp(item.Info.Grade);
            m_maxLevel.SetActive((currentExp >= maxExp) && maxExp != 0);
        }
        else
        {
            m_maxLevel.SetActive(false);
        }
    }

    /// <param name="item">Item.</param>
    /// <param name="idx">Index.</param>
    /// <param name="isShowDetailData">If set to <c>true</c> is show detail data.</param>
    public void setData(ItemInfo item, int idx = -1, bool isShowDetailData = true)
    {
        if (item == null)
            return;

        ItemLevelLabel.gameObject.SetActive(false);

        m_itemIndex = idx;

        m_grade = (int)item.Grade;

        m_stackItemType = false;

        // Re-reads the table entry by the item's own ID. Only the icon comes from this lookup; the
        // labels use the passed item.
        ItemInfo info = ItemTable.GetItemInfo(item.ID);
        if (info == null)
            return;

        m_itemLevelLimitLabel.gameObject.SetActive(false);
        m_itemLevelLimitSymbol.gameObject.SetActive(false);

        m_itemLock.SetActive(false);

        // The icon is refreshed only in detail mode.
        if (IconImage.assetName != info.IconID && isShowDetailData == true)
            IconImage.SetTextureName(info.IconID);

        for (int i = 0; i < m_sockets.Length; i++)
        {
            m_sockets[i].alpha = 0.005f;
        }

        if (NameLabel != null && isShowDetailData == true)
        {
            NameLabel.text = UIDefines.ItemGradeToColorCode(item.Grade) + item.Name;
        }

        // Same grade-to-gradient mapping as the InventoryItem overload: grades 7 to 9 give 1,
        // grade 10 gives 2, HE gives 3.
        if ((int)item.Grade >= 7 && (int)item.Grade < 10)
        {
            ShowNameEffect(true, 1);
        }
        else if ((int)item.Grade >= 10 && (int)item.Grade < 11)
        {
            ShowNameEffect(true, 2);
        }
        else if (item.Grade == GradeType.HE)
        {
            ShowNameEffect(true, 3);
        }

        GradeLabel.text = UIDefines.ItemGradeToColorCode(item.Grade) + UIDefines.SystemGradeToDisplayGrade(item.Grade);

        // X and HE use a fixed gradient on GradeLabel, drop the color code, and force the name to
        // a white tag. These lines write NameLabel without a null check.
        if (item.Grade == GradeType.X)
        {
            GradeLabel.applyGradient = true;
            GradeLabel.gradientTop = Util.HexStringToColor("FFF157FF");
            GradeLabel.gradientBottom = Util.HexStringToColor("FF862DFF");
            GradeLabel.text = UIDefines.SystemGradeToDisplayGrade(item.Grade);

            NameLabel.text = "[FFFFFFFF]" + item.Name;
        }
        else if (item.Grade == GradeType.HE)
        {
            GradeLabel.applyGradient = true;
            GradeLabel.gradientTop = Util.HexStringToColor("FFFFFFFF");
            GradeLabel.gradientBottom = Util.HexStringToColor("92E4FFFF");
            GradeLabel.text = UIDefines.SystemGradeToDisplayGrade(item.Grade);

            NameLabel.text = "[FFFFFFFF]" + item.Name;
        }
        else
        {
            GradeLabel.applyGradient = false;
        }

        // The background uses the item's category. The button's normal sprite always uses the
        // Equip category.
        BackGroundImage.spriteName = UIDefines.SlotBGSlotImageSelect(item.Grade, item.NativeCategory);
        UIButton Button = this.gameObject.GetComponent<UIButton>();

        if(Button != null)
        {
            Button.normalSprite = UIDefines.SlotBGSlotImageSelect(item.Grade, ItemCategory.Equip);
        }
    }

    /// <summary>
    /// Fills from a table id through the ItemInfo overload, then renames the GameObject to the
    /// integer grade, so grade 7 becomes "7". producedGorupId replaces the -1 index that the
    /// overload stored, which makes clicks reach m_SeletClickEvent.
    /// </summary>
    public void setData(ItemTableID itemTableID , int producedGorupId)
    {
        var itemInfo = ItemTable.GetItemInfo(itemTableID);
        if (itemInfo == null)
            return;

        setData(itemInfo);

        this.gameObject.name = ((int)itemInfo.Grade).ToString();
        if (NameLabel != null)
        {
            // Shows the name without its first word, under the grade color.
            NameLabel.text = UIDefines.ItemGradeToColorCode(itemInfo.Grade) + GetItemNameWithoutLegendType(itemInfo.Name);
        }
        m_itemIndex  = producedGorupId;

        if(m_setTagObject !=null)
            m_setTagObject.SetActive(false);

        if(m_setTagAllObject != null)
            m_setTagAllObject.SetActive(false);
    }

    /// <summary>
    /// Returns the text after the first space. "A B C" gives "B C", and a name with no space gives
    /// an empty string.
    /// </summary>
    string GetItemNameWithoutLegendType(string itemTableName)
    {
        int findIndex = itemTableName.IndexOf(" ");
        return findIndex < 0 ? string.Empty : itemTableName.Substring(findIndex + 1);
    }

    // inner logic 
    void ShowNameEffect(bool isShow, int type = 0)
    {
        if (NameLabel != null)
        {
            NameLabel.applyGradient = isShow;

            var tweenColorGradient = NameLabel.GetComponent<TweenColorGrident>();
            if(tweenColorGradient != null)
            {
                tweenColorGradient.enabled = isShow;

                tweenColorGradient.SetGridentType = type;
            }            
        }
    }

    /// <summary>
    /// Shows the first socketCount frames and rune icons and hides the rest. For example, 2 on four
    /// slots shows indices 0 and 1. A value of 0 hides them all.
    /// </summary>
    protected void SetSocketCount(int socketCount)
    {
        for (int i = 0; i < m_runeSlot.Length; i++)
        {
            if (i < socketCount)
            {
                m_sockets[i].alpha = 1f;

                if (m_runeSlot[i] != null)
                    m_runeSlot[i].GetTexture().alpha = 1f;
            }
            else
            {
                m_sockets[i].alpha = 0.005f;

                if (m_runeSlot[i] != null)
                    m_runeSlot[i].GetTexture().alpha = 0.005f;
            }
        }
    }

    /// <summary>
    /// Main stack-item fill with a count label. m_selectedStackItem and the cleared widgets are set
    /// before the table lookup, so a missing table entry logs an error and leaves the slot partly
    /// reset.
    /// </summary>
    public void setData(StackInventoryItem item, Action<StackItemTableID> clickEvent, bool isEquipSocketMode = false)
    {
        OffDealyEffect();

        m_selectedStackItem = item;

        m_itemLock.SetActive(false);
        m_itemLevelLimitSymbol.gameObject.SetActive(false);
        m_compareEquipItem.alpha = 0.005f;
        m_compareIconParent.alpha = m_compareEquipItem.alpha;

        SetSocketCount(0);

        StackItemInfo stackItemInfo = StackItemTable.GetInfo(item.StackItemTableID);

        if (stackItemInfo == null)
        {
            Debug.LogErrorFormat("Can't Find StackItemTableID : {0}", item.StackItemTableID);
            return;
        }

        // save the table id
        m_stackTableID = item.StackItemTableID;

        // set the grade
        m_grade = (int)item.Info.Grade;

        m_stackItemCount = item.Count;

        m_stackItemType = true;

        // set the image (with async call)
        if (IconImage.assetName != stackItemInfo.IconID)
            IconImage.SetTextureName(stackItemInfo.IconID);

        // The name is set before DataRefresh because that call reads NameLabel.text and prefixes a
        // grade color to it.
        NameLabel.text = UIDefines.ItemGradeToColorCode(stackItemInfo.Grade) + stackItemInfo.Name;
        ShowNameEffect(false);

        ItemLevelLabel.color = Color.white;

        if (stackItemInfo.StackItemCategory == StackItemCategory.Stone)
            DataRefresh(stackItemInfo.Grade, true);
        else
            DataRefresh(stackItemInfo.Grade, true);

        // Stack slots never show the class lock.
        ClassLockSprite.alpha = 0.001f;
        m_itemLevelLimitLabel.gameObject.SetActive(false);

        // The "xN" label is shown only for positive counts. For zero, the label keeps its previous
        // visibility and text.
        if (m_stackItemCount > 0)
        {
            ItemLevelLabel.gameObject.SetActive(true);
            ItemLevelLabel.text = "x" + m_stackItemCount;
        }

        // Clears the item callback so that clicks report only the stack table id. An existing
        // stack callback is kept when null is passed.
        m_clickEvent = null;

        if (clickEvent != null)
        {
            m_stackClickEvent = clickEvent;
        }

        m_maxLevel.SetActive(false);

        if(m_setTagObject !=null)
            m_setTagObject.SetActive(false);

        if(m_setTagAllObject != null) m_setTagAllObject.SetActive(false);

        if (stackItemInfo.LimitID != -1)
        {
            SetTimeLimit(stackItemInfo.LimitInfo, item.RemainSec);
        }
        else
        {
            m_TimeLimit.SetActive(false);

            IconImage.GetTexture().color = UnityEngine.Color.white;
        }
    }

    // 이 함수는 쓰지말자
    public void setData(StackInventoryItem item, int itemCount)
    {
        OffDealyEffect();

        m_selectedStackItem = item;

        m_itemLock.SetActive(false);
        m_itemLevelLimitSymbol.gameObject.SetActive(false);
        m_compareEquipItem.alpha = 0.005f;
        m_compareIconParent.alpha = m_compareEquipItem.alpha;

        SetSocketCount(0);

        StackItemInfo stackItemInfo = StackItemTable.GetInfo(item.StackItemTableID);

        // save the table id
        m_stackTableID = item.StackItemTableID;

        // set the grade
        m_grade = (int)item.Info.Grade;

        // Becomes the shown "xN" value and GetStackItemCount.
        m_stackItemCount = itemCount;

        m_stackItemType = true;

        // set the image (with async call)
        if (IconImage.assetName != stackItemInfo.IconID)
            IconImage.SetTextureName(stackItemInfo.IconID);

        NameLabel.text = UIDefines.ItemGradeToColorCode(stackItemInfo.Grade) + stackItemInfo.Name;
        ShowNameEffect(false);

        ItemLevelLabel.color = Color.white;

        if (stackItemInfo.StackItemCategory == StackItemCategory.Stone)
        {
            DataRefresh(stackItemInfo.Grade, true);
        }
        else
        {
            DataRefresh(stackItemInfo.Grade, true);
        }

        ClassLockSprite.alpha = 0.001f;
        m_itemLevelLimitLabel.gameObject.SetActive(false);

        if (m_stackItemCount > 0)
        {
            ItemLevelLabel.gameObject.SetActive(true);
            ItemLevelLabel.text = "x" + m_stackItemCount;
        }

        m_maxLevel.SetActive(false);

        if (m_setTagObject != null)
            m_setTagObject.SetActive(false);

        if (m_setTagAllObject != null)
            m_setTagAllObject.SetActive(false);

        if (stackItemInfo.LimitID != -1)
        {
            SetTimeLimit(stackItemInfo.LimitInfo, item.RemainSec);
        }
        else
        {
            m_TimeLimit.SetActive(false);

            IconImage.GetTexture().color = UnityEngine.Color.white;
        }
    }

    // set Stack Item with plus itemCount
    public void setData(StackInventoryItem item, Action<StackItemTableID> clickEvent, int Count, int UpgradeCount, int TotalCount, bool isUpgradeSealStone, bool isUpgradeItem)
    {
        if (item == null)
            return;

        OffDealyEffect();

        m_selectedStackItem = item;

        m_itemLock.SetActive(false);
        m_itemLevelLimitSymbol.gameObject.SetActive(false);
        m_compareEquipItem.alpha = 0.005f;
        m_compareIconParent.alpha = m_compareEquipItem.alpha;
        SetSocketCount(0);

        var stackItemInfo = StackItemTable.GetInfo(item.StackItemTableID);

        // save the table id
        m_stackTableID = item.StackItemTableID;

        // set the grade
        m_grade = (int)item.Info.Grade;

        m_stackItemCount = Count;

        m_stackItemType = true;

        // set the image (with async call)
        if (IconImage.assetName != stackItemInfo.IconID)
            IconImage.SetTextureName(stackItemInfo.IconID);

        NameLabel.text = UIDefines.ItemGradeToColorCode(stackItemInfo.Grade) + stackItemInfo.Name;
        ShowNameEffect(false);

        if (stackItemInfo.StackItemCategory == StackItemCategory.Stone)
        {
            DataRefresh(stackItemInfo.Grade, true);
        }
        else
        {
            DataRefresh(stackItemInfo.Grade, true);
        }

        ClassLockSprite.alpha = 0.001f;

        m_itemLevelLimitLabel.gameObject.SetActive(false);

        // The label is shown in every mode. When neither flag is set, its text stays from the
        // previous fill.
        ItemLevelLabel.gameObject.SetActive(true);

        // Seal-stone mode with the default threshold of 6: TotalCount 4 shows "4/6", and
        // TotalCount 8 with Count 8 shows "8/8". The label is red whenever Count is below 6.
        if (isUpgradeSealStone)
        {
            if (TotalCount < m_necessaryItemCount)
            {
                ItemLevelLabel.text = TotalCount + "/" + m_necessaryItemCount;    
            }
            else
            {
                ItemLevelLabel.text = TotalCount + "/" + m_stackItemCount;
            }

            if (m_stackItemCount < m_necessaryItemCount)
            {
                ItemLevelLabel.color = Color.red;
            }
            else
            {
                ItemLevelLabel.color = Color.white;
            }
        }
        else if (isUpgradeItem)
        {
            ItemLevelLabel.text = "x" + (m_stackItemCount / m_necessaryItemCount);
        }

        m_clickEvent = null;
        if (clickEvent != null)
        {
            m_stackClickEvent = clickEvent;
        }

        m_maxLevel.SetActive(false);

        if (m_setTagObject != null)
            m_setTagObject.SetActive(false);

        if (m_setTagAllObject != null)
            m_setTagAllObject.SetActive(false);

        if (stackItemInfo.LimitID != -1)
        {
            SetTimeLimit(stackItemInfo.LimitInfo, item.RemainSec);
        }
        else
        {
            m_TimeLimit.SetActive(false);

            IconImage.GetTexture().color = UnityEngine.Color.white;
        }
    }

    /// <summary>
    /// Table-only stack fill with an optional selection index. It leaves the callbacks, count
    /// label, time limit and m_compareIconParent as they were.
    /// </summary>
    public void setData(StackItemInfo data, int itemIndex = -1)
    {
        m_itemIndex = itemIndex;

        m_itemLock.SetActive(false);
        m_itemLevelLimitSymbol.gameObject.SetActive(false);
        m_compareEquipItem.alpha = 0.005f;
        SetSocketCount(0);

        // set the grade
        m_grade = (int)data.Grade;
        m_stackItemType = true;

        // set the image (with async call)
        if (IconImage.assetName != data.IconID)
            IconImage.SetTextureName(data.IconID);

        NameLabel.text = UIDefines.ItemGradeToColorCode(data.Grade) + data.Name;
        ShowNameEffect(false);

        if (data.StackItemCategory == StackItemCategory.Stone)
            DataRefresh(data.Grade, true);
        else
            DataRefresh(data.Grade, true);

        ClassLockSprite.alpha = 0.001f;

        if (m_setTagObject != null)
            m_setTagObject.SetActive(false);

        if (m_setTagAllObject != null)
            m_setTagAllObject.SetActive(false);
    }

    //selection
    public void SetSelected(bool state)
    {
        if (state)
            m_overSprite.alpha = 1f;
        else
            m_overSprite.alpha = 0.005f;
    }
    #endregion

    #region **** Low-Level Functions ****
    /// <summary>
    /// Sets the grade label, the grade color prefix on the existing name, the optional "+level"
    /// suffix and the slot background. Stack slots use the fixed sprite plus grade-based high-grade
    /// and title-bar sprites. Heir equipment uses its category background, and everything else uses
    /// the Equip background.
    /// </summary>
    protected void DataRefresh(GradeType value, bool isStackItem, bool isRune = false, byte level = 0, ItemCategory itemCategory = ItemCategory.Equip)
    {
        // Grade D, or the rune flag, empties the grade label and skips the name prefix. In that
        // case GradeLabel.applyGradient keeps its previous value.
        if (value == GradeType.D || isRune == true)
            GradeLabel.text = string.Empty;
        else
        {
            GradeLabel.text = UIDefines.ItemGradeToColorCode(value) + UIDefines.SystemGradeToDisplayGrade(value);
            NameLabel.text = UIDefines.ItemGradeToColorCode(value, itemCategory) + NameLabel.text;

            if (value == GradeType.X)
            {
                GradeLabel.applyGradient = true;
                GradeLabel.gradientTop = Util.HexStringToColor("FFF157FF");
                GradeLabel.gradientBottom = Util.HexStringToColor("FF862DFF");
                GradeLabel.text = UIDefines.SystemGradeToDisplayGrade(value);

                NameLabel.text = "[FFFFFFFF]" + NameLabel.text;
            }
            else if (itemCategory == ItemCategory.HeavenEquip)
            {
                GradeLabel.applyGradient = true;
                GradeLabel.gradientTop = Util.HexStringToColor("FFFFFFFF");
                GradeLabel.gradientBottom = Util.HexStringToColor("92E4FFFF");
                GradeLabel.text = UIDefines.SystemGradeToDisplayGrade(value);

                NameLabel.text = "[FFFFFFFF]" + NameLabel.text;
            }
            else if (itemCategory == ItemCategory.HeirEquip)
            {
                GradeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Heir);
                GradeLabel.applyGradient = true;
                GradeLabel.gradientTop = Util.HexStringToColor("DEEFFFFF");
                GradeLabel.gradientBottom = Util.HexStringToColor("7DC0FFFF");
            }
            else
            {
                GradeLabel.applyGradient = false;
            }
        }

        ShowNameEffect(false);

        // The level is appended even when the label was emptied, so a D item at level 3 shows just
        // "+3".
        if (level != 0)
        {
            GradeLabel.text += "+" + level;
        }

        HightGradeImage.gameObject.SetActive(isStackItem);

        if (isStackItem == true)
        {
            HightGradeImage.spriteName = UIDefines.SlotHighGradeBGSelect(value);
            // Assumes a UIButton on the same GameObject. Its normal sprite is kept equal to the
            // background so that hover and release restore the right sprite.
            UIButton Button = this.gameObject.GetComponent<UIButton>();
            string slotSpriteName = "slot_equip_01";
            BackGroundImage.spriteName = slotSpriteName;
            Button.normalSprite = slotSpriteName;
            StackItemTitleSprite.spriteName = UIDefines.StackItemTitleBarBGSelect(value);
        }
        else if (itemCategory == ItemCategory.HeirEquip)
        {
            UIButton Button = this.gameObject.GetComponent<UIButton>();
            string slotSpriteName = UIDefines.SlotBGSlotImageSelect(value, itemCategory);
            BackGroundImage.spriteName = slotSpriteName;
            Button.normalSprite = slotSpriteName;
        }
        else
        {
            UIButton Button = this.gameObject.GetComponent<UIButton>();
            string slotSpriteName = UIDefines.SlotBGSlotImageSelect(value, ItemCategory.Equip);
            BackGroundImage.spriteName = slotSpriteName;
            Button.normalSprite = slotSpriteName;
        }
    }

    /// <summary>
    /// Clears both ids, both callbacks, the icon, the grade and count text, and the sockets. It
    /// does not touch m_itemIndex, so the selection callback can still fire.
    /// </summary>
    public void Emptify()
    {
        m_itemID = ItemID.Invalid;
        m_stackTableID = StackItemTableID.Invalid;

        m_clickEvent = null;
        m_stackClickEvent = null;

        m_itemLevelLimitSymbol.gameObject.SetActive(false);

        if (IconImage.assetName != string.Empty)
            IconImage.SetTextureName(string.Empty);

        GradeLabel.text = string.Empty;
        ItemLevelLabel.text = string.Empty;

        SetSocketCount(0);
    }
    #endregion    

    /// <summary>
    /// Shows how the item's TotalValue compares with the item equipped in the same slot. The arrow
    /// stays hidden (alpha 0.01) outside the inventory scene, for non-Equip items, and when the
    /// values are equal.
    /// </summary>
    void CompareToEquipedItem(InventoryItem item, ItemInfo info)
    {
        m_compareEquipItem.alpha = 0.01f;
        m_compareIconParent.alpha = m_compareEquipItem.alpha;

        if (isInventoryScene == false)
            return;

        EquipIndex idx = item.EquipTargetIndex;

        if (!ItemTypeHelper.IsInCategory(info.Category , ItemCategory.Equip))
            return;

        InventoryItem equipedItem = Engine.Instance.InventoryManager.GetEquippedItem(idx);
        string signCompare = string.Empty;
        string calcCompare = string.Empty;

        // With no equipped item, or a higher value, it shows the up arrow and the difference. For
        // example, 120 against 100 shows "20", and 120 with nothing equipped shows "120".
        if ((equipedItem == null) || (item.TotalValue > equipedItem.TotalValue))
        {
            m_compareEquipItem.alpha = 1f;
            m_compareIconParent.alpha = m_compareEquipItem.alpha;

            m_compareEquipItem.spriteName = "slot_icon_up";

            signCompare = "[B5D063]";

            int calcCompareValue = equipedItem == null ? 0 : equipedItem.TotalValue;
            calcCompare = Math.Abs(item.TotalValue - calcCompareValue).ToString();
        }
        else if (item.TotalValue < equipedItem.TotalValue)
        {
            m_compareEquipItem.alpha = 1f;
            m_compareIconParent.alpha = 0.01f;

            m_compareEquipItem.spriteName = "slot_icon_down";

            signCompare = "[FA6868]";
        }

        // When the values are equal, no color tag is added and the item's own total is written
        // while the arrow stays hidden.
        m_compareValue.text = signCompare + (calcCompare != string.Empty ? calcCompare : item.TotalValue.ToString());
    }

    /// <summary>
    /// Always shows the best-item marker. ShowBestItem sets it either way.
    /// </summary>
    public void IsBestItem()
    {
        m_isBestItem.SetActive(true);
    }

    public void ShowBestItem(bool isShow)
    {
        m_isBestItem.SetActive(isShow);
    }

    public void SetNewBadge(bool isShow)
    {
        m_newBadge.SetActive(isShow);
    }

    /// <summary>
    /// Re-reads the lock flag from the stored inventory item, for example after a lock toggle. It
    /// does nothing before the InventoryItem overload has run.
    /// </summary>
    public void UpdateLock()
    {
        if (m_inventoryItem != null)
        {
            m_itemLock.SetActive(m_inventoryItem.ItemLock);
        }
    }

    /// <summary>
    /// Maps raw class ids 0 through 5 to their "only for" strings. Any other id gives an empty
    /// string.
    /// </summary>
    string GetClassLockDesc(ClassID id)
    {
        if (id == new ClassID(0))
            return UIStringDatas.GetStringData(UIStringDatas.StringData.OnlyWarrior);
        else if (id == new ClassID(1))
            return UIStringDatas.GetStringData(UIStringDatas.StringData.OnlyMage);
        else if (id == new ClassID(2))
            return UIStringDatas.GetStringData(UIStringDatas.StringData.OnlySwardMaster);
        else if (id == new ClassID(3))
            return UIStringDatas.GetStringData(UIStringDatas.StringData.OnlyGrowLancer);
        else if (id == new ClassID(4))
            return UIStringDatas.GetStringData(UIStringDatas.StringData.OnlyMajesty);
        else if (id == new ClassID(5))
        {
            return UIStringDatas.GetStringData(UIStringDatas.StringData.OnlyShadowWalker);
        }
        return string.Empty;
    }

    // 아이템 정보 전체에서 잠금 여부에 따른 색 처리

    bool ClassLockChecker(ItemInfo info)
    {
        if (Engine.Instance.Player != null)
        {
            if (info.ClassID.RawValue != Engine.Instance.Player.ClassID)
            {
                if (info.ClassID.RawValue != 10)
                {
                    ClassLockSprite.alpha = 1f;
                    m_compareEquipItem.alpha = 0.005f;
                    m_compareIconParent.alpha = m_compareEquipItem.alpha;
                    ClassLockLabel.text = GetClassLockDesc(info.ClassID);
                    return false;
                }
            }
        }
            
         // Level check against PlayerInfo, which is used without a null check. Requirements of 71
         // and above show the guardian-class text instead of "Lv.N".
         if ( info.RequireLv > Engine.Instance.PlayerInfo.Level.RawValue)
        {
            ClassLockSprite.alpha = 1f;
            m_compareEquipItem.alpha = 0.005f;
            m_compareIconParent.alpha = m_compareEquipItem.alpha;

            if (info.RequireLv >= 71)
            {
                ClassLockLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitLevel) + UIStringDatas.GetStringData(UIStringDatas.StringData.GurdianClass);
            }
            else
            {
                ClassLockLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitLevel) + " Lv." + info.RequireLv;
            }

            return false;
        }
        
        // Both checks passed, so the overlay is hidden. The comparison arrow is left for
        // CompareToEquipedItem to set.
        ClassLockSprite.alpha = 0.005f;

        return true;
    }

    /// <summary>
    /// Shows one tag for the item's equipment slot group. A and B use the small tag, ALL uses the
    /// wide tag, and INVALID hides both. Other enum values leave the small tag as it was.
    /// </summary>
    void SetTag(EquipmentSlotGroup itemSlotType)
    {
        if (m_setTagObject == null || m_setTagAllObject == null) return;

        m_setTagAllObject.SetActive(false);

        switch (itemSlotType)
        {
            case EquipmentSlotGroup.INVALID_EQUIPMENT_SLOT_GROUP:
                m_setTagObject.SetActive(false);
                break;
            case EquipmentSlotGroup.EQUIPMENT_SLOT_A:
                m_setTagObject.SetActive(true);
                m_setTagLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EquipmetSlotA);
                break;
            case EquipmentSlotGroup.EQUIPMENT_SLOT_B:
                m_setTagObject.SetActive(true);
                m_setTagLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EquipmetSlotB);
                break;
            case EquipmentSlotGroup.EQUIPMENT_SLOT_ALL:
                m_setTagObject.SetActive(false);
                m_setTagAllObject.SetActive(true);
                m_setTagAllLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EquipmetSlotALL);
                break;
        }
    }

    /// <summary>
    /// Costume variant: both tags are hidden, then the wide tag shows the "now equipped" text if
    /// the costume is worn.
    /// </summary>
    void SetTagCostume(bool isEquip)
    {
        if (m_setTagObject == null || m_setTagAllObject == null) return;

        m_setTagObject.SetActive(false);
        m_setTagAllObject.SetActive(false);

        if (isEquip == true)
        {
            m_setTagAllObject.SetActive(true);
            m_setTagAllLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NowEquip);
        }
    }


    #region **** For On Click ****
    /// <summary>
    /// Fires every callback that applies, in order: item, stack, then selection index. Which ones
    /// are non-null depends on the last setData overload used.
    /// </summary>
    public virtual void OnClickEvent()
    {
        if (m_clickEvent != null)
        {
            m_clickEvent(m_itemID);
        }

        if (m_stackClickEvent != null)
        {
            m_stackClickEvent(m_stackTableID);
        }

        if (m_itemIndex > -1)
        {
            // m_SeletClickEvent must be assigned whenever a non-negative index has been set.
            m_SeletClickEvent(m_itemIndex);
        }
    }
    #endregion

    #region **** For OnPressing ****
    /// <summary>
    /// Easing curve sampled to space out long-press repeats.
    /// </summary>
    public const UITweener.Method PRESSING_METHOD = UITweener.Method.EaseIn;
    /// <summary>
    /// Upper scale, in seconds, for each repeat interval.
    /// </summary>
    public const float PRESSING_START_INTERVAL_SECONDS = 0.2f;
    /// <summary>
    /// Number of spaced repeats before the coroutine fires every frame.
    /// </summary>
    public const float PRESSING_COUNT_MAX_SPEED = 100;

    protected bool isPressing = false;    
    /// <summary>
    /// Restarts the repeat coroutine by name on both press and release. On release isPressing is
    /// already false, so the new coroutine exits at once.
    /// </summary>
    protected virtual void OnPress(bool isPressed_)
    {
        isPressing = isPressed_;

        if (OnPressRepeatDelegate != null)
        {
            StopCoroutine("PressAndHold");
            StartCoroutine("PressAndHold");
        }
    }

    /// <summary>
    /// Calls the repeat delegate immediately, then waits Sample(EaseIn, i/100) times 0.2 seconds
    /// while i counts down from 100. The ratio goes 1.0, 0.99 and so on down to 0.01. After 100
    /// waits it repeats once per frame until release.
    /// </summary>
    protected IEnumerator PressAndHold()
    {
        float iMax = PRESSING_COUNT_MAX_SPEED;
        int i = (int)iMax;

        while (isPressing)
        {
            OnPressRepeatDelegate(m_selectedStackItem);

            if (i > 0)
            {
                float intervalSecs = Util.Sample(PRESSING_METHOD, i / iMax) * PRESSING_START_INTERVAL_SECONDS;
                i--;
                yield return new WaitForSeconds(intervalSecs);
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Selection callback used by OnClickEvent when m_itemIndex is greater than -1.
    /// </summary>
    public Action<int> m_SeletClickEvent;
    public Action<StackInventoryItem> RemoveMaterialEvent = null;
    public Action<StackItemTableID> AddAllStackItemEvent = null;
    // delegate for pressing.
    public Action<StackInventoryItem> OnPressRepeatDelegate = null;
    #endregion

    /// <summary>
    /// X and HE grades schedule OnDealyEffect after a random whole-second delay and arm the flag.
    /// Other grades leave the effect off.
    /// </summary>
    public void OnImmortalEffect(ItemInfo _info)
    {
        OffDealyEffect();

        if (_info.Grade == GradeType.X || _info.Grade == GradeType.HE)
        {
            Invoke("OnDealyEffect", RandomDealyTime());
            EffectState = true;
        }
        else
        {
            OffDealyEffect();
            EffectState = false;
        }
    }

    /// <summary>
    /// Shows the limit badge and remaining-time text. An expired item greys the icon, a live one
    /// tints it white. Limit IDs of -1 hide the badge.
    /// </summary>
    protected void SetTimeLimit(LimitItemInfo info, int RemainSecond)
    {
        if (info.ID == -1)
        {
            m_TimeLimit.SetActive(false);

            IconImage.GetTexture().color = UnityEngine.Color.white;

            return;
        }

        m_TimeLimit.SetActive(true);

        TimeSpan RemainTime = TimeSpan.Zero;

        String date = string.Empty;

        switch (info.Type)
        {
            // Limit type: the remaining time is the server time plus RemainSecond, minus the game
            // time.
            case ELimitItemType.Limit:
                RemainTime = Util.GetServerTime().AddSeconds(RemainSecond) - Util.GetGameTimeSince();

                if (RemainTime <= TimeSpan.Zero)
                {
                    date = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedMessage);

                    IconImage.GetTexture().color = UnityEngine.Color.grey;
                }
                else
                {
                    IconImage.GetTexture().color = UnityEngine.Color.white;
                    date = Util.GetString(RemainTime, DateTimeFormatType.MonthDayHourMinute);

                    // Months are counted as 30-day blocks. For example, 45.5 days gives month 1
                    // and day 15 with the hours and minutes, 5 days uses the day format, and under
                    // one day only hours and minutes are shown.
                    int month = (int)(RemainTime.TotalDays / 30);
                    int day = (int)(RemainTime.TotalDays % 30);

                    if (month > 0)
                    {
                        date = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedMonDayHouMin, month, day, RemainTime.Hours, RemainTime.Minutes);
                    }
                    else if (day > 0)
                    {
                        date = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedDayHouMin, day, RemainTime.Hours, RemainTime.Minutes);
                    }
                    else
                    {
                        date = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedHouMin, RemainTime.Hours, RemainTime.Minutes);
                    }
                }
                break;
            // Fixed end date: the remaining time runs up to FinishDay, and a live item shows that
            // date's year, month and day.
            case ELimitItemType.LimitDays:
                RemainTime = info.FinishDay - Util.GetGameTimeSince();

                if (RemainTime <= TimeSpan.Zero)
                {
                    date = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedMessage);

                    IconImage.GetTexture().color = UnityEngine.Color.grey;
                }
                else
                {
                    IconImage.GetTexture().color = UnityEngine.Color.white;

                    date = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedDate, info.FinishDay.Year, info.FinishDay.Month, info.FinishDay.Day);
                }
                break;
        }

        // For any other limit type the badge stays visible with an empty label.
        m_LeftLimitTimeLabel.text = date;
    }

    /// <summary>
    /// Fill for mail rewards. Currencies show a fixed icon, name and "xN" count at grade D.
    /// Packages use value as the package id, take the grade from the package table, and show "x 1"
    /// when the package has a reward grade.
    /// </summary>
    public void setData(MailType type, int value)
    {
        OffDealyEffect();

        m_itemLock.SetActive(false);
        m_itemLevelLimitSymbol.gameObject.SetActive(false);
        m_compareEquipItem.alpha = 0.005f;
        m_compareIconParent.alpha = m_compareEquipItem.alpha;

        SetSocketCount(0);

        ShowNameEffect(false);

        ItemLevelLabel.color = Color.white;

        m_itemLevelLimitLabel.gameObject.SetActive(false);

        ItemLevelLabel.gameObject.SetActive(true);

        string itemCount = string.Empty;
        guardianIconImage.transform.gameObject.SetActive(true);
        // Stays D for currencies. For the two package types it is replaced by the package's grade,
        // and it drives the high-grade and title-bar sprites at the end.
        GradeType gradeType = GradeType.D;
        switch (type)
        {
            case MailType.Gold:
                guardianIconImage.SetTextureName("shop_gold_1");
                NameLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIStringDatas.GetStringData(UIStringDatas.StringData.Gold);
                ItemLevelLabel.text = "x" + value;
                GradeLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIDefines.SystemGradeToDisplayGrade(GradeType.D);
                break;
            case MailType.Gem:
                guardianIconImage.SetTextureName("shop_gem_1");
                NameLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIStringDatas.GetStringData(UIStringDatas.StringData.Gem);
                ItemLevelLabel.text = "x" + value;
                GradeLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIDefines.SystemGradeToDisplayGrade(GradeType.D);
                break;
            case MailType.HonorPoint:
                guardianIconImage.SetTextureName("HonorIcon");
                NameLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIStringDatas.GetStringData(UIStringDatas.StringData.HonorPoint);
                ItemLevelLabel.text = "x" + value;
                GradeLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIDefines.SystemGradeToDisplayGrade(GradeType.D);
                break;
            case MailType.PVE_TICKET:
                guardianIconImage.SetTextureName("shop_storyticket_30");
                NameLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIStringDatas.GetStringData(UIStringDatas.StringData.Ticket);
                ItemLevelLabel.text = "x" + value;

                GradeLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIDefines.SystemGradeToDisplayGrade(GradeType.D);
                break;
            case MailType.Exp:
                guardianIconImage.SetTextureName("XpIcon");
                NameLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIStringDatas.GetStringData(UIStringDatas.StringData.Exp);
                ItemLevelLabel.text = "x" + value;
                GradeLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIDefines.SystemGradeToDisplayGrade(GradeType.D);
                break;
            case MailType.RoyalRankExp:
                guardianIconImage.SetTextureName("AchievementIcon");
                NameLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIStringDatas.GetStringData(UIStringDatas.StringData.RoyalRank);
                ItemLevelLabel.text = "x" + value;
                GradeLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIDefines.SystemGradeToDisplayGrade(GradeType.D);
                break;
            case MailType.SkillPoint:
                guardianIconImage.SetTextureName("SkillPointIcon");
                NameLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianValueGetSkill);
                ItemLevelLabel.text = "x" + value;
                GradeLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D) + UIDefines.SystemGradeToDisplayGrade(GradeType.D);
                break;
            case MailType.ItemPackage:
                // Looks up the package's display data by id. It is read several times in this
                // branch.
                NameLabel.text = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).Name;
                itemCount = "x " + UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).RewardCount.ToString();
                ItemLevelLabel.text = itemCount;
                GradeLabel.text = UIDefines.ItemGradeToColorCode(PackageItemTable.Get(value).GradeType) + UIDefines.SystemGradeToDisplayGrade(PackageItemTable.Get(value).GradeType);
                guardianIconImage.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.PackageItem, value));
                gradeType = PackageItemTable.Get(value).GradeType;

                if (UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).RewardGrade != string.Empty)
                {
                    ItemLevelLabel.text = "x 1";
                }
                break;
            case MailType.Level_ItemPackage:
                NameLabel.text = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).Name;
                itemCount = "x " + UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).RewardCount.ToString();
                ItemLevelLabel.text = itemCount;
                GradeLabel.text = UIDefines.ItemGradeToColorCode(PackageItemTable.Get(value).GradeType) + UIDefines.SystemGradeToDisplayGrade(PackageItemTable.Get(value).GradeType);
                guardianIconImage.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.PackageItem, value));
                gradeType = PackageItemTable.Get(value).GradeType;

                if (UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).RewardGrade != string.Empty)
                {
                    ItemLevelLabel.text = "x 1";
                }
                break;

        }
        // Mail slots always use the stack-style fixed background and button sprite, with
        // grade-based accent sprites.
        HightGradeImage.spriteName = UIDefines.SlotHighGradeBGSelect(gradeType);
        this.gameObject.GetComponent<UIButton>().normalSprite = BackGroundImage.spriteName = "slot_equip_01";
        StackItemTitleSprite.spriteName = UIDefines.StackItemTitleBarBGSelect(gradeType);
    }

    /// <summary>
    /// Destroys the slot's GameObject, and with it this component.
    /// </summary>
    public void Dispose()
    {
        Destroy(this.gameObject);
    }
}
