/*
 * Drives one inventory or reward slot built from NGUI widgets. Every setter (the SetData
 * overloads, SetGuildBattleData and SetExplorationPointData) first wipes the slot with EmptyData.
 * It then fills the icon, grade and count labels, grade background, socket markers and expiry tint
 * from one kind of source: an owned item, a stack item, a gacha result, a currency amount or a
 * reward. Grade colouring and backgrounds go through DataRefresh, socket visibility through
 * SetSocket then SetSocketCheck, and the expiry clock through SetTimeLimit. Setters store at most
 * one click callback, and OnClickEvent hands the stored data back through it; items of grade X or
 * HE turn on an effect object after a random delay.
 */
using System;
using System.Linq;
using ServerLibrary.Packets;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary;

public class InventoryEquipSlot : UnityEngine.MonoBehaviour
{
    public UISprite m_backGround;
    public UITextureLoaderFromAssetBundle m_iconTexture;
    public UISprite m_overSprite;
    public UILabel m_gradeLabel;
    public UILabel m_levelLabel;
    public UILabel m_itemlevelLabel;
    public UISprite m_itemlevelArrowSprite;
    public UISprite m_setDisplayIcon;
    public UISprite m_eliteSetDisplayIcon;
    public UILabel m_eliteSetDisplayLabel;
    /// <summary>
    /// m_sockets and m_socketChecks are indexed in parallel: SetSocket loops over
    /// m_socketChecks.Length and uses the same index into m_sockets, so m_sockets needs at least as
    /// many entries. m_socketChecks entries may be null and are checked before use.
    /// </summary>
    public UISprite[] m_sockets;
    public UITextureLoaderFromAssetBundle[] m_socketChecks;
    public UISprite m_emptyEquipedShowSprite;

    public UIButtonIdentifier m_identifier;
    public UISprite m_HighGradeBGSprite;
    public UIGrid m_uiGrid;
    public UnityEngine.GameObject m_TimeIcon;

    /// <summary>
    /// Only the InventoryItem overload sets m_item. SetSocket needs it together with m_itemInfo to
    /// show sockets at full alpha, and SetSocketCheck and SetTimeLimit read it.
    /// </summary>
    private ServerLibrary.Packets.InventoryItem m_item;
    private ItemInfo m_itemInfo;
    /// <summary>
    /// A fresh copy built by the two stack-item overloads; OnClickEvent passes it to
    /// m_onStackReceive and SetTimeLimit checks it for expiry.
    /// </summary>
    private ServerLibrary.Packets.StackInventoryItem m_stackItem;
    private GachaData m_gachaData;
    /// <summary>
    /// Click callbacks: EmptyData nulls all of them, each setter stores at most one, and
    /// OnClickEvent invokes whichever are non-null.
    /// </summary>
    private System.Action<ServerLibrary.Packets.InventoryItem> m_onReceive;
    private System.Action<ServerLibrary.Packets.StackInventoryItem> m_onStackReceive;
    private System.Action<GachaData, UnityEngine.Transform> m_onGachaReceive;
    private UIButton m_thisButton;
    private System.Action<int> m_onClickRecieve;
    private System.Action m_onReceiveFunc;

    // 인벤토리에 들어 있는 걸로 간주.
    private int isInventoryEquipedIndex = -1;

    /// <summary>
    /// min and max bound, in whole seconds, the random delay before OnDealyEffect shows
    /// UndyingEffect.
    /// </summary>
    public UnityEngine.GameObject UndyingEffect;
    public int min;
    public int max;
    /// <summary>
    /// Set true when OnImmortalEffect schedules the delayed show. OnDealyEffect reads it when the
    /// timer fires, so an OffDealyEffect call in between keeps the effect hidden.
    /// </summary>
    private bool EffectState = false;

    /// <summary>
    /// A value above -1 makes an emptied slot show the empty-slot sprite for that equip position;
    /// it is also the argument passed to m_onClickRecieve.
    /// </summary>
    public int InventoryEquipedIndex
    {
        get { return isInventoryEquipedIndex; }
        set { isInventoryEquipedIndex = value; }
    }

    /// <summary>
    /// Consulted by SetEmptyIconShow only when InventoryEquipedIndex is -1.
    /// </summary>
    private int stackItemEquipedIndex = -1;

    public int StackItemEquipedIndex
    {
        get { return stackItemEquipedIndex; }
        set { stackItemEquipedIndex = value; }
    }

    public UISprite m_tagSprite;
    public UILabel m_tagLabel;

