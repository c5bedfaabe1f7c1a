/*
 * Runs a dialog that either upgrades a rune using several same-grade material runes and honor
 * points, or converts it using one material rune and gold. SetData must run first: it sets the
 * mode and selected rune, rebuilds the material slots and menu bar, fills the top preview, works
 * out the cost with any event discount, and fills the bottom inventory. Clicking the inventory
 * adds entries to m_upgradeSlotsStackDataList, and SetLevelUpItemSlot redraws the slots, enabling
 * the action button only when that list holds exactly m_maxCount items. The action button sends a
 * request packet. Its confirm handler writes the server's counts back into InventoryManager and
 * then plays a success effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using Assets.Script.Common;

using Assets.Script.Common;

public class RuneUpgradeDialog : MaterialScrollView, ForgeLinker
{
    public UILabel m_titleLabel;
    public UILabel m_materialTitleLabel;
    public UILabel m_defaultValueLabel;
    public UILabel m_levelLimitLabel;
    public UILabel m_itemUpgradeButtonLabel;
    public UILabel m_shopMiniLabel;
	public UILabel m_itemUpgradeInfomation;
    public UILabel m_buyRuneInfoTip;
    public UILabel m_upgradeSelectedOptionLabel;
    public UILabel m_upgradeNewOptionLabel;
    public UILabel m_composeSelectedOptionLabel;
    public UILabel m_composeSelectedItemNameLabel;

    public UISprite m_goodsIcon;
    
    public UISprite m_composeMaterialHightGradeLine;
    public UISprite[] m_upgradeMaterialHightGradeLine;

    // 인벤토리 렌더러 프리팹
    public InventoryRenderer m_itemRendererPrefeb;
    // 강화대 슬롯 렌더러 프리팹
    public InventoryEquipSlot m_equipSlotPrefeb;

    public UIButton m_exitButton;
	
    public UIButton m_upgradeButton;
    public UIButton m_shopMiniButton;
    public UIButton m_questButton;

    public UILabel m_costLabel;

    // 하단 인벤토리 아이템들 붙을 게임오브젝트 -> panel
    public GameObject m_equipRendererContainer;
    // 각 인벤토리 아이템 렌더러의 식별번호 (Tween 관련 명령 있을 경우 회전이 꼬이는 부분)
    public int m_rendererIdentifierNumber;
    
    public GameObject m_runeUpgradeContainer;
    public GameObject m_runeConvertContainer;

    /// <summary>
    /// Pairs a slot anchor with its minus button; pos parents the slot renderer and minus is shown
    /// only while that slot holds a material.
    /// </summary>
    [Serializable]
    public struct MaterialGameObject
    {
        public GameObject pos;
        public GameObject minus;
    }

    /// <summary>
    /// Indexed in step with m_equipSlotsArray in upgrade mode, so it needs at least m_maxCount
    /// entries or InstantiateRenderer and SetLevelUpItemSlot index past its end.
    /// </summary>
    public MaterialGameObject[] m_upgradeItemMaterialPosGameObjects;
    public MaterialGameObject m_composeMaterialPosGameObjects;
    
    // 합성, 강화 아이템 붙을 게임 오브젝트
    public GameObject m_composeSelectedPosGameObject;
    public GameObject m_upgradeSelectedPosGameObject;    
    public GameObject m_upgradeNewPosGameObject;

    // 룬 변환 성공시 터질 이펙트
    public GameObject m_runeChangeEffect;
    public GameObject m_runeChangeEffectPos;
    /// <summary>
    /// Conversion success effect instance; SetData destroys it only when switching into upgrade
    /// mode, so it stays alive across the conversion-mode refresh that follows a conversion.
    /// </summary>
    GameObject m_effect;

    public ForgeMenuBar forgeMenubarPrefab;
    /// <summary>
    /// Created once by CreateMenuBar and reused on every later SetData call.
    /// </summary>
    private ForgeMenuBar m_forgeMenuBar;

    public UIAnimationEventTrigger m_upgradeSuccessEffect;
    public UITextureLoaderFromAssetBundle[] m_successEffectIcons;

    // 기본적으로 뭐가 선택되어 있는지
    private StackInventoryItem m_selectedItem;
    
    /// <summary>
    /// Cost in honor points (upgrade) or gold (conversion) after the event discount; ShowCost,
    /// CheckCurrentGold and CheckCurrentHonorPoint all read it.
    /// </summary>
    private int m_cost;
    
    // 밑에꺼 장착 위치에 붙을 렌더러
    private InventoryRenderer m_itemRenderer;
    private InventoryRenderer m_newItemRenderer;

    /// <summary>
    /// Materials currently placed on the forge, one entry per slot with count 1; the same ID may
    /// appear more than once.
    /// </summary>
    private readonly List<StackInventoryItem> m_upgradeSlotsStackDataList = new List<StackInventoryItem>();
    private List<InventoryEquipSlot> m_equipSlotsArray = new List<InventoryEquipSlot>();

    /// <summary>
    /// Number of material slots: the formula table value in upgrade mode, 1 in conversion mode.
    /// </summary>
    private int m_maxCount;
    /// <summary>
    /// Mirror of the material list's count, refreshed by SetLevelUpItemSlot and read by
    /// InventoryClick to tell if the slots are full.
    /// </summary>
    private int m_totalCount;    

    /// <summary>
    /// Scales for the material slots, the conversion preview and the two upgrade previews; the
    /// previews keep z at 1.
    /// </summary>
    private readonly float m_equipRendererScale = 0.9f;
    private readonly float m_composeSelectedRendererScale = 0.85f;
    private readonly float m_upgradeSelectedRendererScale = 0.75f;

    /// <summary>
    /// ID of the last inventory item clicked; in conversion mode a click on a full slot re-clicks
    /// the renderer holding this ID before the new one is taken.
    /// </summary>
    private StackItemTableID _selectedStackItemID = StackItemTableID.Invalid;

    private bool m_isUpgradeType;

    /// <summary>
    /// Built on upgrade success and read only later by OnFinishedEffect, once the success animation
    /// ends.
    /// </summary>
    private GachaResult m_upgradeGachaResult;

    private void Awake()
    {
        // Fades the dialog in from alpha 0 to 1 over 0.05 seconds.
        TweenAlpha tempTween = TweenAlpha.Begin(gameObject, 0.05f, 1);
        tempTween.method = UITweener.Method.EaseIn;
        tempTween.from = 0;
    }

	private void Start()
	{
        m_shopMiniLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BuyRune);
	}

	/// <summary>
	/// type true selects upgrade mode and false selects conversion mode. Every other method reads
	/// m_selectedItem, so this must run before any click.
	/// </summary>
	public void SetData(bool type, StackInventoryItem item)
    {
        m_isUpgradeType = type;
        m_selectedItem = item;

        // A conversion effect left from an earlier conversion is removed once the dialog switches
        // to upgrade.
        if(m_isUpgradeType && m_effect != null)
        {
            Destroy(m_effect);
        }

        // 포지션 위치 정하기
        if (item.Info.StackItemType == StackItemType.Rune)
        {
            m_titleLabel.text = m_isUpgradeType ? UIStringDatas.GetStringData(UIStringDatas.StringData.RuneUpgradeTitle) : UIStringDatas.GetStringData(UIStringDatas.StringData.RuneChangeTitle);
        }
        else
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SpecialRuneUpgradeTitle);
        }

        m_materialTitleLabel.text = m_titleLabel.text + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.MaterialRune);

        string additionalText = string.Empty;

        if (m_isUpgradeType)
        {
            additionalText =
                (item.Info.StackItemType == StackItemType.SpecialRune)
                    ? UIStringDatas.GetStringData(UIStringDatas.StringData.NeedSameSpecialRuneFiveForUpgrade)
                    : UIStringDatas.GetStringData(UIStringDatas.StringData.NeedSameGradeRuneFive);
        }
        else
        {
            additionalText = UIStringDatas.GetStringData(UIStringDatas.StringData.NeedSameGradeRune);
        }

        m_itemUpgradeInfomation.text = additionalText;

        m_buyRuneInfoTip.text = m_isUpgradeType ? UIStringDatas.GetStringData(UIStringDatas.StringData.BuyTipForRuneUpgrade) : UIStringDatas.GetStringData(UIStringDatas.StringData.BuyTipForRuneChange);

        m_runeUpgradeContainer.SetActive(m_isUpgradeType);
        m_runeConvertContainer.SetActive(!m_isUpgradeType);

        // 강화 버튼 아이템 바꾸기   
        m_itemUpgradeButtonLabel.text = m_isUpgradeType ? UIStringDatas.GetStringData(UIStringDatas.StringData.RuneUpgrade) : UIStringDatas.GetStringData(UIStringDatas.StringData.RuneCompose);

        // Resets the placed materials and tears down the old slots and scroll grid children before
        // new ones are built for the new mode.
        m_totalCount = 0;

        m_upgradeSlotsStackDataList.Clear();

        // 하단 인벤토리 슬롯의 렌더러를 다 없앰

        DestroyEquipSlots();

        // _scrollViewGrid is inherited; detaching its children clears the grid's layout list
        // before FillInventoryData builds new renderers.
        _scrollViewGrid.transform.DetachChildren();
        
        // 강화대의 룬 슬롯 갯수만큼 렌더러 생성

        InstantiateRenderer();

        // The menu bar gets this dialog as its ForgeLinker callback.
        CreateMenuBar();

        // 강화대의 룬의 옵션과 이름을 보여줌

        if (m_isUpgradeType)
        {
            SetUpgradeData();
        }
        else
        {
            SetComposeData();
        }
        
        // Event values are in units of 1/10000. The value is the share taken off the cost, not the
        // share kept. For example, a cost of 1000 with an event value of 2500 gives remainRatio
        // 0.25 and remainValue 250, so m_cost becomes 750.
        int eventRatioMax = 10000;

        if (type)
        {
            // 업그레이드 명예 포인트 사용
            m_goodsIcon.spriteName = "HonorIcon";
            m_cost = item.Info.UpgradeHonorPoint;

            if (m_selectedItem.Info.StackItemType == StackItemType.Rune)
            {
                var eventElement = Assets.Script.Engine.Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerEventType.Rune_Upgrade);
                // Only the first event element is used; with no active event, the table cost
                // stands.
                if (eventElement.Length > 0)
                {
                    int eventRatio = eventElement[0].m_eventInfo.Value;
                    // Values of 10000 or more leave the cost unchanged.
                    if (eventRatio < 10000)
                    {
                        int cost = m_cost;
                        float remainRatio = (float)eventRatio / (float)eventRatioMax;
                        float remainValue = cost * remainRatio;
                        m_cost = cost - (int)remainValue;
                    }
                }
            }
        }
        else
        {
            m_goodsIcon.spriteName = "GoldIcon";
            m_cost = item.Info.ItemChangeGold;

            if (m_selectedItem.Info.StackItemType == StackItemType.Rune)
            {
                var eventElement = Assets.Script.Engine.Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerEventType.Rune_Change);
                if (eventElement.Length > 0)
                {
                    int eventRatio = eventElement[0].m_eventInfo.Value;
                    if (eventRatio < eventRatioMax)
                    {
                        int cost = m_cost;
                        float remainRatio = (float)eventRatio / (float)eventRatioMax;
                        float remainValue = cost * remainRatio;
                        m_cost = cost - (int)remainValue;
                    }
                }
            }
        }

        // The shop button is switched on here only for normal runes; for other types this method
        // leaves it as it was.
        if (m_selectedItem.Info.StackItemType == StackItemType.Rune)
        {
            m_shopMiniButton.gameObject.SetActive(true);
        }

        // The material list was just cleared, so this enables the button only when m_maxCount is
        // 0; SetLevelUpItemSlot later keeps the same rule.
        m_upgradeButton.isEnabled = (m_upgradeSlotsStackDataList.Count == m_maxCount);

        ShowCost();

        // 하단 인벤토리를 채움
        FillInventoryData();
        
    }

    // 강화대의 슬롯을 필요 갯수만큼 만들어줌
    private void InstantiateRenderer()
    {
        // Conversion always uses one material slot; upgrade reads the count from the formula
        // table.
        m_maxCount = (m_isUpgradeType) ? FormulaTable.Get(FormulaDataTitle.Rune_Upgrade_Material_Item_Count).Value : 1;

        if (m_isUpgradeType)
        {
            for (int i = 0; i < m_maxCount; i++)
            {
                // Each slot starts hidden and is shown by SetLevelUpItemSlot once a material fills
                // it.
                var component = Instantiate(m_equipSlotPrefeb);
                component.transform.parent = m_upgradeItemMaterialPosGameObjects[i].pos.transform;
                component.transform.localScale = new Vector3(m_equipRendererScale, m_equipRendererScale, m_equipRendererScale);
                component.transform.localPosition = Vector3.one;

                m_equipSlotsArray.Add(component);
                component.gameObject.SetActive(false);
            }
        }
        else
        {
            // 환산시 1개
            var component = Instantiate(m_equipSlotPrefeb);
            component.transform.parent = m_composeMaterialPosGameObjects.pos.transform;
            component.transform.localScale = new Vector3(m_equipRendererScale, m_equipRendererScale, m_equipRendererScale);
            component.transform.localPosition = Vector3.one;

            m_equipSlotsArray.Add(component);
            component.gameObject.SetActive(false);
        }
    }

    public override void DestroyRenderer()
    {
        base.DestroyRenderer();
    }

    /// <summary>
    /// Destroys every material slot object and empties the list, so InstantiateRenderer can rebuild
    /// them for the new mode without leftovers.
    /// </summary>
    public void DestroyEquipSlots()
    {
        // 추가 재료 슬롯 제거
        for (int i = 0; i < m_equipSlotsArray.Count; i++)
        {
            Destroy(m_equipSlotsArray[i].gameObject);
        }

        m_equipSlotsArray.Clear();

        // 마이너스 버튼 제거
        m_composeMaterialPosGameObjects.minus.SetActive(false);
        for(int i = 0; i < m_upgradeItemMaterialPosGameObjects.Length; i++)
            m_upgradeItemMaterialPosGameObjects[i].minus.SetActive(false);
        
    }

    void CreateMenuBar()
    {
        if(m_forgeMenuBar == null)
        {
            // Instantiated only on first use and then reconfigured on each call, so repeated
            // SetData calls don't stack menu bars.
            m_forgeMenuBar = Instantiate(forgeMenubarPrefab) as ForgeMenuBar;
            m_forgeMenuBar.transform.parent = transform;
            m_forgeMenuBar.transform.localPosition = Vector3.zero;
            m_forgeMenuBar.transform.localScale = Vector3.one;
        }
        
        // The menu bar type follows the mode: upgrade uses RuneUpgradeConvert and conversion uses
        // RuneComposition.
        var forgeDialogType = m_isUpgradeType ? ForgeMenuDialogType.RuneUpgradeConvert : ForgeMenuDialogType.RuneComposition;

        m_forgeMenuBar.SetData(forgeDialogType, m_selectedItem, this);
    }

    /// <summary>
    /// 강화시 룬의 필요데이터를 채움
    /// </summary>
    private void SetUpgradeData()
    {
        // A one-count copy of the selected rune feeds the preview, so the inventory item itself is
        // not changed by the renderer.
        StackInventoryItem selectedItemClone = new StackInventoryItem(m_selectedItem.StackItemTableID,1,m_selectedItem.RemainSec);

        // 강화전 아이템 
        // 강화되는 아이템의 이름으로 만들어야 함.
        if (m_itemRenderer == null)
        {
            // Preview renderers are created lazily and then only reparented, so switching modes
            // reuses the same objects.
            m_itemRenderer = Instantiate(m_itemRendererPrefeb);
        }

        m_itemRenderer.transform.parent = m_upgradeSelectedPosGameObject.transform;
        m_itemRenderer.transform.localScale = new Vector3(m_upgradeSelectedRendererScale, m_upgradeSelectedRendererScale, 1f);
        m_itemRenderer.transform.localPosition = Vector3.one;

        // The right-hand preview shows the item named by the selected rune's
        // UpgradeStackItemTableID.
        StackInventoryItem newStackItem = new StackInventoryItem(new StackItemTableID(selectedItemClone.Info.UpgradeStackItemTableID), 1, selectedItemClone.RemainSec);

        // 강화된 결과 아이템
        // 강화되서 나온 아이템의 이름이어야함
        if (m_newItemRenderer == null)
        {
            m_newItemRenderer = Instantiate(m_itemRendererPrefeb);
        }

        m_newItemRenderer.transform.parent = m_upgradeNewPosGameObject.transform;
        m_newItemRenderer.transform.localScale = new Vector3(m_upgradeSelectedRendererScale, m_upgradeSelectedRendererScale, 1f);
        m_newItemRenderer.transform.localPosition = Vector3.one;

        if (selectedItemClone.Info.UniqueOptionID != OptionTableID.Invalid)
        {
            var option = selectedItemClone.Info.UniqueOption;

            // Both option labels show the level-1 description joined with its value and passed
            // through Util.TrimAll; without a unique option they show "-".
            m_upgradeSelectedOptionLabel.text = Util.TrimAll(option.GetDesc(1, false) + " " + option.GetValue(1, true));
        }
        else
        {
            m_upgradeSelectedOptionLabel.text = "-";
        }

        if (newStackItem.Info.UniqueOptionID != OptionTableID.Invalid)
        {
            var option = newStackItem.Info.UniqueOption;
            
            m_upgradeNewOptionLabel.text = Util.TrimAll(option.GetDesc(1, false) + " " + option.GetValue(1, true));
        }
        else
        {
            m_upgradeNewOptionLabel.text = "-";
        }

        m_itemRenderer.setData(selectedItemClone, null, false);
        m_newItemRenderer.setData(newStackItem, null, false);
    }
    
    /// <summary>
    /// 합성시 룬의 필요데이터를 채움
    /// </summary>
    private void SetComposeData()
    {
        StackInventoryItem selectedItemClone = new StackInventoryItem(m_selectedItem.StackItemTableID,1,m_selectedItem.RemainSec);

        // 강화전 아이템 
        // 강화되는 아이템의 이름으로 만들어야 함.
        if (m_itemRenderer == null)
        {
            m_itemRenderer = Instantiate(m_itemRendererPrefeb);
        }

        m_itemRenderer.transform.parent = m_composeSelectedPosGameObject.transform;
        m_itemRenderer.transform.localScale = new Vector3(m_composeSelectedRendererScale, m_composeSelectedRendererScale, 1f);
        m_itemRenderer.transform.localPosition = Vector3.one;

        if (selectedItemClone.Info.UniqueOptionID != OptionTableID.Invalid)
        {
            var option = selectedItemClone.Info.UniqueOption;
            m_composeSelectedOptionLabel.text = option.GetDesc(1, false);
        }
        else
        {
            m_composeSelectedOptionLabel.text = "-";
        }

        m_itemRenderer.setData(selectedItemClone, null, false);

        m_composeSelectedItemNameLabel.text = selectedItemClone.Info.Name;
    }

    /// <summary>
    /// Renames renderers from startIndex onward and gives each an identifier offset from
    /// m_rendererIdentifierNumber; with a base of 100, the renderer at index 3 gets 103.
    /// </summary>
    protected override void Renaming(int startIndex)
    {
        // index 이후의 것들 이름을 정렬
        for (int i = startIndex; i < materialRendererList.Count; i++)
        {
            materialRendererList[i].name = GetRendererName(i);
            if (materialRendererList[i].m_identifier != null)
            {
                materialRendererList[i].m_identifier.m_identifier = m_rendererIdentifierNumber + i;
            }
        }
    }

    /// <summary>
    /// Rebuilds the bottom inventory renderers from the given items. An empty array returns at
    /// once, before the material list is cleared.
    /// </summary>
    public override void setInventoryData(StackInventoryItem[] _arguments)
    {
        // 스택 인벤토리 데이터를 받는다
        if (_arguments.Length == 0)
        {
            return;
        }

        // 다시 재료 아이템 신청시 전부 없에줌
        RemoveAllMaterialItems();
        
        for (int i = 0; i < _arguments.Length; i++)
        {
            var component = RendererInstantiate(i);

            component.setData(_arguments[i], InventoryClick, true);

            // Upgrade renderers track a starting count and hook RemoveMaterialEvent. Conversion
            // renderers pass RemoveStackItem to setData and stay enabled when their count reaches
            // zero.
            if (m_isUpgradeType)
            {
                component.setData(_arguments[i], InventoryClick, true);
                component.RemoveMaterialEvent = RemoveStackItem;
                component.isHasStartCount = true;
            }
            else
            {
                component.setData(_arguments[i], InventoryClick, true, false, RemoveStackItem);
                component.isDisableWhenCountZero = false;
            }
        }

        // OnSortRenderer is inherited and reorders the renderers after they are created.
        OnSortRenderer();
    }

    #region Slot Items
    /// <summary>
    /// Clears the placed materials and redraws the slots; renderer counts are not restored here
    /// because callers rebuild the renderers afterwards.
    /// </summary>
    private void RemoveAllMaterialItems()
    {
        // 우선 전부 재료 슬롯에 넣어준걸 없애준다.
        // 이후에 재료슬롯에 넣어준걸 카운트 시켜준다...

        m_upgradeSlotsStackDataList.Clear();
        
        // 하단 인벤토리 Count 새로고침
        // 상단 강화대의 재료 슬롯 갯수 변경
        SetLevelUpItemSlot();
    }
    
    /// <summary>
    /// Redraws every slot up to m_maxCount from the material list. Filled slots are shown with
    /// their data, minus button and a grade frame for that rune's grade. Empty slots are cleared,
    /// hidden and reset to the GradeType.None frame. For example, with 5 slots and 3 materials,
    /// slots 0 to 2 show, slots 3 and 4 hide, the button stays disabled and the hint label stays
    /// visible.
    /// </summary>
    private void SetLevelUpItemSlot()
    {
        // 재료 슬롯의 갯수 
        // 1. 재료 슬롯의 데이터 갯수만큼 붙여 준다.
        // 2. 슬롯의 데이터 갯수만큼 아이템을 검정 판테두리로 바꾸어주고 이미지를 숨김.
        // 강화 버튼의 센서 갯수를 정리함
        
        m_totalCount = m_upgradeSlotsStackDataList.Count;

        int totalCount = m_upgradeSlotsStackDataList.Count;

        bool isOpenCheck = (m_upgradeSlotsStackDataList.Count == m_maxCount);

        // 강화대의 룬 슬롯 갯수만큼
        for (int i = 0; i < m_maxCount; i++)
        {
            if (m_totalCount > i)
            {
                m_equipSlotsArray[i].gameObject.SetActive(true);
                // 강화대의 룬 슬롯 갯수보다 아이템의 갯수가 큰 경우
                if (m_isUpgradeType)
                {
                    m_upgradeItemMaterialPosGameObjects[i].minus.SetActive(true);
                }
                else
                {
                    m_composeMaterialPosGameObjects.minus.SetActive(true);
                }

                if (i < totalCount)
                {
                    m_equipSlotsArray[i].EmptyData();
                    m_equipSlotsArray[i].SetData(m_upgradeSlotsStackDataList[i], RemoveStackItem, true);
                    if (m_isUpgradeType)
                    {
                        m_upgradeMaterialHightGradeLine[i].spriteName = UIDefines.SlotHighGradeBGSelect(m_upgradeSlotsStackDataList[i].Info.Grade);
                    }
                    else
                    {
                        m_composeMaterialHightGradeLine.spriteName = UIDefines.SlotHighGradeBGSelect(m_upgradeSlotsStackDataList[i].Info.Grade);
                    }
                }
            }
            else
            {
                m_equipSlotsArray[i].EmptyData();
                m_equipSlotsArray[i].gameObject.SetActive(false);
                
                if (m_isUpgradeType)
                {
                    m_upgradeMaterialHightGradeLine[i].spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.None);
                    m_upgradeItemMaterialPosGameObjects[i].minus.SetActive(false);
                }
                else
                {
                    m_composeMaterialHightGradeLine.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.None);
                    m_composeMaterialPosGameObjects.minus.SetActive(false);
                }
            }
        }

        // The action button enables and the hint label hides only when every slot is filled.
        m_upgradeButton.isEnabled = isOpenCheck;   
        m_itemUpgradeInfomation.gameObject.SetActive(!isOpenCheck);
    }    
    #endregion

    public void ShowCost()
    {
        // A cost of zero shows an empty label instead of "0".
        if (m_cost == 0)
        {
            m_costLabel.text = string.Empty;
        }
        else
        {
            // Groups digits in thousands, e.g. 12500 becomes "12,500" with the current culture's
            // separator.
            m_costLabel.text = m_cost.ToString("##,##0");
        }
    }

    /// <summary>
    /// 버튼 클릭
    /// </summary>
    /// <param name="_target"></param>
    public void OnButtonClick(GameObject _target)
    {
        if (_target == m_upgradeButton.gameObject)
        {       
            RuneChange();
        }
        else if (_target == m_exitButton.gameObject)
        {
            FadeOutEffect();
        }
        else if (_target == m_shopMiniButton.gameObject)
        {
            GoShopMiniDialog();
        }
        else if (_target == m_questButton.gameObject)
        {
            QuestButtonClick();
        }
    }

    private void GoShopMiniDialog()
    {
        // FillInventoryData is passed as the shop's callback so the bottom inventory can be
        // rebuilt with newly bought runes.
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateShopMiniDialog(LinkShopInfo.ShopLinkType.Rune, UIStringDatas.GetStringData(UIStringDatas.StringData.BuyRune), FillInventoryData);
    }

    public void QuestButtonClick()
    {
        // Help opens on the special rune page for special runes and the rune page otherwise.
        var helpType = (m_selectedItem.Info.StackItemType == StackItemType.SpecialRune)
                           ? SubHelpType.SpecialRune
                           : SubHelpType.Rune;
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, helpType);
    }

    private void RuneChange()
    {
        // With no material placed, nothing is sent in either mode.
        if (m_upgradeSlotsStackDataList.Count == 0)
        {
            return;
        }

        if (m_isUpgradeType)
        {
            OnRuneUpgrade();
        }
        else
        {
            RuneChangeRequestPacket();
        }        
    }

    #region 룬 컨버터
    /// <summary>
    /// 변환 골드는 체크하지만, 무료강화된 인벤토리에 들어간 몇성짜리 특수룬인지 체크하지 못함
    /// </summary>
    private void RuneChangeRequestPacket()
    {
        // Stops before sending if gold is short; CheckCurrentGold shows the shortage dialog
        // itself.
        if (!CheckCurrentGold())
            return;

        // The button stays disabled until OnRuneChangeConfirm sets it again from the slot count.
        m_upgradeButton.isEnabled = false;
        
        RuneChangeRequestPacket packet = new RuneChangeRequestPacket();
        packet.StackItemTableID = m_selectedItem.StackItemTableID;
        // Conversion sends the first material slot's ID as the target; conversion mode has only
        // one slot.
        packet.TargetStackItemTableID = m_upgradeSlotsStackDataList[0].StackItemTableID;

        PacketBoomerangForGameServer<RuneChangeRequestPacket, RuneChangeConfirmPacket> boomerang = new PacketBoomerangForGameServer<RuneChangeRequestPacket, RuneChangeConfirmPacket>(packet);

        // The boomerang coroutine, run on this component, sends the packet and passes the reply to
        // OnRuneChangeConfirm.
        StartCoroutine(boomerang.Go(this, OnRuneChangeConfirm));
    }

    bool CheckCurrentGold()
    {
        // Compares the int cost with the inventory's long gold value and opens the gold shortage
        // dialog with the needed amount when the cost is higher.
        long currentCost = Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentGold.RawValue;

        if (m_cost > currentCost)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gold, m_cost);
            return false;
        }

        return true;
    }

    /// <summary>
    /// On success, one target rune and one selected rune are taken from the inventory. The
    /// converted rune's count is set to the value the server returns, and gold is set to the
    /// server's new total.
    /// </summary>
    private void OnRuneChangeConfirm(RuneChangeConfirmPacket packet)
    {
        if (packet.IsSuccess)
        {
            // 흡수한 룬은 줄어들어야함.
            InventoryManager manager = Assets.Script.Engine.Engine.Instance.InventoryManager;
            manager.RefreshStackItem(packet.TargetStackItemTableID, manager.GetStackInventoryItem(packet.TargetStackItemTableID).Count - 1, 
                manager.GetStackInventoryItem(packet.TargetStackItemTableID).RemainSec);
            // 소환한 재료 아이템은 줄어들어야 함
            manager.RefreshStackItem(packet.StackItemTableID, manager.GetStackInventoryItem(packet.StackItemTableID).Count - 1,
                manager.GetStackInventoryItem(packet.StackItemTableID).RemainSec);

            // 만약 기존에 변환된 아이템의 수가 있다면 갯수만 늘려준다.
            // 만약 변환된 아이템이 없다면 인벤토리에 넣어준다
            manager.RefreshStackItem(packet.ChangeStackItemTableID, packet.ChangeStackItemCount,
                manager.GetStackInventoryItem(packet.ChangeStackItemTableID).RemainSec);

            // 변환된 재화만큼 골드를 감소시킨다.
            manager.CurrentGold = packet.Gold;

            GachaResult result;
            
            result = new GachaResult();
            result.GachaType = GachaType.Stack_Item;
            result.Value = packet.ChangeStackItemTableID.RawValue;
            result.StackCount = 1;

            StackInventoryItem item = Assets.Script.Engine.Engine.Instance.InventoryManager.GetStackInventoryItem(packet.ChangeStackItemTableID);

            // The effect plays before SetData, and SetData in conversion mode does not destroy
            // m_effect, so it keeps playing over the refreshed dialog.
            InstantiateEffect();
            // The converted rune becomes the new selected item, so the dialog, cost and bottom
            // inventory reflect it.
            SetData(false, item);

            m_upgradeSlotsStackDataList.Clear();

            SetLevelUpItemSlot();
        }

        // Runs on both success and failure and re-enables the button only when the slots are full.
        m_upgradeButton.isEnabled = (m_upgradeSlotsStackDataList.Count == m_maxCount);
    }

    void InstantiateEffect()
    {
        // The sound plays even when no effect prefab is assigned.
        AudioController.Play("UI_Effect_conversion");

        if (m_runeChangeEffect == null)
            return;
        
        m_effect = NGUITools.AddChild(m_runeChangeEffectPos.gameObject, m_runeChangeEffect);
        // The particle depth is set above the existing widgets under the anchor so the effect
        // draws on top.
        m_effect.GetComponent<UIParticleSystem>().depth = NGUITools.CalculateNextDepth(m_runeChangeEffectPos.gameObject);
    }
    
    #endregion

    #region 룬 강화
    /// <summary>
    /// Upgrade path: checks honor points, fills the success-effect icons, hooks the effect finish,
    /// then sends the request.
    /// </summary>
    private void OnRuneUpgrade()
    {
        // 우선은 선착순 면제권에 대한건 패스
        if (!CheckCurrentHonorPoint()) 
            return;

        for (int i = 0; i < m_successEffectIcons.Length; i++)
        {
            // Icon i uses material i, so the material list must hold at least as many entries as
            // there are icons.
            m_successEffectIcons[i].SetTextureName(m_upgradeSlotsStackDataList[i].Info.IconID);
        }

        // OnFinishedEffect is added to the animation's finish event here, just before the request
        // is sent.
        m_upgradeSuccessEffect.onFinishedEvent += OnFinishedEffect;
        
        RuneUpgradeRequestPacket();
    }

    bool CheckCurrentHonorPoint()
    {
        // Compares the cost with current honor points and shows a notice dialog when honor points
        // are short.
        int currentCost = Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentHonor;

        if (m_cost > currentCost)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughHonorPoint));
            return false;
        }

        return true;
    }

    private void RuneUpgradeRequestPacket()
    {        
        m_upgradeButton.isEnabled = false;
        RuneUpgradeRequestPacket packet = new RuneUpgradeRequestPacket();

        // Material IDs are sent in slot order, duplicates included.
        packet.MaterialStackItemTableIDs = StackItemToStackItemTableID(m_upgradeSlotsStackDataList.ToArray());
        packet.StackItemTableID = m_selectedItem.StackItemTableID;

        PacketBoomerangForGameServer<RuneUpgradeRequestPacket, RuneUpgradeConfirmPacket> boomerang
            = new PacketBoomerangForGameServer<RuneUpgradeRequestPacket, RuneUpgradeConfirmPacket>(packet);

        // The reply goes to OnRuneUpgradeConfirm.
        StartCoroutine(boomerang.Go(this, OnRuneUpgradeConfirm, false, null, true));
    }

    /// <summary>
    /// On success, each listed material drops by one, and the item's Count field is decremented
    /// before RefreshStackItem is called. An ID listed three times drops by three. The selected
    /// rune also drops by one, and the upgraded rune takes the server's count.
    /// </summary>
    private void OnRuneUpgradeConfirm(RuneUpgradeConfirmPacket packet)
    {
        if (packet.IsSuccess)
        {
            // 아이템 갯수 감소 처리
            var manager = Assets.Script.Engine.Engine.Instance.InventoryManager;
            for (int i = 0; i < packet.MaterialStackItemTableIDs.Length; i++)
            {
                var item = manager.GetStackInventoryItem(packet.MaterialStackItemTableIDs[i]);
                int remain = --item.Count;
                manager.RefreshStackItem(packet.MaterialStackItemTableIDs[i], remain, item.RemainSec);
            }

            manager.RefreshStackItem(m_selectedItem.StackItemTableID, m_selectedItem.Count - 1, m_selectedItem.RemainSec);
            manager.RefreshStackItem(packet.NewUpgradeStackItemTableID, packet.NewUpgradeStackItemCount,
                manager.GetStackInventoryItem(packet.NewUpgradeStackItemTableID).RemainSec);
            
            
            // Stored for OnFinishedEffect, which shows the reward dialog once the animation
            // finishes.
            m_upgradeGachaResult = new GachaResult();
            m_upgradeGachaResult.GachaType = GachaType.Stack_Item;
            m_upgradeGachaResult.Value = packet.NewUpgradeStackItemTableID.RawValue;
            m_upgradeGachaResult.StackCount = 1;

            // Honor points are overwritten with the server's total, not reduced locally by m_cost.
            Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentHonor = packet.HonorPoint;

            // Material slots are hidden so the success animation plays over an empty forge.
            foreach (InventoryEquipSlot t in m_equipSlotsArray)
            {
                t.gameObject.SetActive(false);
            }

            AudioController.Play("UI_Effect_evolution");
            m_upgradeSuccessEffect.gameObject.SetActive(true);
        }
    }

    private void OnFinishedEffect(GameObject obj)
    {
        // After the animation, the reward dialog shows the upgraded rune and this dialog fades out
        // and destroys itself.
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemRewardCompleteDialog(GetItemCause.RuneUpgrade, m_upgradeGachaResult, null);
        FadeOutEffect();
    }

    /// <summary>
    /// Maps inventory items to their table IDs, keeping order and duplicates.
    /// </summary>
    private StackItemTableID[] StackItemToStackItemTableID(StackInventoryItem[] data)
    {
        List<StackItemTableID> array = new List<StackItemTableID>();

        for (int i = 0; i < data.Length; i++)
        {
            array.Add(data[i].StackItemTableID);
        }

        return array.ToArray();
    }
    #endregion

    #region 하단 인벤토리

    /// <summary>
    /// 하단 인벤토리를 채움
    /// </summary>
    private void FillInventoryData()
    {
        DestroyRenderer();

        // 얘 무조건 붙여 와야함.
        List<StackInventoryItem> array = new List<StackInventoryItem>();
        array.AddRange(StackItemTypeToStackItemType(m_selectedItem.Info.StackItemType, m_selectedItem.Info.Grade));

        setInventoryData(array.ToArray());
    }

    /// <summary>
    /// 룬의 종류에 맞는 스택 아이템 타입으로 변환해줌
    /// 인벤토리 정보에서 얻어오는 스택아이템 수는 -1개를 해줌
    /// 선택된 룬의 갯수만큼
    /// </summary>
    /// <param name="data"></param>
    /// <param name="grade"></param>
    /// <returns></returns>
    private StackInventoryItem[] StackItemTypeToStackItemType(StackItemType data, GradeType grade)
    {
        // 인벤토리 정보를 잃어옴
        InventoryManager manager = Assets.Script.Engine.Engine.Instance.InventoryManager;

        StackInventoryItem[] array = manager.ExtractStackItems(data);
        List<StackInventoryItem> returnArray = new List<StackInventoryItem>();

        for (int i = 0; i < array.Length; i++)
        {
            var tempItem = array[i];

            // Runes of a different grade than the selected one are never offered.
            if (tempItem.Info.Grade != grade) continue;

            if (m_isUpgradeType)
            {
                int itemCount = tempItem.Count;

                // 강화일 때는 -1 이면 제거
                if (data == StackItemType.SpecialRune)
                {
                    if (m_selectedItem.StackItemTableID != tempItem.StackItemTableID)
                        continue;

                    itemCount -= 1;
                    if (itemCount == 0)
                        continue;

                    StackInventoryItem clone = new StackInventoryItem(tempItem.StackItemTableID, itemCount, tempItem.RemainSec);
                    returnArray.Add(clone);
                }
                else
                {
                    if (m_selectedItem.StackItemTableID == tempItem.StackItemTableID)
                    {
                        itemCount -= 1;
                    }

                    if (itemCount == 0)
                        continue;


                    StackInventoryItem clone = new StackInventoryItem(tempItem.StackItemTableID, itemCount, tempItem.RemainSec);

                    returnArray.Add(clone);   
                }
            }
            else
            {
                if (m_selectedItem.StackItemTableID == tempItem.StackItemTableID)
                {
                    int itemCount = tempItem.Count - 1;
                    if (itemCount == 0)
                        continue;

                    StackInventoryItem clone = new StackInventoryItem(tempItem.StackItemTableID, itemCount, tempItem.RemainSec);
                    returnArray.Add(clone);
                }
                else
                {
                    returnArray.Add(tempItem);
                }
            }
        }

        return returnArray.ToArray();
    }

    protected void InventoryClick(StackItemTableID _value)
    {
        // When every slot is full, upgrade ignores the click. Conversion first re-clicks the
        // renderer holding the previous choice before taking the new one.
        if (m_totalCount >= m_maxCount)
        {
            if (m_isUpgradeType)
            {
                return;
            }

            for (int i = 0; i < materialRendererList.Count; i++)
            {
                if (materialRendererList[i].m_stackTableID == _selectedStackItemID)
                {
                    materialRendererList[i].OnClickEvent();
                    break;
                }
            }
        }

        _selectedStackItemID = _value;
        
        MaterialItemRenderer temp = null;
        for (int i = 0; i < materialRendererList.Count; i++)
        {
            if (materialRendererList[i].m_stackTableID == _value)
            {
                temp = materialRendererList[i];

                // A renderer with no count left stops the click before anything is added.
                if (temp.GetStackItemCount == 0)
                    return;

                break;
            }
        }

        if (temp != null)
        {
            if (m_isUpgradeType)
            {
                // Only upgrade mode marks the renderer as selected; conversion renderers keep
                // their look.
                temp.SetSelected(true, true);   
            }
        }

        AddMaterialSlot(_value);
    }

    void OnPressInventory(StackInventoryItem item)
    {
        InventoryClick(item.StackItemTableID);
    }

    /// <summary>
    /// 추가 재료 슬롯에 넣어준다.
    /// </summary>
    /// <param name="value"></param>
    private void AddMaterialSlot(StackItemTableID value)
    {
        // Each placed material is a one-count entry with zero remaining seconds; the real stack
        // stays in the inventory.
        StackInventoryItem item = new StackInventoryItem(value, 1, 0);
        m_upgradeSlotsStackDataList.Add(item);

        // Lowers the matching renderer's shown count before the slots are redrawn.
        RendererStageChange(value, true);
        SetLevelUpItemSlot();
    }

    private void RemoveStackItem(StackItemTableID stackItemTableId)
    {
        // Looks up the full inventory item so the overload can match by table ID.
        var item = Assets.Script.Engine.Engine.Instance.InventoryManager.GetStackInventoryItem(stackItemTableId);
        RemoveStackItem(item);
    }

    /// <summary>
    /// 재료로 넣어준 녀석을 Remove 시켜줌...
    /// </summary>
    private void RemoveStackItem(StackInventoryItem value)
    {
        // The loop has no break, so the last matching entry is removed; with [A, B, A], removing A
        // leaves [A, B].
        int index = -1;
        for (int i = 0; i < m_upgradeSlotsStackDataList.Count; i++)
        {
            if (m_upgradeSlotsStackDataList[i].StackItemTableID == value.StackItemTableID)
            {
                index = i;
            }
        }

        if (index != -1)
        {
            m_upgradeSlotsStackDataList.RemoveAt(index);
            // The renderer count is given back only when something was removed, but the slots are
            // always redrawn.
            RendererStageChange(value.StackItemTableID, false);
        }
        
        SetLevelUpItemSlot();
    }

    /// <summary>
    /// type true means a material moved into a slot and false means it came back. Upgrade uses
    /// DecreaseCount and IncreaseCount, and conversion uses the base-count variants. Every renderer
    /// with the ID is updated.
    /// </summary>
    private void RendererStageChange(StackItemTableID id, bool type)
    {
        for (int i = 0; i < materialRendererList.Count; i++)
        {
            if (materialRendererList[i].m_stackTableID == id)
            { 
                if(m_isUpgradeType)
                {
                    if (type)
                        materialRendererList[i].DecreaseCount();
                    else
                        materialRendererList[i].IncreaseCount();
                }
                else
                {
                    if (type)
                        materialRendererList[i].DecreaseBaseCount();
                    else
                        materialRendererList[i].IncreaseBaseCount();
                }
            }
        }
    }

    #endregion    

    void FadeOutEffect()
    {
        // Fades to alpha 0 over 0.05 seconds, then calls Dispose by name through callWhenFinished,
        // so renaming Dispose would stop the dialog from being destroyed.
        TweenAlpha tempTween = TweenAlpha.Begin(gameObject, 0.05f, 0);
        tempTween.eventReceiver = gameObject;
        tempTween.callWhenFinished = "Dispose";
        tempTween.method = UITweener.Method.EaseOut;
    }

    private void Dispose()
    {
        // Destroys the whole dialog GameObject, including its child renderers and the menu bar.
        Destroy(gameObject);
    }

    public void OnForgeMenuClick()
    {
    }
}
