/*
 * Lets the player install runes, or special runes on the seal tab that only epic-or-higher weapons
 * get, into an equipment item's sockets, and remove them. SetData must run first: it builds the
 * menu bar, the item renderer and one socket toggle per slot position, then fills each socket's
 * labels and sprites from the item's installed ids and sets up the tabs. Choosing a tab filters
 * the bag's stack items into the scroll list. Clicking a list entry selects it and enables the
 * socket toggles it may go into; clicking a toggle stores the slot and opens a confirmation notice
 * whose callback sends the install request. The per-socket remove buttons and the remove-all
 * button send uninstall requests.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

using ServerLibrary;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;

/// <summary>
/// 소켓 이벤트 알림창.
/// </summary>
public class ItemSocketDialog : MaterialScrollView, ForgeLinker
{
    [SerializeField]
    InventoryRenderer m_inventoryRendererPrefeb;

    [SerializeField]
    RuneSocketToggle m_runeSocketTogglePrefeb;
    [SerializeField]
    UIButton m_exitButton;
    [SerializeField]
    UIButton m_shopMiniButton;
    [SerializeField]
    UIButton m_questionButton;
    [SerializeField]
    UILabel m_titleLabel;
    [SerializeField]
    UILabel m_subTitleLabel;
    [SerializeField]
    UILabel m_levelLimitLabel;
    [SerializeField]
    UILabel m_defaultValueLabel;
    [SerializeField]
    UILabel m_progressBarTitleLabel;
    [SerializeField]
    UILabel m_expPercentLabel;
    [SerializeField]
    UILabel m_miniShopButtonLabel;
    [SerializeField]
    UILabel m_infoLabel;
    [SerializeField]
    UILabel m_shopButtonInfoLabel;
    [SerializeField]
    UIPanel m_itemRendererPosition;
    [SerializeField]
    ForgeMenuBar m_forgeMenuBarPrefab;
    [SerializeField]
    UILabel m_emptyLabel;
    [SerializeField]
    UIProgressBar m_itemExProgressBar;

    /// <summary>
    /// The arrays from here to m_underSprites are indexed by socket index, the same index as the
    /// toggles, so each needs at least as many entries as m_equipSlotPosition.
    /// </summary>
    [SerializeField]
    UILabel[] m_runeDescLabel;
    [SerializeField]
    UILabel[] m_runeValueLabel;
    [SerializeField]
    UIButton[] m_removeButtons;
    [SerializeField]
    UISprite[] m_descSockets;
    [SerializeField]
    UISprite[] m_upperSprites;
    [SerializeField]
    UISprite[] m_underSprites;

    /// <summary>
    /// One socket toggle is created under each of these objects, so its length sets the toggle
    /// count.
    /// </summary>
    [SerializeField]
    GameObject[] m_equipSlotPosition = null;
    [SerializeField]
    TabContainer m_tabContainer;
    [SerializeField]
    UILabel m_allUninstallSocketTitleLabel;
    [SerializeField]
    UILabel m_allUninstallSocketButtonLabel;
    [SerializeField]
    UIButton m_allUninstallSocketButton;

    /// <summary>
    /// The last filtered rune list; FillinventoryData compares its size with the new list to choose
    /// how to refresh.
    /// </summary>
    List<StackInventoryItem> StackInventoryData;
    InventoryRenderer m_inventoryRenderer = null;
    List<RuneSocketToggle> m_runeSocketToggle = null;
    InventoryItem m_selectedItem;
    /// <summary>
    /// The stack item chosen in the list, or Invalid when nothing is chosen.
    /// </summary>
    StackItemTableID m_selectedStackItemTableId;
    ForgeMenuBar m_forgeMenuBar;

    /// <summary>
    /// byte.MaxValue means no slot is chosen; SetData resets it to that after filling the sockets.
    /// </summary>
    byte m_selectedSocketSlot = byte.MaxValue;    //인벤토리에 설치하려는 슬롯 ID(0, 1, 2) / 무기 일때는 보석, 봉인을 한번에 설치하기 때문에 특수하게 관리
    
    // 아이템 sockid가 있는 rune애들 [0,1,2,-1]
    StackItemTableID[] m_itemSocketDatas = new StackItemTableID[] { StackItemTableID.Invalid, StackItemTableID.Invalid, StackItemTableID.Invalid, StackItemTableID.Invalid };

    /// <summary>
    /// None rebuilds the list and resets the scroll, RemoveType1 drops only the previously selected
    /// renderer, and RemoveType2 rebuilds without moving the scroll.
    /// </summary>
    enum ListRefresh
    {
        None,
        RemoveType1,
        RemoveType2,
    }

    /// <summary>
    /// Set from the clicked stack item's type; chooses the confirmation text and which toggles are
    /// enabled.
    /// </summary>
    bool isSpecialRune = false;

    void Awake()
    {
        // Zero-duration tween to alpha 0, so the dialog starts invisible and Start can fade it in.
        TweenAlpha.Begin(this.gameObject, 0f, 0f);
    }

    void Start()
    {
        // Fades from 0 to 1 over 0.05 seconds.
        TweenAlpha alpha = TweenAlpha.Begin(this.gameObject, 0.05f, 1);
        alpha.method = UITweener.Method.EaseIn;
        alpha.from = 0f;

        #region Label String Setting

        m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EquipOrDestroySlotChoice);

        #region ProgressBar

        m_progressBarTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.UpgradeExp);

        #endregion

        #region ShopButton

        m_shopButtonInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RuneMiniShopInfoStr);

        #endregion

        #region AllUninstallSocket

        m_allUninstallSocketButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AllRuneRelease);
        m_allUninstallSocketTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AllRuneReleaseLabel);
        #endregion

        #endregion

    }

    void CreateInventorySlot()
    {
        // Created only once; later SetData calls reuse the renderer and only give it new data.
        if (m_inventoryRenderer != null)
            return;
        m_inventoryRenderer = (InventoryRenderer)GameObject.Instantiate(m_inventoryRendererPrefeb);
        m_inventoryRenderer.transform.parent = m_itemRendererPosition.transform;
        m_inventoryRenderer.transform.localScale = new Vector3(.9f, .9f, 0);
        m_inventoryRenderer.transform.localPosition = Vector3.zero;

    }

    void CreateToggleSlot()
    {
        // Old toggles are disposed first, so repeated SetData calls do not stack up toggles.
        DestroyRuneSocketToggle();
        m_runeSocketToggle = new List<RuneSocketToggle>();

        for (int i = 0; i < m_equipSlotPosition.Length; i++)
        {
            var o = (RuneSocketToggle)GameObject.Instantiate(m_runeSocketTogglePrefeb);
            o.transform.parent = m_equipSlotPosition[i].transform;
            o.transform.localScale = Vector3.one;
            o.transform.localPosition = Vector3.zero;
            m_runeSocketToggle.Add(o);
        }
    }

    void DestroyRuneSocketToggle()
    {
        if (m_runeSocketToggle == null)
            return;
        if (m_runeSocketToggle.Count == 0)
            return;

        // Disposes each toggle, then empties the list so later counts see zero.
        for (int i = 0; i < m_runeSocketToggle.Count; i++)
        {
            m_runeSocketToggle[i].Dispose();
        }
        m_runeSocketToggle.Clear();
    }

    /// <summary>
    /// isRefresh false sets up the tabs for the item; true keeps the current tab and only refills
    /// its list, keeping the current selection.
    /// </summary>
    public void SetData(InventoryItem item, bool isRefresh = false)
    {
        m_selectedItem = item;
        // The menu bar, renderer and toggles must exist before SetSocketCountAndData, which
        // indexes m_runeSocketToggle.
        CreateMenuBar();
        CreateInventorySlot();
        CreateToggleSlot();
        m_inventoryRenderer.setData(item, null);
        ItemInfo info = ItemTable.GetItemInfo(item.ItemTableID);
        ItemGradeInfo gradeInfo = ItemGradeTable.GetGradeInfo(info.GetGradeKey());

        // Fraction of the exp needed for the next upgrade, e.g. Exp 150 with 600 needed gives
        // 0.25.
        float percent = (float)item.Exp / (float)gradeInfo.NeedUpgradeExp(info.Type);

        SetSocketCountAndData(item.Info.SocketCount, item, item.SocketInfos);
        SetUnInstallButtonState(item.SocketInfos);

        if (item.Info.Type == ItemType.Pet)
        {
            m_levelLimitLabel.gameObject.SetActive(false);
            m_defaultValueLabel.text = item.Info.Name;
        }
        else
        {
            Boolean limitLv = false;
            m_defaultValueLabel.text = m_selectedItem.GetValueDescAppendLevelValue;
            m_levelLimitLabel.text = UIUnitConverter.RequireLvCheck(item.Info.RequireLv, Engine.Instance.PlayerInfo.Level.RawValue, out limitLv, ItemCategory.Equip);
        }

        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RuneMark);
        m_subTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EquipRuneChoice);

        m_emptyLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NoHaveEquipPossibleRune);
        m_emptyLabel.gameObject.SetActive(false);
        // Grades compare by enum value; Epic and above show a full bar and the max text instead of
        // a percentage.
        if ((int)item.Info.Grade >= (int)ItemGrade.Epic)
        {
            m_itemExProgressBar.value = 1;
            m_expPercentLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaxText);
        }
        else
        {
            m_itemExProgressBar.value = percent;
            // P1 formats with one decimal, so 0.25 shows as 25.0 percent; zero or below shows the
            // plain 0% string.
            m_expPercentLabel.text = percent > 0 ? percent.ToString("P1") : "0%";
        }
        
        // 초기 선택 해제 (무기 슬롯은 아이템 변경시 자동으로 1로 선택된 경우가 있어서)
        m_selectedSocketSlot = byte.MaxValue;
        
        // Tabs and the handler are set only on the first load; a refresh keeps them.
        if (isRefresh == false)
        {
            //에픽 무기
            if (item.Info.Type == ItemType.Weapon && (int)item.Info.Grade >= (int)ItemGrade.Epic)
            {
                // Epic weapons get a second seal tab; any index other than 0 lists special runes.
                m_tabContainer.SetTabbuttonText(new string[] { 
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Rune)
                    ,UIStringDatas.GetStringData(UIStringDatas.StringData.EquipSealLabel)
                }, false, true);
            }
            else
            {
                m_tabContainer.SetTabbuttonText(new string[] 
                { 
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Rune),
                }, false, true);
            }
            m_tabContainer.OnTabSelected += OnMaterialTabSelected;
            m_tabContainer.selectedTabbuttonIndex = 0;
        }
        else
        {
            // Same mapping as OnMaterialTabSelected, but the current selection is kept so
            // FillinventoryData can pick a lighter refresh.
            switch (m_tabContainer.selectedTabbuttonIndex)
            {
                case 0:
                    FillinventoryData(StackItemCategory.Rune, false);
                    break;
                default:
                    FillinventoryData(StackItemCategory.Rune,true);
                    break;
            }
        }
    }

    void CreateMenuBar()
    {
        if (m_forgeMenuBar == null)
        {
            m_forgeMenuBar = (ForgeMenuBar)GameObject.Instantiate(m_forgeMenuBarPrefab);
            m_forgeMenuBar.transform.parent = transform;
            m_forgeMenuBar.transform.localPosition = Vector3.zero;
            m_forgeMenuBar.transform.localScale = Vector3.one;
        }
        // Called on every SetData with the current item, passing this dialog as the linker.
        m_forgeMenuBar.SetData(ForgeMenuDialogType.ItemSocket, m_selectedItem, this);
    }

    /// <summary>
    /// Enabled if any socket holds a valid id, e.g. [Invalid, X, Invalid] enables it; null or all
    /// Invalid disables it.
    /// </summary>
    void SetUnInstallButtonState(StackItemTableID[] runeItems)
    {
        if (runeItems == null)
        {
            m_allUninstallSocketButton.isEnabled = false;
            return;
        }
        for (int i = 0; i < runeItems.Length; i++)
        {
            if (runeItems[i] != StackItemTableID.Invalid)
            {
                m_allUninstallSocketButton.isEnabled = true;
                return;
            }
        }
        m_allUninstallSocketButton.isEnabled = false;
    }

    /// <summary>
    /// 슬롯수 설정
    /// </summary>
    /// <param name="itemSocketCount">슬롯 수</param>
    /// <param name="ids"> 설치된 equipped 룬 array</param>
    void SetSocketCountAndData(int itemSocketCount, InventoryItem item, StackItemTableID[] ids)
    {
        // Becomes true once the first empty socket has been toggled on, so later empty sockets
        // stay off.
        bool state = false;
        
        //itemSocketDatas Reset
        m_itemSocketDatas = new StackItemTableID[] { StackItemTableID.Invalid, StackItemTableID.Invalid, StackItemTableID.Invalid, StackItemTableID.Invalid };

        // Sockets below itemSocketCount are filled from ids, so ids needs at least that many
        // entries; the rest are hidden.
        for (byte i = 0; i < m_runeSocketToggle.Count; i++)
        {
            RuneSocketDisplayDatasState(i, true);

            if (i < itemSocketCount)
            {
                // The toggle starts on when its installed rune is the stack item currently chosen
                // in the list.
                bool toggleOn = m_selectedStackItemTableId == ids[i];
                m_runeSocketToggle[i].gameObject.SetActive(true);
                m_runeSocketToggle[i].SetData(i, item, ids[i], toggleOn, RuneSocketClick);

                if (ids[i] == StackItemTableID.Invalid && !state)
                {
                    m_runeSocketToggle[i].SetToggleState(true);
                    m_selectedSocketSlot = i;
                    state = true;
                }

                // A remove button appears only on occupied sockets.
                m_removeButtons[i].gameObject.SetActive(ids[i] != StackItemTableID.Invalid);

                // 장착된 아이템이 없다면
                if (ids[i] == StackItemTableID.Invalid)
                {
                    // 아이템의 최대 장착 갯수 == m_itemSocketDatas가 설정된 갯수 && 마지막 슬롯, 전사, 무기
                    if (m_itemSocketDatas.Count() == itemSocketCount && i == itemSocketCount - 1 && 
                        Engine.Instance.PlayerInfo.ClassID == (byte)ItemClass.CLASS_LIST.CLASS_WARRIOR &&
                        item.Info.Type == ItemType.Weapon)
                        m_runeDescLabel[i].text = UIStringDatas.GetStringData(UIStringDatas.StringData.SkillSealDescGuide);
                    else
                        m_runeDescLabel[i].text = "-";      // 장착 가능한 곳
                    // Empty sockets dim both sprites to about 20 percent. m_itemSocketDatas always
                    // has four entries, so the guide-text branch above applies only to the fourth
                    // socket of a four-socket weapon when the player is a warrior; other empty
                    // sockets show a dash.
                    m_runeValueLabel[i].text = string.Empty;
                    m_upperSprites[i].alpha = 0.196f;
                    m_underSprites[i].alpha = 0.196f;
                }
                else    // 장착한 경우
                {
                    StackItemInfo info = StackItemTable.GetInfo(ids[i]);

                    // m_itemSocketDatas was reset to all Invalid above, so it holds only this
                    // call's installed ids.
                    m_itemSocketDatas[i] = ids[i];

                    // A rune is active if it has no limit (LimitID -1) or game time is still
                    // before its FinishDay; otherwise it shows the limited message and its toggle
                    // is grey.
                    if (info.LimitID == -1 || Util.GetGameTimeSince() < info.LimitInfo.FinishDay)
                    {
                        m_runeValueLabel[i].text = info.UniqueOption.GetValue(1, false);

                        m_runeDescLabel[i].text = info.UniqueOption.GetDesc(1, false);
                        m_runeSocketToggle[i].SetColor(Color.white);
                    }
                    else
                    {
                        m_runeValueLabel[i].text = string.Empty;
                        m_runeDescLabel[i].text = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedMessage);
                        m_runeSocketToggle[i].SetColor(Color.grey);
                    }

                    // Occupied sockets use full alpha.
                    m_upperSprites[i].alpha = 1f;
                    m_underSprites[i].alpha = 1f;

                }
            }
            else    // 비활성화 슬롯
            {
                RuneSocketDisplayDatasState(i, false);
            }
        }

        // If no empty socket exists, for example all are occupied, the first toggle is switched on
        // instead.
        if (!state)
        {
            m_runeSocketToggle[0].SetToggleState(true);
        }

    }

    /// <summary>
    /// Shows or hides one socket's frame sprite, value label and toggle; its description label and
    /// remove button are left as they are.
    /// </summary>
    void RuneSocketDisplayDatasState(int index, bool state)
    {
        m_descSockets[index].gameObject.SetActive(state);
        m_runeValueLabel[index].gameObject.SetActive(state);
        m_runeSocketToggle[index].gameObject.SetActive(state);
    }

    /// <summary>
    /// 설치할 슬롯 선택 시 발생하는 이벤트
    /// </summary>
    /// <param name="equipPos">선택한 슬롯 위치 인덱스(0,1,2)</param>
    void RuneSocketClick(byte equipPos)
    {
        // Given to each toggle as its click callback; installing happens only if the notice is
        // confirmed.
        m_selectedSocketSlot = equipPos;
        AgreementEquipNotice();
    }

    /// <summary>
    /// 인벤토리 스택 아이템 셋팅 (탭에 맞는 아이템)
    /// </summary>
    /// <param name="category">룬 타입</param>
    void FillinventoryData(StackItemCategory category, bool isSpceialRune)
    {
        InventoryManager iv = Engine.Instance.InventoryManager;
        // The previous selection is kept to choose the refresh type; the selection itself is
        // cleared.
        StackItemTableID beforeSelectedItemId = m_selectedStackItemTableId;
        m_selectedStackItemTableId = StackItemTableID.Invalid;
        List<StackInventoryItem> copyer = new List<StackInventoryItem>();

        ListRefresh refreshType = ListRefresh.None;
        for (int i = 0; i < iv.StackItemCountInBag; i++)
        {
            // On the special tab, an item is kept if its category matches and its type is
            // SpecialRune; in every other case items of type Rune are kept.
            StackInventoryItem item = iv.GetStackInventoryItem(i);

            //룬카테고리와 룬타입 일치
            if ((item.Info.StackItemCategory == category && isSpceialRune == true) ? item.Info.StackItemType == StackItemType.SpecialRune : item.Info.StackItemType == StackItemType.Rune)
                copyer.Add(item);
        }

        // Only with a previous list and selection, e.g. 5 entries before and 4 now gives
        // RemoveType1; equal counts give RemoveType2; anything else, or no prior selection, does a
        // full rebuild.
        if (StackInventoryData != null && StackInventoryData.Count > 0 && beforeSelectedItemId != StackItemTableID.Invalid)
        {
            if (StackInventoryData.Count > copyer.Count)
                refreshType = ListRefresh.RemoveType1;
            else if (StackInventoryData.Count == copyer.Count)
                refreshType = ListRefresh.RemoveType2;
        }

        StackInventoryData = copyer;
        // Counts expired items as well, since setInventoryData skips expired ones only later.
        m_emptyLabel.gameObject.SetActive(StackInventoryData.Count < 1);

        //봉인 설명 텍스로 변경
        IsSealSocket(isSpceialRune);
        // Sets the empty text and subtitle for the tab before the list is rebuilt.
        if (refreshType == ListRefresh.RemoveType1)
        {
            RemoveRenderer(beforeSelectedItemId);
        }
        else if (refreshType == ListRefresh.RemoveType2)
        {
            setInventoryData(StackInventoryData.ToArray());
        }
        else
        {
            setInventoryData(StackInventoryData.ToArray());
            scrollViewpositionReset();
        }
        
    }

    /// <summary>
    /// Switches both the empty-list text and the subtitle between their seal and rune forms.
    /// </summary>
    private void IsSealSocket(bool isSeal)
    {
        if (isSeal)
        {
            m_emptyLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NoHaveEquipPossibleSeal);
        }
        else
        {
            m_emptyLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NoHaveEquipPossibleRune);
        }

        if (isSeal)
        {   
            m_subTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EquipSealChoice);
        }
        else
        {
            m_subTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EquipRuneChoice);
        }
    }

    public override void setInventoryData(StackInventoryItem[] _arguments)
    {
        // Old renderers are removed and the grid detached before new ones are made, so entries are
        // not duplicated.
        DestroyRenderer();

        _scrollViewGrid.transform.DetachChildren();

        for (int i = 0; i < _arguments.Length; i++)
        {
            // Expired items get no renderer; the index i is still used, so indices can skip.
            if (_arguments[i].IsExpired())
                continue;
            MaterialItemRenderer renderer = RendererInstantiate(i);
            UIToggle toggle = renderer.GetComponent<UIToggle>();
            renderer.setData(_arguments[i], InventoryStackItemClick);
            // The UIToggle is disabled so selection is shown only through SetSelected.
            if (toggle != null)
                toggle.enabled = false;
        }

        OnSortRenderer();
    }

    protected override void InventoryStackItemClick(StackItemTableID _value)
    {

        // A new id selects it and enables the fitting sockets; clicking the same id again clears
        // the selection and disables all socket toggles.
        if (m_selectedStackItemTableId != _value)
        {
            m_selectedStackItemTableId = _value;
            isSpecialRune = StackItemTable.GetInfo(m_selectedStackItemTableId).StackItemType == StackItemType.SpecialRune;
            ToggleButtonStateChange(true , isSpecialRune);
            rendererSelectedStateChange(m_selectedStackItemTableId, true);

        }
        else
        {
            m_selectedStackItemTableId = StackItemTableID.Invalid;
            ToggleButtonStateChange(false);
            rendererSelectedStateChange(m_selectedStackItemTableId, false);
        }
    }

    void rendererSelectedStateChange(StackItemTableID value, bool state)
    {
        for (int i = 0; i < materialRendererList.Count; i++)
        {
            StackItemTableID id = materialRendererList[i].m_stackTableID;
            // Only the renderer whose id matches, and only when state is true, is highlighted;
            // passing false clears every highlight.
            bool selectedState = value == id && state;
            materialRendererList[i].SetSelected(selectedState);
        }
    }

    void AgreementEquipNotice()
    {
        // Normal runes show the slot one-based, so slot 0 reads 1; special runes use fixed text.
        // Confirming calls RuneInstallToItem.
        Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.EquipSocket),
            isSpecialRune == true ? UIStringDatas.GetStringData(UIStringDatas.StringData.InstallThisSpecialRune) : String.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.InstallThisRune), m_selectedSocketSlot + 1) ,RuneInstallToItem);
    }

    /// <summary>
    /// 미니상점, 다이얼로그 닫기 버튼 이벤트
    /// </summary>
    /// <param name="target">태그가 설정된 오브젝트</param>
    public void OnButtonClick(GameObject target)
    {
        //창 닫기
        if (target == m_exitButton.gameObject)
        {
            // Fades out, then the tween calls Dispose to destroy the dialog.
            FadeOutEffect();
        }
        //상점에서 룬 아이템 구매
        else if (target == m_shopMiniButton.gameObject)
        {
            // RefreshInventory is passed as the callback so the rune list can be rebuilt
            // afterwards.
            Engine.Instance.UIContainer.CreateShopMiniDialog(LinkShopInfo.ShopLinkType.Rune,
                UIStringDatas.GetStringData(UIStringDatas.StringData.BuyRune), RefreshInventory);
        }
        else if (target == m_questionButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, SubHelpType.Help_Equip_5, null, true);
        }
        else if(target == m_allUninstallSocketButton.gameObject)
        {
            // Collects the index of each occupied socket, e.g. [X, Invalid, Y] gives {0, 2}, and
            // sends them in one request.
            List<byte> selectedSockPos = new List<byte>();
            //인덱스를 가지고
            for (int i = 0; i < m_selectedItem.SocketInfos.Length; i++)
            {
                if (m_selectedItem.SocketInfos[i] != StackItemTableID.Invalid)
                    selectedSockPos.Add((byte)i);
            }

            Engine.Instance.InventoryManager.UnInstallSocket(selectedSockPos.ToArray(), m_selectedItem.ID);
        }
    }

    public void RefreshInventory()
    {
        // Re-runs the current tab, which clears the selection and disables the socket toggles.
        OnMaterialTabSelected(m_tabContainer.selectedTabbuttonIndex);
    }

    void RuneInstallToItem()
    {
        // Uses the slot stored by RuneSocketClick and the stack id chosen in the list.
        Engine.Instance.InventoryManager.ReqInstallSocket(m_selectedSocketSlot, m_selectedItem.ID,
            m_selectedStackItemTableId);
    }

    /// <summary>
    /// 소켓에 장착된 룬 아이템 제거 버튼
    /// </summary>
    /// <param name="target">태그가 설정된 오브젝트</param>
    public void EquipedRuneDestroy(GameObject target)
    {
        // The matching button's index is the socket index; if no button matches, nothing is sent.
        int selectPos = -1;
        for (int i = 0; i < m_removeButtons.Length; i++)
        {
            if (m_removeButtons[i].gameObject == target)
            {
                selectPos = i;
            }
        }

        if (selectPos != -1)
        {
            Engine.Instance.InventoryManager.UnInstallSocket(new byte[] { (byte)selectPos }, m_selectedItem.ID);
        }
    }

    void FadeOutEffect()
    {
        TweenAlpha alpha = TweenAlpha.Begin(this.gameObject, 0.05f, 0);
        alpha.eventReceiver = this.gameObject;
        // The tween calls Dispose by name on this object, so the string must match that method
        // name.
        alpha.callWhenFinished = "Dispose";
        alpha.method = UITweener.Method.EaseOut;
    }

    void Dispose()
    {
        GameObject.Destroy(this.gameObject);
    }

    void OnMaterialTabSelected(int i)
    {
        // Clearing first means FillinventoryData sees no previous selection and does a full
        // rebuild with a scroll reset.
        m_selectedStackItemTableId = StackItemTableID.Invalid;
        switch (i)
        {
            case 0:
                FillinventoryData(StackItemCategory.Rune, false);
                break;
            default:
                FillinventoryData(StackItemCategory.Rune, true);
                break;
        }

        // After a tab change nothing is selected, so every socket toggle is disabled.
        ToggleButtonStateChange(false);
    }

    void ToggleButtonStateChange(bool state, bool isSpecialRune = false)
    {
        // Weapons treat the first 3 sockets as rune sockets, other items the first 4; the socket
        // at that index is the special-rune socket.
        var sockCount = m_selectedItem.Info.Type == ItemType.Weapon ? 3 : 4;
        for (int i = 0; i < m_runeSocketToggle.Count; i++)
        {
            if (state)
            {
                if (!isSpecialRune)
                {
                    // A normal rune enables sockets below sockCount, e.g. a weapon enables 0 to 2
                    // and disables 3.
                    if (i < sockCount)
                    {
                        m_runeSocketToggle[i].ButtonEnable(state);
                    }
                    else
                    {
                        m_runeSocketToggle[i].ButtonEnable(false);
                    }
                }
                else if(i == sockCount)
                {
                    m_runeSocketToggle[i].ButtonEnable(state);
                }
                else
                {
                    m_runeSocketToggle[i].ButtonEnable(false);
                }
            }
            else
            {
                m_runeSocketToggle[i].ButtonEnable(state);
            }
        }
    }

    /// <summary>
    /// A forge menu choice closes this dialog with the same fade-out.
    /// </summary>
    public void OnForgeMenuClick()
    {
        FadeOutEffect();
    }

}