    /// <summary>
    /// m_overSprite is optional and null-checked; the other widgets here are used directly. A
    /// UIButton must sit on the same GameObject; it starts disabled until a setter enables it.
    /// SetSocket(0) runs while m_item is still null, so every socket starts nearly transparent.
    /// </summary>
    void Awake()
    {
        if (m_overSprite != null)
        {
            m_overSprite.gameObject.SetActive(false);
        }

        SetSocket(0);

        m_thisButton = this.gameObject.GetComponent<UIButton>();
        m_thisButton.isEnabled = false;

        m_setDisplayIcon.gameObject.SetActive(false);
        m_eliteSetDisplayIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by name through MonoBehaviour.Invoke from OnImmortalEffect; it shows the effect only
    /// if EffectState is still true when the timer fires.
    /// </summary>
    public void OnDealyEffect()
    {
        if (EffectState == true)
        {
            UndyingEffect.gameObject.SetActive(true);
        }
    }

    public void OffDealyEffect()
    {
        UndyingEffect.gameObject.SetActive(false);
        this.EffectState = false;
    }

    /// <summary>
    /// The int overload of Random.Range excludes max: min 2 and max 5 give 2, 3 or 4; equal bounds
    /// return min.
    /// </summary>
    int RandomDealyTime()
    {
        return UnityEngine.Random.Range(this.min, this.max);
    }

    /// <summary>
    /// EmptyData hides this icon, so call it after the SetData that fills the slot. colorType 3
    /// gives "set_03", while 0 or any negative value gives "set_00"; 12 gives "set_012". The grid
    /// is repositioned so the newly active icon is laid out.
    /// </summary>
    public void ItsSetParts(int colorType)
    {
        m_setDisplayIcon.gameObject.SetActive(true);
        m_setDisplayIcon.spriteName = "set_0" + (colorType >= 1 ? colorType.ToString() : "0");
        m_uiGrid.Reposition();
    }

    /// <summary>
    /// Like ItsSetParts, this must follow SetData, because EmptyData hides the elite icon; the
    /// label gets the passed gradient colours.
    /// </summary>
    public void ItsEliteSetParts(UnityEngine.Color topColor, UnityEngine.Color bottomColor)
    {
        m_eliteSetDisplayIcon.gameObject.SetActive(true);
        m_eliteSetDisplayLabel.gradientTop = topColor;
        m_eliteSetDisplayLabel.gradientBottom = bottomColor;
        m_eliteSetDisplayLabel.applyGradient = true;
        m_uiGrid.Reposition();
    }

    public void SetData(ServerLibrary.Packets.InventoryItem data, System.Action<ServerLibrary.Packets.InventoryItem> receiveFunc)
    {
        // Clears the previous content, callbacks and delayed effect before anything is filled.
        this.EmptyData();

        m_item = data;
        m_itemInfo = data.Info;
        // The icon and grade come from data.Info, while the requirement level and native category
        // come from the table entry looked up by ItemTableID.
        m_iconTexture.SetTextureName(data.Info.IconID);

        ItemInfo itemInfo = ItemTable.GetItemInfo(data.ItemTableID);
        // Level 0 gives an empty suffix and 7 gives "+7"; DataRefresh appends it to the grade
        // text.
        string level = data.Level == 0 ? string.Empty : "+" + data.Level;

        // Grades X and HE schedule the delayed effect; any other grade switches it off.
        OnImmortalEffect(itemInfo);

        // 요구레벨 표시
        if (itemInfo.RequireLv >= 0 && ItemTypeHelper.IsInCategory(itemInfo.Category, ItemCategory.Gear))
        {
            // Shown only for gear whose RequireLv is at least 0. RequireLv 0 is displayed as
            // "Lv.1" and 40 as "Lv.40".
            m_itemlevelLabel.gameObject.SetActive(true);
            m_itemlevelLabel.text = "Lv." + (itemInfo.RequireLv == 0 ? 1 : itemInfo.RequireLv);

            // Grade X or the GuardianEquip category replaces the Lv text with a string-table entry
            // and its own gradient. The HE/HeavenEquip branch below uses the same entry with a
            // different gradient, and all other gear keep the Lv text with the default gradient.
            if (data.Info.Grade == GradeType.X || data.Info.NativeCategory == ItemCategory.GuardianEquip)
            {
                m_itemlevelLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GurdianClass);
                m_itemlevelLabel.gradientTop = Util.HexStringToColor("FFF0C9FF");
                m_itemlevelLabel.gradientBottom = Util.HexStringToColor("E48A1EFF");
                m_itemlevelArrowSprite.color = Util.HexStringToColor("FFD988FF");
            }

            else if (data.Info.Grade == GradeType.HE || data.Info.NativeCategory == ItemCategory.HeavenEquip)
            {
                m_itemlevelLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GurdianClass);
                m_itemlevelLabel.gradientTop = Util.HexStringToColor("FFFFFFFF");
                m_itemlevelLabel.gradientBottom = Util.HexStringToColor("92E4FFFF");
                m_itemlevelArrowSprite.color = Util.HexStringToColor("92E4FFFF");
            }

            else
            {
                m_itemlevelLabel.gradientTop = Util.HexStringToColor("FFFFFFFF");
                m_itemlevelLabel.gradientBottom = Util.HexStringToColor("B2B2B2FF");
                m_itemlevelArrowSprite.color = Util.HexStringToColor("FFFFFFFF");
            }
        }

        // Without a callback the button stays disabled from EmptyData, so clicks do nothing.
        if (receiveFunc != null)
        {
            m_onReceive = receiveFunc;
            m_thisButton.isEnabled = true;
        }

        // Passes the table's native category, so HeavenEquip and HeirEquip get their special grade
        // label styling in DataRefresh.
        DataRefresh(data.Info.Grade, false, level, itemInfo.NativeCategory);

        // 등급별 최대 소켓 개수만큼 소켓 표시를 켠걸로 수정
        int maxSocketCount = data.Info.Type == ItemType.Pet ? ItemMaxSocketHelper.GetMaxPetSocketCount(m_item.Info.Grade) : ItemMaxSocketHelper.GetMaxSocketCount(m_item.Info.Grade);
        // m_item is already set, so SetSocket can show sockets at full alpha for non-cloak gear
        // and pets. SetSocketCheck must come after SetSocket, because SetSocket clears the check
        // textures past the count.
        SetSocket(maxSocketCount);
        SetSocketCheck();

