/*
 * Builds the forge menu's button bar for either an inventory item or a stack item, and turns a
 * button press into a ForgeMenuAction call. A SetData overload stores the item and the current
 * dialog type. The private SetData then rebuilds m_menuList through AddButtons, sets the event
 * badges, and greys out the button of the dialog already open. m_menuList and m_menuItems are read
 * in step by index, so slot i of the bar stands for m_menuList[i]. On a click, CheckIventoryItem
 * or CheckStackItem decides whether the chosen feature may open, showing a HUD notice when it may
 * not, before the action runs and the linker is told once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script.Common;

public class ForgeMenuBar : MonoBehaviour
{
    /// <summary>
    /// Button slots filled in order from m_menuList; slots past the list's count are hidden.
    /// </summary>
    [SerializeField]
    private MenuItem[] m_menuItems;
    /// <summary>
    /// Type of the dialog currently open. Its button is disabled and clicks on it are ignored, and
    /// values from 8 upward send AddButtons to the stack-item branch unless the item is a pet.
    /// </summary>
    private ForgeMenuDialogType m_nowDialogType;
    /// <summary>
    /// Chooses which of m_targetItem or m_stackItem the checks and the executed action read.
    /// </summary>
    private bool m_isStackItem;
    private ServerLibrary.Packets.InventoryItem m_targetItem;
    private ServerLibrary.Packets.StackInventoryItem m_stackItem;
    /// <summary>
    /// Notified once after the first successful menu action, then cleared.
    /// </summary>
    private ForgeLinker m_linker;
    /// <summary>
    /// Labels indexed by the integer value of ForgeMenuDialogType, so every enum value placed in
    /// m_menuList must be below this array's length of 12; entries 3 and 4 use the same string.
    /// </summary>
    private string[] m_buttonLabelStr =
    {
        UIStringDatas.GetStringData(UIStringDatas.StringData.Growth), //[0] - 성장
        UIStringDatas.GetStringData(UIStringDatas.StringData.BuildUp), //[1] - 단련
        UIStringDatas.GetStringData(UIStringDatas.StringData.MagicChange),//[2] - 특약 변경
        UIStringDatas.GetStringData(UIStringDatas.StringData.OptionChange), //[3] - 신성교배(기존 옵션)
        UIStringDatas.GetStringData(UIStringDatas.StringData.OptionChange), //[4] - 최초교배(신규 옵션)
        UIStringDatas.GetStringData(UIStringDatas.StringData.ValueChange), //[5] - 절정변경
        UIStringDatas.GetStringData(UIStringDatas.StringData.RuneMark), //[6] - 룬 각인
        UIStringDatas.GetStringData(UIStringDatas.StringData.Synthetic), //[7] - 합성
        UIStringDatas.GetStringData(UIStringDatas.StringData.RuneUpgrade), //[8] - 새김
        UIStringDatas.GetStringData(UIStringDatas.StringData.RuneCompose), //[9] - 수정체 제작
        UIStringDatas.GetStringData(UIStringDatas.StringData.PetUpgrade), //[10] - 탄생
        UIStringDatas.GetStringData(UIStringDatas.StringData.PetEvolution), //[11] - 진화
    };
    /// <summary>
    /// Menu types in display order, rebuilt by each AddButtons call.
    /// </summary>
    private List<ForgeMenuDialogType> m_menuList = new List<ForgeMenuDialogType>();

    /// <summary>
    /// True when every bit set in thisCategory is also set in checkerCategory. For example 0b0100
    /// against 0b0110 gives 0b0100, which equals thisCategory, so the result is true; a
    /// thisCategory of zero always passes.
    /// </summary>
    public static bool IsInCategory(ForgeMenuDialogType thisCategory, ForgeMenuDialogType checkerCategory)
    {
        return (thisCategory & checkerCategory) == thisCategory;
    }

    /// <summary>
    /// Chooses the menu entries from the item and the dialog type. Pets get three fixed entries.
    /// Item dialogs (type below 8) get upgrade, level-up, a pair of option entries, socket and
    /// sometimes synthesis. Other types get rune entries read from m_stackItem, which must then be
    /// set.
    /// </summary>
    private void AddButtons()
    {
        m_menuList.Clear();        

        if(m_targetItem != null && m_targetItem.Info.Type == ItemType.Pet)
        {
            m_menuList.Add(ForgeMenuDialogType.PetUpgrade);
            m_menuList.Add(ForgeMenuDialogType.PetEvolution);
            m_menuList.Add(ForgeMenuDialogType.ItemSocket);
        }
        else if ((int)m_nowDialogType < 8)
        {
            m_menuList.Add(ForgeMenuDialogType.Upgrade);
            m_menuList.Add(ForgeMenuDialogType.LevelUp);

            // This runs when m_targetItem may be null, and IsExistingItem returns false in that
            // case.
            if (IsExistingItem())
            {
                // HE-grade gear keeps the magic/option pair; other existing gear gets the
                // existing-option and value-change pair instead.
                if (m_targetItem.Info.Grade == GradeType.HE)
                {
                    m_menuList.Add(ForgeMenuDialogType.MagicChange);
                    m_menuList.Add(ForgeMenuDialogType.OptionChange);
                }
                else
                {
                    m_menuList.Add(ForgeMenuDialogType.ExistingOptionChange);
                    m_menuList.Add(ForgeMenuDialogType.ValueChange);
                }
            }
            else
            {
                // Used for a null item and for items IsExistingItem rejects, such as guardian or
                // heir equipment and X-grade cloaks.
                m_menuList.Add(ForgeMenuDialogType.MagicChange);
                m_menuList.Add(ForgeMenuDialogType.OptionChange);
            }

            m_menuList.Add(ForgeMenuDialogType.ItemSocket);
            // Synthesis is offered only when a real item is present, because the grade and
            // category checks dereference it.
            if (m_targetItem != null)
            {
                if ((ItemTypeHelper.IsInCategory(m_targetItem.Info.Category, ItemCategory.Gear) && m_targetItem.Info.Grade == GradeType.X) ||
                   (ItemTypeHelper.IsInCategory(m_targetItem.Info.Category, ItemCategory.Accessory) && m_targetItem.Info.Type != ItemType.Cloak && 
                    m_targetItem.Info.Grade == GradeType.SS || m_targetItem.Info.Grade == GradeType.X))
                {
                    m_menuList.Add(ForgeMenuDialogType.Synthetic);
                }
            }
        }
        else
        {
            m_menuList.Add(ForgeMenuDialogType.RuneUpgrade);
            // Rune composing is added for runes and seal stones only; other stack items show just
            // the upgrade entry.
            if (m_stackItem.Info.StackItemType == StackItemType.Rune ||
                m_stackItem.Info.StackItemCategory == StackItemCategory.SealStone)
            {
                m_menuList.Add(ForgeMenuDialogType.RuneCompose);
            }
        }

        // Walks every slot so that slots left over from a longer earlier list are switched off.
        for (int i = 0; i < m_menuItems.Length; i++)
        {            
            if (i >= m_menuList.Count)
                m_menuItems[i].button.gameObject.SetActive(false);
            else
            {
                m_menuItems[i].button.gameObject.SetActive(true);                
                m_menuItems[i].label.text = m_buttonLabelStr[(int)m_menuList[i]];
            }
        }
    }

    /// <summary>
    /// Decides whether an item counts as existing gear for menu and badge choices. Without the
    /// flag, gear whose native category is guardian or heir equipment is excluded. With the flag,
    /// guardian equipment is allowed, but any X-grade item is rejected first. A cloak below grade X
    /// passes in both modes, and a null item gives false.
    /// </summary>
    private bool IsExistingItem(bool checkGuardianGrade = false)
    {
        if (m_targetItem == null)
            return false;

        if (checkGuardianGrade == false)
        {
            return (ItemTypeHelper.IsInCategory(m_targetItem.Info.Category, ItemCategory.Gear) &&
                    m_targetItem.Info.NativeCategory != ItemCategory.GuardianEquip &&
                    m_targetItem.Info.NativeCategory != ItemCategory.HeirEquip)
                    || (m_targetItem.Info.Type == ItemType.Cloak &&
                        m_targetItem.Info.Grade != GradeType.X);
        }
        else
        {
            if (m_targetItem.Info.Grade == GradeType.X)
                return false;

            return (ItemTypeHelper.IsInCategory(m_targetItem.Info.Category, ItemCategory.Gear) &&
                    m_targetItem.Info.NativeCategory != ItemCategory.HeirEquip)
                    || (m_targetItem.Info.Type == ItemType.Cloak &&
                        m_targetItem.Info.Grade != GradeType.X);
        }
    }

    /// <summary>
    /// m_stackItem is set here, and any previous m_targetItem is cleared so later checks do not
    /// look at it.
    /// </summary>
    public void SetData(ForgeMenuDialogType type, ServerLibrary.Packets.StackInventoryItem targetItem, ForgeLinker linker)
    {
        m_nowDialogType = type;
        m_stackItem = targetItem;
        m_targetItem = null;
        // Setting this true routes clicks to CheckStackItem and to the stack overload of Execute.
        m_isStackItem = true;
        m_linker = linker;
        SetData();
    }

    /// <summary>
    /// m_stackItem is not touched here, so a value from an earlier stack call is still seen by the
    /// seal-stone check in SetEventType.
    /// </summary>
    public void SetData(ForgeMenuDialogType type, ServerLibrary.Packets.InventoryItem targetItem, ForgeLinker linker)
    {
        m_nowDialogType = type;
        m_targetItem = targetItem;
        m_isStackItem = false;
        m_linker = linker;
        SetData();
    }

    /// <summary>
    /// Order matters: AddButtons must rebuild m_menuList before the badge and button-state loops
    /// read it by index.
    /// </summary>
    private void SetData()
    {
        AddButtons();
        SetEventBadges();
        for (int i = 0; i < m_menuItems.Length; i++)
        {
            if (m_menuList.Count <= i)
                break;

            MenuItem item = m_menuItems[i];

            // The button of the dialog already open is shown in light grey and disabled; every
            // other visible button is enabled with the normal label color.
            if (m_nowDialogType == m_menuList[i])
            {
                item.label.color = new Color(0.93f, 0.93f, 0.93f);
                item.button.isEnabled = false;
            }
            else
            {
                item.label.color = NGUIMath.HexToColor(0x517595ff);
                item.button.isEnabled = true;
            }
        }
    }

    /// <summary>
    /// Handles a click from any slot button. The matching slot is found by comparing game objects,
    /// and a click on the open dialog's own button is ignored. The chosen type is checked with
    /// notices on before the action runs.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        for (int i = 0; i < m_menuItems.Length; i++)
        {
            if (i >= m_menuList.Count)
                break;

            if (target == m_menuItems[i].button.gameObject)
            {
                if (m_nowDialogType == m_menuList[i])
                    return;  

                // The checks receive the enum's integer value, which they compare against fixed
                // indices.
                int index = (int)m_menuList[i];
                if (SetMenuState(index, true) == true)
                {
                    var action = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();

                    if (m_isStackItem == false)
                        action.Execute(m_menuList[i], m_targetItem != null ? m_targetItem.ID : ItemID.Invalid);
                    else
                        action.Execute(m_menuList[i], m_stackItem);

                    // Clearing the linker after the call makes later clicks in the same bar skip
                    // OnForgeMenuClick until SetData supplies a linker again.
                    if (m_linker != null)
                    {
                        m_linker.OnForgeMenuClick();
                        m_linker = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Routes to the check for whichever item kind SetData last stored. isOpenNoticeDialog controls
    /// only whether a HUD notice is shown, not the result.
    /// </summary>
    private bool SetMenuState(int index, bool isOpenNoticeDialog)
    {
        if (m_isStackItem)
            return CheckStackItem(index, isOpenNoticeDialog);

        return CheckIventoryItem(index, isOpenNoticeDialog);
    }

    /// <summary>
    /// Returns whether the menu type with this integer index may open for m_targetItem. A null item
    /// allows everything, and indices with no branch here fall through to true. Most branches first
    /// reject items whose LimitID is not -1, then apply rules for that feature, each rejection
    /// optionally showing its own notice.
    /// </summary>
    private bool CheckIventoryItem(int index, bool isOpenNoticeDialog)
    {
        if (m_targetItem == null)
            return true;

        if (index == 0) //_강화
        {
            if (m_targetItem.Info.LimitID != -1)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedItemUpgrade)); // 진화재료는 REINFORCE할 수 없습니다.

                return false;
            }

            if(!m_targetItem.Info.CanUpgrade)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotUpgradeNotice)); // REINFORCE가 불가능한 옵션을 가지고있습니다.

                return false;
            }
            
        }
        else if (index == 1)
        {
            if (m_targetItem.Info.LimitID != -1)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedItemUpgrade02)); // 진화재료는 성장할 수 없습니다.

                return false;
            }

            if (m_targetItem.Info.NativeCategory == ItemCategory.HeirEquip)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotLevelUpNoticeForHeirEquip)); // 계승자 설비는 성장할 수 없습니다.

                return false;
            }

            // Rejects once the level has reached the grade's cap: with a cap of 20, level 19
            // passes and level 20 is refused.
            if(ItemMaxLevelHelper.GetMaxItemLevel(m_targetItem.Info.Grade) <= m_targetItem.Level)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotLevelUpNotice2)); // 해당 아이템의 등급으로 오를 수 있는 최대 성장 레벨입니다.

                return false;
            }
        }
        else if (index == 3)
        {
            if (m_targetItem.Info.LimitID != -1)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedItemChange)); // 진화 재료는 옵션변경이 불가능합니다.

                return false;
            }

            if (m_targetItem.Info.Grade == GradeType.HE)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotHeavenItemOptionChangeNotice)); // 천칭무기는 "최초교배"기능을 통해 옵션을 변경할 수 없습니다.

                return false;
            }

            if (m_targetItem.Info.Type == ItemType.Cloak && m_targetItem.Info.Grade == GradeType.X)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotOptionChangeNotice2)); // 해당 등급의 아이템은 옵션을 변경할 수 없습니다

                return false;
            }

            // An item with no dynamic options, or one in the costume category, has nothing to
            // change. Index 3 also rejects X-grade cloaks above.
            if (m_targetItem.DynamicOptions.Length == 0 || ItemTypeHelper.IsInCategory(m_targetItem.Info.Category, ItemCategory.Costume))
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotOptionChangeNotice1)); // 해당 아이템에는 선택옵션이 존재하지 않기 때문에 옵션을 변경할 수 없습니다.

                return false;
            }
        }
        else if (index == 4)
        {
            if (m_targetItem.Info.LimitID != -1)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedItemChange)); // 진화 재료는 옵션변경이 불가능합니다.

                return false;
            }

            if (m_targetItem.Info.Grade == GradeType.HE)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotHeavenItemValueChangeNotice)); // 천칭무기는 "절정변경"기능을 통해 옵션을 변경할 수 없습니다.

                return false;
            }

            // Unlike index 3, any cloak is refused here, whatever its grade.
            if (m_targetItem.DynamicOptions.Length == 0 || ItemTypeHelper.IsInCategory(m_targetItem.Info.Category, ItemCategory.Costume) || m_targetItem.Info.Type == ItemType.Cloak)
            {                
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotOptionChangeNotice1)); // 해당 아이템에는 선택옵션이 존재하지 않기 때문에 옵션을 변경할 수 없습니다.

                return false;
            }
        }
        else if (index == 2)
        {
            if (m_targetItem.Info.LimitID != -1)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedItemChange)); // 진화 재료는 옵션변경이 불가능합니다.

                return false;
            }

            if (m_targetItem.Info.Grade == GradeType.HE)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotHeavenItemValueChangeNotice)); // 천칭무기는 "절정변경"기능을 통해 옵션을 변경할 수 없습니다.

                return false;
            }

            if (m_targetItem.Info.Type == ItemType.Cloak && m_targetItem.Info.Grade == GradeType.X)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotOptionChangeNotice2)); // 해당 등급의 아이템은 옵션을 변경할 수 없습니다

                return false;
            }

            // Besides the shared empty-option and costume tests, items whose ElitePrefixIndex
            // equals the ElementalEquip_Group formula value are refused.
            if (m_targetItem.DynamicOptions.Length == 0 || ItemTypeHelper.IsInCategory(m_targetItem.Info.Category, ItemCategory.Costume) || m_targetItem.Info.ElitePrefixIndex == LocalFormulaTable.Get(LocalFormulaDataTitle.ElementalEquip_Group).Value)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotOptionChangeNotice1)); // 해당 아이템에는 선택옵션이 존재하지 않기 때문에 옵션을 변경할 수 없습니다.

                return false;
            }
        }
        else if (index == 6)
        {
            // Rune sockets need gear or a pet, and then at least one socket slot.
            if (!(ItemTypeHelper.IsInCategory(m_targetItem.Info.Category, ItemCategory.Gear) || m_targetItem.Info.Type == ItemType.Pet))
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotItemSocketNotice1)); // 룬을 각인할 수 있는 아이템이 아닙니다.

                return false;
            } 
            else if (m_targetItem.Info.SocketCount == 0)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotItemSocketNotice2)); // 각인할 수 있는 룬 슬롯이 존재하지 않습니다.

                return false;
            }
            
        }
        else if (index == 11)
        {
            // Non-pet items are refused silently, with no notice.
            if (!ItemTypeHelper.IsInCategory(m_targetItem.Info.Category, ItemCategory.Pet))
                return false;

            if (m_targetItem.Info.LimitID != -1)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPetUpgrade02)); // 진화 재료는 탄생할 수 없습니다.

                return false;
            }

            int maxExp = PetGradeTable.GetExp(m_targetItem.GetGradeKey().ItemGrade);
            int currentExp = m_targetItem.Exp;

            // Allowed only when the pet's experience has reached the grade's table value and that
            // value is non-zero. With a value of 100, exp 100 passes, while exp 99 or a table
            // value of 0 is refused.
            if (currentExp < maxExp || maxExp == 0)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.DoNotUpgradePetEvo)); // 펫의 경험치가 부족하여 탄생을 할 수 없습니다.

                return false;
            }
        }
        else if (index == 10)
        {
            if (!ItemTypeHelper.IsInCategory(m_targetItem.Info.Category, ItemCategory.Pet))
                return false;

            if (m_targetItem.Info.LimitID != -1)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPetUpgrade)); // 진화 재료는 진화할 수 없습니다.

                return false;
            }

            int maxExp = PetGradeTable.GetExp(m_targetItem.GetGradeKey().ItemGrade);
            int currentExp = m_targetItem.Exp;

            // The opposite of index 11: allowed only while exp is below the table value, so with
            // 100, exp 99 passes and exp 100 is refused.
            if (currentExp >= maxExp || m_targetItem.Info.LimitID != -1)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.DoNotUpgradePetEXP)); // 펫의 경험치가 부족하여 진화를 할 수 없습니다.

                return false;
            }
        }
        else if (index == 7)
        {
            if (m_targetItem.Info.LimitID != -1)
            {
                if (isOpenNoticeDialog == true)
                    Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedItemFusion)); // 진화재료는 합성할 수 없습니다.

                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// For stack items only index 8 has a rule: a stack item with no upgrade table entry (-1) is
    /// refused. Every other index passes, and so does a null stack item.
    /// </summary>
    private bool CheckStackItem(int index, bool isOpenNoticeDialog)
    {
        if (m_stackItem == null)
            return true;

        if (index == 8 && m_stackItem.Info.UpgradeStackItemTableID == -1)
        {
            if (isOpenNoticeDialog == true)
                Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CanNotUpgradeRuneNotice)); // 현재 새김이 불가능한 아이템입니다.

            return false;
        }

        return true;
    }

    /// <summary>
    /// Badges follow the same slot order as m_menuList; slots beyond it keep whatever state they
    /// had.
    /// </summary>
    private void SetEventBadges()
    {
        for (int i = 0; i < m_menuItems.Length; i++)
        {
            if (m_menuList.Count <= i)
                break;

            EventBadge eventBadge = m_menuItems[i].eventBadge;
            SetEventType(m_menuList[i], eventBadge);
        }
    }

    /// <summary>
    /// Each badge is switched off first, then switched back on after the switch unless the code
    /// returns early. Seal-stone stack items and LevelUp leave it off. MagicChange, OptionChange
    /// and types with no case reach the final call without setting serverEventType, so the badge
    /// keeps its earlier event list.
    /// </summary>
    private void SetEventType(ForgeMenuDialogType type, EventBadge eventBadge)
    {        
        SetActiveEventBadges(false, eventBadge);

        if (m_stackItem != null && m_stackItem.Info.StackItemCategory == StackItemCategory.SealStone)
            return;

        switch (type)
        {
            case ForgeMenuDialogType.Upgrade:
                {
                    // The upgrade badge gets the upgrade event only for items IsExistingItem
                    // accepts in its guardian mode; otherwise serverEventType is left as it was.
                    if (IsExistingItem(true) == true)
                    {
                        eventBadge.serverEventType =
                        new ServerLibrary.Packets.ServerEventType[]
                        {
                            ServerLibrary.Packets.ServerEventType.Item_Upgrade,
                        };
                    }
                }
                break;
            case ForgeMenuDialogType.LevelUp:
                {
                    //no event.
                }
                return;
            case ForgeMenuDialogType.ExistingOptionChange:
                {
                    eventBadge.serverEventType =
                        new ServerLibrary.Packets.ServerEventType[]
                        {
                            ServerLibrary.Packets.ServerEventType.Select_Option_Change,
                            ServerLibrary.Packets.ServerEventType.Group_Option_Change,
                        };
                }
                break;
            case ForgeMenuDialogType.MagicChange:
                {
                    //no event.
                }
                break;
            case ForgeMenuDialogType.OptionChange:
                {
                    //no event.
                }
                break;
            case ForgeMenuDialogType.ValueChange:
                {
                    eventBadge.serverEventType =
                        new ServerLibrary.Packets.ServerEventType[]
                        {
                            ServerLibrary.Packets.ServerEventType.Item_Value_Change,
                        };
                }
                break;
            case ForgeMenuDialogType.ItemSocket:
            {
                eventBadge.serverEventType =
                    new ServerLibrary.Packets.ServerEventType[]
                {
                    ServerLibrary.Packets.ServerEventType.Rune_Remove,
                    ServerLibrary.Packets.ServerEventType.Rune_Upgrade,
                    ServerLibrary.Packets.ServerEventType.Rune_Change,
                };
            }  
             break;
            case ForgeMenuDialogType.RuneUpgrade:
                {
                    eventBadge.serverEventType =
                        new ServerLibrary.Packets.ServerEventType[]
                        {
                            ServerLibrary.Packets.ServerEventType.Rune_Upgrade,
                        };
                }
                break;
            case ForgeMenuDialogType.RuneCompose:
                {
                    eventBadge.serverEventType =
                        new ServerLibrary.Packets.ServerEventType[]
                        {
                            ServerLibrary.Packets.ServerEventType.Rune_Change,
                        };
                }
                break;
        }

        SetActiveEventBadges(true, eventBadge);
    }

    /// <summary>
    /// A missing badge is ignored; otherwise the badge object and the EventBadge component are
    /// toggled together.
    /// </summary>
    private void SetActiveEventBadges(bool val, EventBadge eventBadge)
    {        
        if (eventBadge == null)
            return;

        eventBadge.m_eventBadge.SetActive(val);
        eventBadge.enabled = val;
    }

    /// <summary>
    /// One inspector-configured slot of the bar. button and label are used without null checks;
    /// eventBadge is checked only when toggled.
    /// </summary>
    [Serializable]
    public struct MenuItem
    {
        public UIButton button;
        public UILabel label;
        public EventBadge eventBadge;
    }
}
