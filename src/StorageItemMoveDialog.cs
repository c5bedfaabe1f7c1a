/*
 * Shows the details of one selected item (level requirement, experience bar, grade, rune sockets,
 * option text) next to a move button whose label depends on the move direction. One SetData
 * overload fills the dialog for equipment and pets; the other fills it for stack items and hides
 * the parts those items lack. Awake first hides every socket slot, and SetData then shows only as
 * many slots as the item has. The option tabs switch the description through SetOptionDesc. A
 * click runs MoveItem only for the move button, then always fades the dialog out and raises
 * OnFadeOut.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using System;
using UnityEngine;
using ServerLibrary.Packets;

public class StorageItemMoveDialog : DialogComponent
{
    public InventoryRenderer m_inventoryRendererPrefeb;

    public UILabel m_itemLevelLimitLabel;
    public UILabel m_defaultValueLabel;
    public UILabel m_itemDescLabel;
    public UILabel m_expPercentLabel;
    public UILabel m_moveLabel;

    public UIButton m_moveButton;
    public UIButton m_exitButton;

    public GameObject m_levelArrowObjcet;

    public GameObject m_uiPanel;
    public GameObject m_arrowContainer;

    /// <summary>
    /// The socket arrays (rune labels, value labels, slot sprites and rune icons) are parallel:
    /// index i in each refers to the same socket, so they must be at least as long as
    /// m_descSockets.
    /// </summary>
    public UILabel[] m_runeDescLabel;
    public UILabel[] m_runeValueLabel;

    public UISprite[] m_descSockets;
    public UITextureLoaderFromAssetBundle[] m_descRuneSockets;

    public UIProgressBar m_itemExpProgressBar;

    /// <summary>
    /// Invoked from OnButtonClick only when the clicked target is the move button.
    /// </summary>
    public Action MoveItem;
    public Action OnFadeOut;

    private InventoryRenderer m_inventoryRenderer;
    private InventoryItem m_selectedItem;

    /// <summary>
    /// These two offsets mirror each other on the x axis. SetDialogType places the panel on one
    /// side and the arrow on the other.
    /// </summary>
    private Vector3 m_inventoryToStaragePos = new Vector3(335.0f, 0.0f, 0.0f);
    private Vector3 m_storageToInventoryPos = new Vector3(-335.0f, 0.0f, 0.0f);

    /// <summary>
    /// True labels the button MoveToStorage and false labels it MoveToInventory, in both
    /// SetMoveButton and the stack-item SetData.
    /// </summary>
    private bool m_moveType;

    public enum E_ALIGN
    {
        Center,
        Left,
        Right
    }
    private E_ALIGN m_align;

    public UILabel m_gradeLabel;
    public UISprite m_gradeSprite;

    public TabContainer m_tabContainer;

    /// <summary>
    /// Hides every socket before any SetData call, so SetItemSockets only has to show the first
    /// count slots.
    /// </summary>
    protected override void Awake()
    {
        RefreshSocket();
    }
    /// <summary>
    /// When not empty, this replaces the move label. It is applied after SetMoveButton inside the
    /// first SetData overload only.
    /// </summary>
    public string SetButtonString { get; set; }

    /// <summary>
    /// Fills the dialog in a fixed order: experience, renderer, button, text, sockets, layout, then
    /// grade and tabs. Later steps can override visibility set by earlier ones.
    /// </summary>
    public void SetData(InventoryItem item, bool type, bool hideButtons = false, E_ALIGN align = E_ALIGN.Center, bool isAccessoriSelect = false)
    {
        m_selectedItem = item;
        m_moveType = type;
        m_align = align;

        ItemInfo data = ItemTable.GetItemInfo(item.ItemTableID);

        int level = 0;

        if (item.Info.Type != ItemType.Pet)
        {
            ItemGradeInfo gradeInfo = ItemGradeTable.GetGradeInfo(data.GetGradeKey());
            // Despite its name, level holds the experience needed to upgrade, and it serves as the
            // divisor of the progress ratio.
            level = gradeInfo.NeedUpgradeExp(item.Info.Type);
        }
        else
        {
            level = PetGradeTable.GetExp(item.Info.Grade);
            m_itemLevelLimitLabel.gameObject.SetActive(false);
        }

        // Example: Exp 150 with 600 needed gives 0.25. When 0 is needed the ratio is 1, which
        // shows a full bar.
        float expPercent = level != 0 ? (float)item.Exp / (float)level : 1;
        bool reqish = false;
        m_itemLevelLimitLabel.text = UIUnitConverter.RequireLvCheck(item.Info.RequireLv, Engine.Instance.PlayerInfo.Level.RawValue, out reqish, item.Info.NativeCategory);
        if(null != m_levelArrowObjcet)
        {
            m_levelArrowObjcet.gameObject.SetActive(reqish);
        }

        if (ItemTypeHelper.IsInCategory(m_selectedItem.Info.Category, ItemCategory.Gear) || m_selectedItem.Info.Type == ItemType.Pet)
        {
            if (null != m_itemExpProgressBar)
            {
                m_itemExpProgressBar.value = expPercent;
            }

            if (null != m_expPercentLabel)
            {
                // "P1" formats the ratio as a percent with one decimal, so 0.25 shows about 25.0
                // percent; the symbol placement depends on culture.
                m_expPercentLabel.text = expPercent != 0 ? expPercent.ToString("P1") : "0%";
            }

            // A grade value of 6 or above overrides the computed ratio with a full bar and the
            // text MAX.
            if ((int)item.Info.Grade >= 6)
            {
                m_itemExpProgressBar.value = 1.0f;
                m_expPercentLabel.text = "MAX";
            }
        }
        else
        {
            m_itemExpProgressBar.gameObject.SetActive(false);
        }

        SetInventoryRenderer();
        SetMoveButton();
        SetDefaultText(isAccessoriSelect);
        SetOptionDesc(0);

        var socketCount = item.Info.SocketCount;

        // Because && binds tighter than ||, this reads as (Equip and Gear) or Pet.
        if (ItemTypeHelper.IsInCategory(item.Info.Category, ItemCategory.Equip) && ItemTypeHelper.IsInCategory(item.Info.Category, ItemCategory.Gear)
            || item.Info.Type == ItemType.Pet)
        {
            SetItemSockets(socketCount);

            // Walks every entry of SocketInfos, not just socketCount. Entries beyond the item's
            // socket count still get their labels cleared.
            for (var i = 0; i < item.SocketInfos.Length; i++)
            {
                if (item.SocketInfos[i] != StackItemTableID.Invalid)
                {
                    var stackItemInfo = StackItemTable.GetInfo(item.SocketInfos[i]);
                    m_runeDescLabel[i].text = (stackItemInfo.UniqueOption.GetDesc(1));
                    m_runeValueLabel[i].text = (stackItemInfo.UniqueOption.GetValue(1));
                    m_descRuneSockets[i].SetTextureName(stackItemInfo.IconID);
                    m_descRuneSockets[i].GetTexture().alpha = 1.0f;

                    // The fourth socket of a weapon (index 3) uses a different slot sprite from
                    // all the others.
                    if (item.Info.Type == ItemType.Weapon && i == 3)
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
                    // An open socket the item owns says EmptySlot. Indexes past the socket count
                    // get blank text.
                    if (i < socketCount)
                    {
                        m_runeDescLabel[i].text = (UIStringDatas.GetStringData(UIStringDatas.StringData.EmptySlot));
                    }
                    else
                    {
                        m_runeDescLabel[i].text = (string.Empty);
                    }
                    m_runeValueLabel[i].text = (string.Empty);
                    // An alpha of 0.001 makes the rune icon nearly invisible while its object
                    // stays as it was.
                    m_descRuneSockets[i].GetTexture().alpha = 0.001f;
                }

            }
        }

        SetDialogType();

        if (!string.IsNullOrEmpty(SetButtonString))
        {
            m_moveLabel.text = SetButtonString;
        }

        if (hideButtons)
        {
            m_arrowContainer.SetActive(false);
            m_moveButton.gameObject.SetActive(false);
        }

        // The grade sprite is decided in three steps, and each later step overrides the earlier
        // ones. For example, an X-grade gear item is hidden here but shown again by the next check
        // because X is not HE.
        if (m_selectedItem.Info.Grade == GradeType.HE || m_selectedItem.Info.Grade == GradeType.X
            || m_selectedItem.Level > FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value
            || m_selectedItem.Info.NativeCategory == ItemCategory.Accessory || m_selectedItem.Info.NativeCategory == ItemCategory.Costume)
        {
            m_gradeSprite.gameObject.SetActive(false);
        }

        // This runs after SetDefaultText, so a hide done there for an accessory selection can be
        // undone here for gear or cloak items.
        if (m_selectedItem.Info.Grade != GradeType.HE && ItemTypeHelper.IsInCategory(m_selectedItem.Info.Category, ItemCategory.Gear) || m_selectedItem.Info.Type == ItemType.Cloak)
        {
            m_gradeSprite.gameObject.SetActive(true);
        }
        if (item.Info.Type == ItemType.Pet)
        {
            m_gradeSprite.gameObject.SetActive(false);
        }
        else
        {
            SetItemGrade(m_gradeSprite, m_gradeLabel);
        }

        // Tab labels are built only while the container has no buttons. The enable state and the
        // selection to tab 0 are reapplied on every call.
        CreateOptionTabButton();
        SetOptionTabButton();
    }

    private void SetItemGrade(UISprite gradeSprte, UILabel gradeLabel)
    {
        gradeLabel.text = UIUnitConverter.GetItemGradeText(m_selectedItem);
        gradeSprte.spriteName = UIUnitConverter.GetItemGradeSpriteName(m_selectedItem);
    }

    private void SetDefaultText(bool isAccessoriSelect)
    {
        if (isAccessoriSelect)
        {
            // Produces the value type followed by the range, for example " 10~20" after the type
            // text.
            m_defaultValueLabel.text = m_selectedItem.ValueTypeString + " " + m_selectedItem.Info.MinValue + "~" + m_selectedItem.Info.MaxValue;
            m_gradeSprite.gameObject.SetActive(false);
        }
        else if (m_selectedItem.Info.Type == ItemType.Pet)
        {
            m_defaultValueLabel.text = m_selectedItem.Info.Name;
        }
        else
        {
            m_defaultValueLabel.text = m_selectedItem.GetValueLevelDesc();
        }
    }
    private void SetMoveButton()
    {
        m_moveLabel.text = m_moveType ? UIStringDatas.GetStringData(UIStringDatas.StringData.MoveToStorage) :
            UIStringDatas.GetStringData(UIStringDatas.StringData.MoveToInventory);
    }

    /// <summary>
    /// Shows only slots 0 to count-1. It hides nothing, so it relies on RefreshSocket having hidden
    /// the rest; count must not exceed the array lengths.
    /// </summary>
    private void SetItemSockets(int count)
    {
        for (var i = 0; i < count; i++)
        {
            m_descSockets[i].alpha = 1.0f;
            m_runeDescLabel[i].gameObject.SetActive(true);
            m_descRuneSockets[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The renderer is instantiated and parented under the panel on the first call only. Its
    /// setData runs only at that creation.
    /// </summary>
    private void SetInventoryRenderer()
    {
        if (m_inventoryRenderer == null)
        {
            m_inventoryRenderer = Instantiate(m_inventoryRendererPrefeb);
            m_inventoryRenderer.transform.parent = m_uiPanel.transform;
            m_inventoryRenderer.transform.localPosition = new Vector3(-140f, 92f, 0f);
            m_inventoryRenderer.transform.localScale = Vector3.one;
            m_inventoryRenderer.setData(m_selectedItem, null);
        }
    }

    /// <summary>
    /// For non-pets, index 0 shows the unique option text and any other index shows the legend
    /// option text. Pets ignore the index.
    /// </summary>
    private void SetOptionDesc(int index = 0)
    {
        if (m_selectedItem.Info.Type == ItemType.Pet)
        {
            m_itemDescLabel.text = m_selectedItem.Info.UniqueOption != null ? m_selectedItem.Info.UniqueOption.GetDescAppendValue(true) : UIStringDatas.GetStringData(UIStringDatas.StringData.NoneOptionsPet);
        }
        else
        {
            m_itemDescLabel.text = index == 0 ? m_selectedItem.UniqueDescAppendValue : m_selectedItem.LegendOptionDescAppendValue;
        }
    }

    /// <summary>
    /// Left puts the panel at -335 and the arrow at +335 unrotated. Right swaps the two and turns
    /// the arrow 180 degrees so it points the other way. Center puts both at the origin.
    /// </summary>
    private void SetDialogType()
    {
        if (m_align == E_ALIGN.Left)
        {
            m_uiPanel.transform.localPosition = m_storageToInventoryPos;
            m_arrowContainer.transform.localPosition = m_inventoryToStaragePos;
            m_arrowContainer.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        else if (m_align == E_ALIGN.Right)
        {
            m_uiPanel.transform.localPosition = m_inventoryToStaragePos;
            m_arrowContainer.transform.localPosition = m_storageToInventoryPos;
            m_arrowContainer.transform.localRotation = Quaternion.Euler(0, 0, 180);
        }
        else
        {
            m_uiPanel.transform.localPosition = Vector3.zero;
            m_arrowContainer.transform.localPosition = Vector3.zero;
            m_arrowContainer.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }

    /// <summary>
    /// Stack items have no experience, grade or level requirement, so those widgets are hidden
    /// first. SetItemSockets(0) shows no slots, leaving them as Awake hid them.
    /// </summary>
    public void SetData(StackInventoryItem item, bool type, E_ALIGN align, int dummy, int dummy2, bool isSelectRune = false)
    {
        m_itemExpProgressBar.gameObject.SetActive(false);
        m_gradeSprite.gameObject.SetActive(false);
        m_itemLevelLimitLabel.gameObject.SetActive(false);
        if (isSelectRune)
        {
            m_arrowContainer.SetActive(false);
            m_moveButton.gameObject.SetActive(false);
        }

        if (m_inventoryRenderer == null)
        {
            m_inventoryRenderer = Instantiate(m_inventoryRendererPrefeb);
            m_inventoryRenderer.transform.parent = m_uiPanel.transform;
            m_inventoryRenderer.transform.localPosition = new Vector3(-140f, 92f, 0f);
            m_inventoryRenderer.transform.localScale = Vector3.one;
            m_inventoryRenderer.setData(item, null);
        }
        SetItemSockets(0);

        m_align = align;
        m_moveType = type;

        m_moveLabel.text = m_moveType ? UIStringDatas.GetStringData(UIStringDatas.StringData.MoveToStorage) : UIStringDatas.GetStringData(UIStringDatas.StringData.MoveToInventory);
        // Rune, special rune, buff, potion, special potion and seal stone items describe
        // themselves through their unique option. Every other stack item uses its plain
        // description; both are passed through Util.TrimAll.
        if (item.Info.StackItemType == StackItemType.Rune || item.Info.StackItemType == StackItemType.SpecialRune || item.Info.StackItemType == StackItemType.Buff
            || item.Info.StackItemType == StackItemType.Potion || item.Info.StackItemType == StackItemType.SpecialPotion || item.Info.StackItemCategory == StackItemCategory.SealStone)
        {
            m_itemDescLabel.text = Util.TrimAll(item.Info.UniqueOption.GetDescAppendValue(true));
        }
        else
        {
            m_itemDescLabel.text = Util.TrimAll(item.Info.ItemDesc);
        }

        SetDialogType();
    }

    /// <summary>
    /// Builds the level-requirement text wrapped in bracketed color tags closed by [-]. Example:
    /// item level 50 with player level 40 gives the ImpossibleEquip text plus "LimitLevel : 50".
    /// Any item level of 71 or more is replaced entirely by the GurdianClass string.
    /// </summary>
    private string RequireLvCheck(int itemLevel, int playerLevel, ItemCategory itemCategory = ItemCategory.Equip)
    {
        string res;

        // Level 0 returns early, so the 71 check below never applies to it. HeirEquip shows Lv.1
        // and other categories show the no-limit text.
        if (itemLevel == 0)
        {
            if (itemCategory == ItemCategory.HeirEquip)
            {
                res = "Lv.1";
            }
            else
            {
                res = "[EBE4D6] " + UIStringDatas.GetStringData(UIStringDatas.StringData.NoLimitLevel) + " [-]";
            }
            return res;
        }

        if (itemLevel > playerLevel)
        {
            res = "[C92E23]" + UIStringDatas.GetStringData(UIStringDatas.StringData.ImpossibleEquip) + "[-] / "
                + UIStringDatas.GetStringData(UIStringDatas.StringData.LimitLevel) + " : " + itemLevel;
        }
        else
        {
            res = "[EBE4D6]" + UIStringDatas.GetStringData(UIStringDatas.StringData.LimitLevel) + " : " + itemLevel;
            res = res + " [-]";
        }

        if (itemLevel >= 71)
        {
            res = UIStringDatas.GetStringData(UIStringDatas.StringData.GurdianClass);
        }
        return res;
    }

    /// <summary>
    /// Uses the length of m_descSockets to index the other socket arrays as well.
    /// </summary>
    private void RefreshSocket()
    {
        for (var i = 0; i < m_descSockets.Length; i++)
        {
            m_descSockets[i].alpha = 0.001f;
            m_runeDescLabel[i].gameObject.SetActive(false);
            m_descRuneSockets[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Any target, including the exit button, ends in fadeOutEffect. Only the move button also
    /// triggers MoveItem first.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (null != m_moveButton && target == m_moveButton.gameObject)
        {
            if (MoveItem != null)
            {
                MoveItem();
            }
        }

        fadeOutEffect();
    }

    void CreateOptionTabButton()
    {
        if (m_tabContainer.tabbuttons.Count > 0)
            return;

        string[] buttonname = new string[2];

        buttonname[0] = UIStringDatas.GetStringData(UIStringDatas.StringData.NormalOption);

        // The second tab reads UniqueOptionLabel for X-grade items and FinalityOption for every
        // other grade.
        buttonname[1] = m_selectedItem.Info.Grade == GradeType.X ? UIStringDatas.GetStringData(UIStringDatas.StringData.UniqueOptionLabel)
            : UIStringDatas.GetStringData(UIStringDatas.StringData.FinalityOption);

        m_tabContainer.SetTabbuttonText(buttonname, false, true);
        m_tabContainer.OnTabSelected += OnClickOptionTabButton;
    }

    void SetOptionTabButton()
    {
        m_tabContainer.selectedTabbuttonIndex = 0;

        // The second tab is usable only at grade value 7 or above. Below that its button and
        // toggle are disabled and its sprite is almost transparent; grade 6, for example, leaves
        // it disabled.
        int bit = (int)m_selectedItem.Info.Grade;
        m_tabContainer.tabbuttons[1].GetComponent<UIButton>().enabled = bit >= 7;
        m_tabContainer.tabbuttons[1].GetComponent<UIToggle>().enabled = bit >= 7;
        m_tabContainer.tabbuttons[1].GetComponent<UISprite>().alpha = bit >= 7 ? 1.0f : 0.005f;
    }

    public void OnClickOptionTabButton(int index)
    {
        SetOptionDesc(index);
    }

    /// <summary>
    /// Calls the base overload with 0, then notifies OnFadeOut if a handler is attached.
    /// </summary>
    protected void fadeOutEffect()
    {
        base.fadeOutEffect(0f);

        if (OnFadeOut != null)
        {
            OnFadeOut();
        }
    }
}