        // Picks the fourth socket's sprite by weapon type, so m_sockets must hold at least four
        // entries.
        if (m_item.Info.Type == ItemType.Weapon)
        {
            m_sockets[3].spriteName = "slot_slot02";
        }
        else
        {
            m_sockets[3].spriteName = "slot_slot01";
        }

        SetEmptyIconShow(false);
        // Runs last so that an expired item's gray tint is not overwritten by the white reset in
        // EmptyData.
        SetTimeLimit();
    }

    /// <summary>
    /// Reads the owned stack from InventoryManager; if none is owned, the slot stays as EmptyData
    /// left it.
    /// </summary>
    public void SetData(StackItemTableID data, System.Action<ServerLibrary.Packets.StackInventoryItem> receiveFunc)
    {
        OffDealyEffect();

        EmptyData();
        ServerLibrary.Packets.StackInventoryItem item = Engine.Instance.InventoryManager.GetStackInventoryItem(data);

        if (item == null)
        {
            return;
        }

        m_iconTexture.SetTextureName(item.Info.IconID);
        // DataRefresh below rewrites the grade text from the grade, so this assignment does not
        // survive.
        m_gradeLabel.text = item.Info.Grade.ToString();
        // DataRefresh prefixes the grade colour code to this count text.
        m_levelLabel.text = "x" + item.Count;

        // Stores a new instance holding the table id, count and remaining seconds; this copy is
        // what the click callback receives.
        m_stackItem = new ServerLibrary.Packets.StackInventoryItem(data, item.Count, item.RemainSec);
        DataRefresh(item.Info.Grade, false, string.Empty, ItemCategory.Equip);


        if (receiveFunc != null)
        {
            m_onStackReceive = receiveFunc;
            m_thisButton.isEnabled = true;
        }

        SetEmptyIconShow(false);
        SetSocket(0);
        SetTimeLimit();
    }

    // 조각 셋팅
    public void SetData(ServerLibrary.Packets.StackInventoryItem data, System.Action<ServerLibrary.Packets.StackInventoryItem> receiveFunc, bool showGradeFrame = false)
    {
        // Fills from a stack item passed in by the caller rather than from the inventory,
        // resolving its table info by id; an unknown id leaves the slot empty. showGradeFrame is
        // forwarded to DataRefresh.
        EmptyData();
        StackItemInfo item = StackItemTable.GetInfo(data.StackItemTableID);

        if (item == null)
        {
            return;
        }

        m_iconTexture.SetTextureName(item.IconID);
        m_gradeLabel.text = item.Grade.ToString();
        m_levelLabel.text = "x" + data.Count;

        // Copies id, count and remaining seconds, so the click callback receives this copy rather
        // than the caller's object.
        m_stackItem = new ServerLibrary.Packets.StackInventoryItem(data.StackItemTableID, data.Count, data.RemainSec);

        if (receiveFunc != null)
        {
            m_onStackReceive = receiveFunc;
            m_thisButton.isEnabled = true;
        }

        DataRefresh(item.Grade, showGradeFrame, string.Empty, ItemCategory.Equip);
        SetSocket(0);
        SetEmptyIconShow(false);
        SetTimeLimit();
    }

    public void SetData(GachaData data, UIStringDatas.StringData stringtype = UIStringDatas.StringData.EOF, System.Action<GachaData, UnityEngine.Transform> returnAction = null)
    {
        EmptyData();
        // SetSocket(0) runs before m_itemInfo is assigned; m_item stays null here, so any later
        // socket call leaves sockets faint.
        SetSocket(0);
        m_gachaData = data;

        m_iconTexture.SetTextureName(data.iconURL);
        // When the grade is not None, DataRefresh below rewrites this text.
        m_gradeLabel.text = UIDefines.SystemGradeToDisplayGrade(data.itemGrade);

        if (returnAction != null)
        {
            m_onGachaReceive = returnAction;
            m_thisButton.isEnabled = true;
        }

        // Only the Item type keeps the ItemInfo; other gacha types leave m_itemInfo null.
        switch (data.gachaType)
        {
            // 장비셀
            case GachaType.Item:
                m_itemInfo = data.itemInfo;

                break;
        }

        // 스택형 아이템일 경우
        if (data.stackItemInfo != null)
        {
            // The stack count is written without the "x" prefix; the Stack_Item branch below
            // rewrites it with the prefix.
            m_levelLabel.text = data.number.ToString();
        }

        // 등급 표시가 필요할 경우
        if (data.itemGrade != GradeType.None)
        {
            // The background is reset first, then DataRefresh replaces it with the grade-specific
            // one and adds the colour code.
            m_backGround.spriteName = UIDefines.EquipSlotBGGradeSelect(GradeType.None, ItemCategory.Equip);
            DataRefresh(data.itemGrade, false, string.Empty, ItemCategory.Equip);

            int maxSocketCount = ItemMaxSocketHelper.GetMaxSocketCount(data.itemGrade);
            SetSocket(maxSocketCount);
        }

        // The currency types override the icon with a fixed texture and show the amount as "x"
        // plus the number.
        if (data.gachaType == GachaType.Gold)
        {
            m_iconTexture.SetTextureName("GoldIcon");
            m_levelLabel.text = "x" + data.number;
        }
        else if (data.gachaType == GachaType.Gem)
        {
            m_iconTexture.SetTextureName("shop_gem_1");
            m_levelLabel.text = "x" + data.number;
        }
        else if (data.gachaType == GachaType.HonorPoint)
        {
            m_iconTexture.SetTextureName("HonorIcon");
            m_levelLabel.text = "x" + data.number;
        }
        else if (data.gachaType == GachaType.Item || data.gachaType == GachaType.Stack_Item)
        {
            m_iconTexture.SetTextureName(data.iconURL);

            if (data.gachaType == GachaType.Stack_Item)
            {
                m_levelLabel.text = "x" + data.number;
            }
        }

        SetEmptyIconShow(false);

        // StringData.EOF is the default and means no tag.
        if (stringtype != UIStringDatas.StringData.EOF)
        {
            SetTag(stringtype);
        }
    }

    /// <summary>
    /// The "##,##0" format groups thousands: 1234567 shows as "1,234,567" and 0 as "0", with the
    /// separator taken from the current culture. DataRefresh is not called, so the count has no
    /// grade colour code.
    /// </summary>
    public void SetData(int value, string goldName, UIStringDatas.StringData stringType = UIStringDatas.StringData.EOF)
    {
        EmptyData();
        m_iconTexture.SetTextureName(goldName);
        m_levelLabel.text = "x" + value.ToString("##,##0");
        SetSocket(0);
        SetEmptyIconShow(false);

        if (stringType != UIStringDatas.StringData.EOF)
        {
            SetTag(stringType);
        }
    }

    /// <summary>
    /// Shows a guild gold or guild point amount, formatted like SetData(int, string, ...), with no
    /// tag and no grade styling.
    /// </summary>
    public void SetGuildBattleData(int value, bool isGold = true)
    {
        EmptyData();

        if (isGold)
            m_iconTexture.SetTextureName("Guild_Gold");
        else
            m_iconTexture.SetTextureName("Guild_Point");

        m_levelLabel.text = "x" + value.ToString("##,##0");
        SetSocket(0);
        SetEmptyIconShow(false);
    }


    /// <summary>
    /// Always tags the slot with ItemSlotTagMVP.
    /// </summary>
    public void SetExplorationPointData(int value)
    {
        EmptyData();
        m_iconTexture.SetTextureName("Akkad");
        m_levelLabel.text = "x" + value.ToString("##,##0");
        SetSocket(0);
        SetEmptyIconShow(false);
        SetTag(UIStringDatas.StringData.ItemSlotTagMVP);
    }

    /// <summary>
    /// 획득 은/는 조각류 필요 갯수, 정보로 사용한다. 숫자 뒤에 '개'
    /// </summary>
    public void SetData(StackItemInfo data, int count)
    {
        // A null info leaves the slot empty. The count is followed by the string-table suffix, and
        // DataRefresh then prefixes the grade colour code.
        EmptyData();

        if (data == null)
        {
            return;
        }

        m_iconTexture.SetTextureName(data.IconID);
        m_gradeLabel.text = data.Grade.ToString();

        m_levelLabel.text = count + UIStringDatas.GetStringData(UIStringDatas.StringData.Count);

        DataRefresh(data.Grade, false, string.Empty, ItemCategory.Equip);

        SetSocket(0);
        SetEmptyIconShow(false);
    }

    /// <summary>
    /// 획득 퀘스트 아이템 정보로 사용한다.
    /// </summary>
    public void SetData(StackItemTableID stackId, System.Action receiveFunc = null, bool isCheckOwned = false,  int needCount = -1)
    {
        // An unknown id leaves the slot empty. The grade frame is shown, and the button is enabled
        // only when a callback is given; m_onReceiveFunc takes no arguments.
        EmptyData();
        StackItemInfo data = StackItemTable.GetInfo(stackId);

        if (data == null)
        {
            return;
        }

        m_iconTexture.SetTextureName(data.IconID);
        m_gradeLabel.text = data.Grade.ToString();
        m_levelLabel.text = string.Empty;

        DataRefresh(data.Grade, true, string.Empty, ItemCategory.Equip);
        SetSocket(0);
        SetEmptyIconShow(false);

        if (receiveFunc != null)
        {
            m_onReceiveFunc = receiveFunc;
        }

        m_thisButton.isEnabled = (receiveFunc == null ? false : true);

        // The ownership check is opt-in; without it the icon stays at the white colour from
        // EmptyData.
        if (isCheckOwned == false)
            return;

        bool isEnableState = false;
        
        ServerLibrary.Packets.StackInventoryItem item = Engine.Instance.InventoryManager.GetStackInventoryItem(stackId);

        if( item != null)
        {
            // A slot counts as satisfied when the owned count reaches needCount. With the default
            // -1, any owned stack passes; needing 3 with 2 owned, or owning none, fails.
            isEnableState = item.Count >= needCount;
        }

        // A satisfied slot keeps a white icon; otherwise the icon takes the fixed tint from
        // NGUIMath.HexToColor.
        m_iconTexture.GetTexture().color = ( isEnableState == true ) ? new UnityEngine.Color(1.0f, 1.0f, 1.0f) : NGUIMath.HexToColor(0x009CBEFF);
    }

    // 일일귀속 스택을 가지고있지않은 조각 셋팅.
    public void SetData(ItemTableID itemTableId, System.Action receiveFunc = null)
    {
        // An unknown item id leaves the slot empty. Otherwise it shows the item's icon and grade
        // with the grade frame, and the button is enabled only with a callback.
        EmptyData();
        ItemInfo item = ItemTable.GetItemInfo(itemTableId);

        if (item == null)
        {
            return;
        }

        m_iconTexture.SetTextureName(item.IconID);
        m_gradeLabel.text = item.Grade.ToString();
        m_levelLabel.text = string.Empty;
        DataRefresh(item.Grade, true, string.Empty, ItemCategory.Equip);
        SetSocket(0);
        SetEmptyIconShow(false);

        if (receiveFunc != null)
        {
            m_onReceiveFunc = receiveFunc;
        }

        m_thisButton.isEnabled = (receiveFunc == null ? false : true);
    }

    /// <summary>
    /// Icon only. DataRefresh with GradeType.None clears the grade text and applies the None
    /// background.
    /// </summary>
    public void SetData(string iconStr)
    {
        EmptyData();
        m_iconTexture.SetTextureName(iconStr);
        m_gradeLabel.text = string.Empty;
        m_levelLabel.text = string.Empty;
        DataRefresh(GradeType.None, false, string.Empty, ItemCategory.Equip);
        SetSocket(0);
        SetEmptyIconShow(false);
    }

    public void SetData(StackItemTableID stackId, bool isCheckOwned, int needCount = -1)
    {
        // Same ownership tint rule as the quest overload above, but with no grade text, frame or
        // callback.
        EmptyData();
        StackItemInfo data = StackItemTable.GetInfo(stackId);

        m_iconTexture.SetTextureName(data.IconID);
        m_gradeLabel.text = string.Empty;
        m_levelLabel.text = string.Empty;
        DataRefresh(GradeType.None, false, string.Empty, ItemCategory.Equip);
        SetSocket(0);
        SetEmptyIconShow(false);

        if (isCheckOwned == false)
            return;

        bool isEnableState = false;

        ServerLibrary.Packets.StackInventoryItem item = Engine.Instance.InventoryManager.GetStackInventoryItem(stackId);

        if (item != null)
        {
            isEnableState = item.Count >= needCount;
        }

        m_iconTexture.GetTexture().color = (isEnableState == true) ? new UnityEngine.Color(1.0f, 1.0f, 1.0f) : NGUIMath.HexToColor(0x009CBEFF);
    }

    public void SetData(ItemInfo data, int level = 0)
    {
        // m_item stays null, so SetSocket leaves every socket faint and SetSocketCheck returns at
        // once. The level text is set after DataRefresh and so carries no grade colour code.
        EmptyData();

        m_itemInfo = data;
        m_iconTexture.SetTextureName(data.IconID);
        m_gradeLabel.text = data.Grade.ToString();

        DataRefresh(data.Grade);

        m_levelLabel.text = level == 0 ? string.Empty : "+" + level;

        SetSocket(ItemMaxSocketHelper.GetMaxSocketCount(data.Grade));
        SetSocketCheck();
        SetEmptyIconShow(false);
    }

    public void SetData(ItemInfo data, int level, System.Action<int> receiveFunc)
    {
        // Same display as the overload above. On click, the callback receives
        // InventoryEquipedIndex.
        EmptyData();

        m_itemInfo = data;
        m_iconTexture.SetTextureName(data.IconID);
        m_gradeLabel.text = data.Grade.ToString();

        DataRefresh(data.Grade);

        m_levelLabel.text = level == 0 ? string.Empty : "+" + level;

        SetSocket(ItemMaxSocketHelper.GetMaxSocketCount(data.Grade));
        SetSocketCheck();
        SetEmptyIconShow(false);

        if (receiveFunc != null)
        {
            m_onClickRecieve = receiveFunc;
            m_thisButton.isEnabled = true;
        }
    }

    public void SetData(RewardInfo info)
    {
        // The button is enabled and the high-grade background is shown for every reward type.
        // RewardValue is cast to int and used both as the package table key and as the converter
        // argument.
        EmptyData();

        m_thisButton.isEnabled = true;


        // The package row is looked up whatever the reward type, but it is read only in the
        // PackageItem and LevelPackageItem branches.
        PackageItemInfo packageData = PackageItemTable.Get((int)info.RewardValue);

        m_HighGradeBGSprite.gameObject.SetActive(true);

        m_gradeLabel.text = UIUnitConverter.GetPackageItemGradeName(info.RewardType, (int)info.RewardValue);


        string RewardString = string.Empty;

        switch (info.RewardType)
        {
            case RewardType.Gold:
                // Non-package rewards show the converter's count and icon over the grade D
                // high-grade background.
                m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Gold, (int)info.RewardValue).RewardCount.ToString();
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Gold, (int)info.RewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
                break;

            case RewardType.Gem:
                m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Gem, (int)info.RewardValue).RewardCount.ToString();
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Gem, (int)info.RewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
                break;

            case RewardType.Ticket:
                m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Ticket, (int)info.RewardValue).RewardCount.ToString();
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Ticket, (int)info.RewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
                break;

            case RewardType.PackageItem:

                RewardString = "x " + UIUnitConverter.ProductTypeToString(ProductType.PackageItem, (int)info.RewardValue).RewardCount.ToString();
                m_levelLabel.text = RewardString;
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.PackageItem, (int)info.RewardValue));
                // The package's own grade picks the high-grade background.
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(packageData.GradeType);

                // When the converter reports a non-empty RewardGrade for the package, the count
                // shown becomes "x 1" in place of the reward count.
                if (UIUnitConverter.ProductTypeToString(ProductType.PackageItem, (int)info.RewardValue).RewardGrade != string.Empty)
                {
                    m_levelLabel.text = "x 1";
                }

                break;
            case RewardType.LevelPackageItem:

                RewardString = "x " + UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, (int)info.RewardValue).RewardCount.ToString();
                m_levelLabel.text = RewardString;
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.LevelPackageItem, (int)info.RewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(packageData.GradeType);

                if (UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, (int)info.RewardValue).RewardGrade != string.Empty)
                {


                    m_levelLabel.text = "x 1";
                }

                break;
            case RewardType.HonorPoint:
                m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.HonorPoint, (int)info.RewardValue).RewardCount.ToString();
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.HonorPoint, (int)info.RewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
                break;
            case RewardType.Akkad:
                m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Akkad, (int)info.RewardValue).RewardCount.ToString();
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Akkad, (int)info.RewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
                break;


        }
    }

    public void SetData(ProductType rewardType, int rewardValue)
    {
        // Mirrors SetData(RewardInfo) case for case, keyed by ProductType with rewardValue used
        // directly. A type with no case shows only the grade label over the high-grade background.
        EmptyData();

        m_thisButton.isEnabled = true;


        PackageItemInfo packageData = PackageItemTable.Get(rewardValue);

        m_HighGradeBGSprite.gameObject.SetActive(true);

        m_gradeLabel.text = UIUnitConverter.GetPackageItemGradeName(rewardType, rewardValue);


        string RewardString = string.Empty;

        switch (rewardType)
        {
            case ProductType.Gold:
                m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Gold, rewardValue).RewardCount.ToString();
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Gold, rewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
                break;

            case ProductType.Gem:
                m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Gem, rewardValue).RewardCount.ToString();
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Gem, rewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
                break;

            case ProductType.Ticket:
                m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Ticket, rewardValue).RewardCount.ToString();
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Ticket, rewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
                break;

            case ProductType.PackageItem:

                RewardString = "x " + UIUnitConverter.ProductTypeToString(ProductType.PackageItem, rewardValue).RewardCount.ToString();
                m_levelLabel.text = RewardString;
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.PackageItem, rewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(packageData.GradeType);

                if (UIUnitConverter.ProductTypeToString(ProductType.PackageItem, rewardValue).RewardGrade != string.Empty)
                {
                    m_levelLabel.text = "x 1";
                }

                break;
            case ProductType.LevelPackageItem:

                RewardString = "x " + UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, rewardValue).RewardCount.ToString();
                m_levelLabel.text = RewardString;
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.LevelPackageItem, rewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(packageData.GradeType);

                if (UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, rewardValue).RewardGrade != string.Empty)
                {


                    m_levelLabel.text = "x 1";
                }

                break;
            case ProductType.HonorPoint:
                m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.HonorPoint, rewardValue).RewardCount.ToString();
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.HonorPoint, rewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
                break;
            case ProductType.Akkad:
                m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Akkad, rewardValue).RewardCount.ToString();
                m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Akkad, rewardValue));
                m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
                break;
        }
    }

    public void EmptyData()
    {
        // The tint goes back to white first, which undoes the gray expiry tint or the ownership
        // tint left by an earlier setter.
        UITexture texture = m_iconTexture.GetTexture();

        if (texture != null)
        {
            texture.color = UnityEngine.Color.white;
        }

        m_itemlevelLabel.gameObject.SetActive(false);
        m_setDisplayIcon.gameObject.SetActive(false);
        m_eliteSetDisplayIcon.gameObject.SetActive(false);

        m_iconTexture.SetTextureName(string.Empty);
        m_gradeLabel.text = string.Empty;
        m_levelLabel.text = string.Empty;
        m_itemlevelLabel.text = string.Empty;
        // Data and callbacks are nulled before SetSocket, so every socket goes faint and
        // SetSocketCheck exits early.
        m_item = null;
        m_itemInfo = null;
        m_onReceive = null;
        m_onClickRecieve = null;
        m_onStackReceive = null;
        m_stackItem = null;
        m_onGachaReceive = null;
        m_gachaData = null;
        m_onReceiveFunc = null;

        SetSocket(0);
        SetSocketCheck();

        m_backGround.spriteName = UIDefines.EquipSlotBGGradeSelect(GradeType.None, ItemCategory.Equip);

        // The button stays disabled until a setter stores a callback; the tag sprite is not
        // touched here, so an earlier SetTag stays visible.
        m_thisButton.isEnabled = false;

        // This may replace the None background set above with the empty-slot background when an
        // equip index is set.
        SetEmptyIconShow(true);
        OffDealyEffect();

        m_TimeIcon.SetActive(false);
    }

    /// <summary>
    /// When showing, InventoryEquipedIndex wins over StackItemEquipedIndex: the sprite comes from
    /// that index and the background switches. With neither index set, or when show is false, the
    /// sprite is hidden.
    /// </summary>
    private void SetEmptyIconShow(bool show)
    {
        if (show)
        {
            if (isInventoryEquipedIndex > -1)
            {
                m_emptyEquipedShowSprite.gameObject.SetActive(true);
                m_emptyEquipedShowSprite.spriteName = UIUnitConverter.GetEmptyIconStringByEquipIndex(isInventoryEquipedIndex);

                m_backGround.spriteName = "QuestRendererRewardBG";
            }
            else if (stackItemEquipedIndex > -1)
            {
                m_emptyEquipedShowSprite.gameObject.SetActive(true);
                m_emptyEquipedShowSprite.spriteName = UIUnitConverter.GetEmptyIconStringForStackItem(stackItemEquipedIndex);

                m_backGround.spriteName = "QuestRendererRewardBG";
            }
            else
            {
                m_emptyEquipedShowSprite.gameObject.SetActive(false);
            }
        }
        else
        {
            m_emptyEquipedShowSprite.gameObject.SetActive(false);
        }
    }

    void DataRefresh(GradeType value, bool showGradeFrame = false, string lv = "", ItemCategory itemCategory = ItemCategory.Equip)
    {
        // The grade text is the display grade followed by lv, so a grade with "+3" reads as that
        // grade then "+3"; None clears it.
        if (value == GradeType.None)
        {
            m_gradeLabel.text = string.Empty;
        }
        else
        {
            m_gradeLabel.text = UIDefines.SystemGradeToDisplayGrade(value) + lv;
        }

        // The colour code is always looked up with the Equip category and prefixed to both labels,
        // so the level label must already hold its text for it to be coloured.
        string colorCode = UIDefines.ItemGradeToColorCode(value, ItemCategory.Equip);

        m_levelLabel.text = colorCode + m_levelLabel.text;
        m_gradeLabel.text = colorCode + m_gradeLabel.text;

        // 장비일때는 컬러 코드에 상관없이 무조건 그라디언트로 바꾸도록.
        if (value == GradeType.X)
        {
            m_gradeLabel.applyGradient = true;
            m_gradeLabel.gradientTop = Util.HexStringToColor("FFF157FF");
            m_gradeLabel.gradientBottom = Util.HexStringToColor("FF862DFF");
            m_gradeLabel.text = UIDefines.SystemGradeToDisplayGrade(value) + lv;
        }
        // 성배일때는 다르게 출력.
        else if (itemCategory == ItemCategory.HeavenEquip)
        {
            m_gradeLabel.applyGradient = true;
            m_gradeLabel.gradientTop = Util.HexStringToColor("FFFFFFFF");
            m_gradeLabel.gradientBottom = Util.HexStringToColor("92E4FFFF");

            m_gradeLabel.text = UIDefines.SystemGradeToDisplayGrade(value) + lv;
        }
        else if(itemCategory == ItemCategory.HeirEquip)
        {
            m_gradeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Heir);
            m_gradeLabel.applyGradient = true;
            m_gradeLabel.gradientTop = Util.HexStringToColor("DEEFFFFF");
            m_gradeLabel.gradientBottom = Util.HexStringToColor("7DC0FFFF");
            
        }
        else
        {
            // Turned off so that a gradient left by a previous item does not carry over.
            m_gradeLabel.applyGradient = false;
        }

        // With the frame on, the base background uses grade D and the high-grade sprite shows the
        // real grade; otherwise the background is chosen by grade and category, and the high-grade
        // sprite is hidden.
        if (showGradeFrame == true)
        {
            m_backGround.spriteName = UIDefines.EquipSlotBGGradeSelect(GradeType.D, ItemCategory.Equip);
            m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(value);
        }
        else
        {
            m_backGround.spriteName = UIDefines.EquipSlotBGGradeSelect(value, itemCategory);
        }

        m_HighGradeBGSprite.gameObject.SetActive(showGradeFrame);
    }

    /// <summary>
    /// 설정된 count 만큼 옵션슬롯을 활성/비활성화 합니다.
    /// </summary>
    void SetSocket(int count)
    {
        // Hidden sockets stay active at alpha 0.01 rather than being deactivated. For example,
        // count 2 on a non-cloak gear item sets sockets 0 and 1 to alpha 1, and later sockets to
        // 0.01 with their check textures cleared.
        for (var i = 0; i < m_socketChecks.Length; i++)
        {
            if (i < count)
            {
                // 1. 소켓에 아무것도 끼지 않은 빈 슬롯일 경우.
                if (m_itemInfo != null && m_item != null)
                {
                    if ((ItemTypeHelper.IsInCategory(m_itemInfo.Category, ItemCategory.Gear) && m_itemInfo.Type != ItemType.Cloak) || m_itemInfo.Type == ItemType.Pet)
                    {
                        if (m_socketChecks[i] != null)
                        {
                            m_socketChecks[i].GetTexture().alpha = 1f;
                        }

                        m_sockets[i].alpha = 1f;
                    }
                }

                // 2. 장비가 없을 경우(일반적으로 아이템 선택화면에서 볼 경우).
                else
                {
                    if (m_socketChecks[i] != null)
                    {
                        m_socketChecks[i].GetTexture().alpha = 0.01f;
                    }

                    m_sockets[i].alpha = 0.01f;
                }
            }
            else
            {
                if (m_socketChecks[i] != null)
                {
                    m_socketChecks[i].GetTexture().alpha = 0.01f;
                    m_socketChecks[i].SetTextureName(string.Empty);
                }

                m_sockets[i].alpha = 0.01f;
            }
        }
    }

    // 장비에 끼워진 카드 아이콘을 표시.
    void SetSocketCheck()
    {
        // Does nothing for slots not filled from an InventoryItem.
        if (m_item == null)
        {
            return;
        }

        if (m_item.ItemTableID == ItemTableID.Invalid)
        {
            return;
        }

        // SocketInfos[i] maps to m_socketChecks[i]. Entries that are Invalid or have RawValue -1
        // are skipped, leaving the texture SetSocket cleared or left.
        for (int i = 0; i < m_item.SocketInfos.Length; ++i)
        {
            if (m_item.SocketInfos[i] != StackItemTableID.Invalid && m_item.SocketInfos[i].RawValue != -1)
            {
                StackItemInfo item = StackItemTable.GetInfo(m_item.SocketInfos[i]);

                if (m_socketChecks[i] != null)
                {
                    m_socketChecks[i].SetTextureName(item.IconID);
                }
            }
        }
    }

    void SetTimeLimit()
    {
        // An expired item gets a gray icon and the clock. A live item stays white, and shows the
        // clock only when its LimitID is not -1, meaning a time limit applies. Setters set either
        // m_item or m_stackItem, not both.
        if (m_item != null)
        {
            if (m_item.IsExpired())
            {
                UITexture _tex = m_iconTexture.GetTexture();
                if (_tex != null)
                    _tex.color = UnityEngine.Color.gray;

                // 유령 시계 표시
                m_TimeIcon.SetActive(true);
            }
            else
            {
                UITexture _tex = m_iconTexture.GetTexture();
                if (_tex != null)
                    _tex.color = UnityEngine.Color.white;

                // 기간 표시
                m_TimeIcon.SetActive(m_item.Info.LimitID != -1);
            }
        }

        // Same rule for stack items, read from the stored copy's Info.
        if (m_stackItem != null)
        {
            if (m_stackItem.IsExpired())
            {
                UITexture _tex = m_iconTexture.GetTexture();
                if (_tex != null)
                    _tex.color = UnityEngine.Color.gray;

                // 유령 시계 표시
                m_TimeIcon.SetActive(true);
            }
            else
            {
                UITexture _tex = m_iconTexture.GetTexture();
                if (_tex != null)
                    _tex.color = UnityEngine.Color.white;

                // 기간 표시
                m_TimeIcon.SetActive(m_stackItem.Info.LimitID != -1);
            }
        }
    }

    /// <summary>
    /// Invokes every non-null callback in a fixed order; after any setter at most one is stored, so
    /// one fires.
    /// </summary>
    public void OnClickEvent()
    {
        if (m_onReceive != null)
        {
            m_onReceive.Invoke(m_item);
        }

        if (m_onClickRecieve != null)
        {
            m_onClickRecieve.Invoke(isInventoryEquipedIndex);
        }

        if (m_onStackReceive != null)
        {
            m_onStackReceive.Invoke(m_stackItem);
        }

        if (m_onGachaReceive != null)
        {
            m_onGachaReceive.Invoke(m_gachaData, this.transform);
        }

        if (m_onReceiveFunc != null)
        {
            m_onReceiveFunc.Invoke();
        }   
    }

    public void OnImmortalEffect(ItemInfo _info)
    {
        // Clears any visible effect and resets EffectState before deciding again.
        OffDealyEffect();

        if (_info.Grade == GradeType.X || _info.Grade == GradeType.HE)
        {
            // Schedules OnDealyEffect by name after RandomDealyTime seconds: min 3 and max 6 give
            // 3, 4 or 5. EffectState is set right after, before the timer can fire.
            Invoke("OnDealyEffect", (float)RandomDealyTime());
            this.EffectState = true;
        }
        else
        {
            OffDealyEffect();
            this.EffectState = false;
        }
    }

    /// <summary>
    /// Activates the tag; a tag type with no sprite mapping still shows its text over an empty
    /// sprite name.
    /// </summary>
    public void SetTag(UIStringDatas.StringData tagStringType)
    {
        m_tagSprite.gameObject.SetActive(true);
        m_tagSprite.spriteName = GetTagSpriteName(tagStringType);
        m_tagLabel.text = UIStringDatas.GetStringData(tagStringType);
    }

    private string GetTagSpriteName( UIStringDatas.StringData tagStringType )
    {
        // The tag types fall into two sprite groups; any other type maps to an empty sprite name.
        switch(tagStringType)
        {
            case UIStringDatas.StringData.ItemSlotTagNormal:
            case UIStringDatas.StringData.ItemSlotTagRaid:
            case UIStringDatas.StringData.ItemSlotTagBonus:
            case UIStringDatas.StringData.LeagueResultBonusItem:
            case UIStringDatas.StringData.ResulEventItem:
                return "slot_tag2";
            case UIStringDatas.StringData.ItemSlotTagMVP:
            case UIStringDatas.StringData.FreeForAllBonusItem:
                return "slot_tag3";
            default:
                return string.Empty;
        }
    }

    public void Dispose()
    {
        // Unity's Destroy removes the whole slot GameObject at the end of the current frame, not
        // immediately.
        Destroy(this.gameObject);
    }
}
