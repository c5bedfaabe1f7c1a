/*
 * Runs a dialog that sells every inventory item of the checked grades in one item tab, up to a
 * required-level cap. SetData fills the level drop-down and the default checks, and
 * ToggleButtonCountSetting shows per-grade counts and locks empty grades. OnToggleClick keeps the
 * total price label in step with the toggles. The confirm click gathers matching item IDs into
 * m_deleteItemList, and SendSellItemIDs sends them once the follow-up notice dialog is accepted.
 * LevelLimitChanges, fed by the drop-down, changes m_highestRequireLevel, which every grade filter
 * call takes as its level cap.
 */
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class ItemGradeSellDialog : DialogComponent
{
    #region Member...
    private const int m_maxSolot = 6;
    public UILabel m_titleLabel;
    public UILabel m_confirmLabel;
    public UILabel m_valueLabel;
    public UILabel m_infoLabel;
    public DropDownMenu m_dropDownMenu;
    public UIButton m_confirmButton;
    public UIButton m_cancelButton;
    public UILabel[] m_gradeTitleLabels;
    public UILabel[] m_toggleLabels;
    public UIToggle[] m_gradeButtons;
    public UISprite[] m_toggleDisableSprites;
    public UISprite m_dropDownMenuDisableSprite;

    private ItemTab m_itemTab;
    /// <summary>
    /// Filled only on confirm, then read later by the notice dialog's callback, so it must outlive
    /// the click handler.
    /// </summary>
    private List<ItemID> m_deleteItemList;
    /// <summary>
    /// Level cap passed to every InventoryManagerGradeFillter call; set in SetData, then replaced
    /// by the drop-down choice.
    /// </summary>
    private int m_highestRequireLevel;

    /// <summary>
    /// Maps drop-down index to level cap; its order must match the strings given to
    /// m_dropDownMenu.SetData so LevelLimitChanges picks the right value.
    /// </summary>
    private readonly List<int> hasItemsRequireLabels = new List<int>();

    /// <summary>
    /// Seven grade names read by toggle index in ToggleButtonCountSetting, so m_toggleLabels must
    /// have no more entries than this.
    /// </summary>
    private readonly string[] m_itemTitleLabels =
    {
        UIStringDatas.GetStringData(UIStringDatas.StringData.Normal),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Luxury),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Unique),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Hero),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Legend),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Myth),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Imortal)
    };

    private int m_defaultSettingValue = 3; //unity tab 설정 시 번호가 1번이므로 +1 해줌 clac 1 ~ 4
    #endregion

    #region Event...
    protected override void Start()
    {
        base.Start();

        m_confirmLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Sell);
        m_valueLabel.text = "0";
    }

    #endregion

    #region method...

    public void SetData(ItemTab type)
    {
        m_itemTab = type;

        var tabName = UIDefines.TabNameToString(type);

        m_dropDownMenuDisableSprite.gameObject.SetActive(false);

        // Accessory tabs keep the drop-down disabled and show its cover sprite; the sprite is
        // hidden first so other tabs start enabled.
        if (type.Category == (int) ItemCategory.ACCESSORY)
        {
            m_dropDownMenu.gameObject.GetComponent<UIButton>().isEnabled = false;
            m_dropDownMenuDisableSprite.gameObject.SetActive(true); 
        }

        //탭별 문구 변경 (펫은 따로 처리함)
        if (type.Category == (int)ItemCategory.Pet)
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChooseSellLabel);
            m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetSellGuide1);
        }
        else
        {
            m_titleLabel.text = tabName + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.GradeItemAllSell);
            m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GradeItemAllSellNotice);
        }

        //펫은 매 카테고리별 최대 제한 레벨이 없으니 레벨 제한은 이꼴
        m_highestRequireLevel = Engine.Instance.InventoryManager.GetHighestRequireLevel((ItemCategory)type.Category);

        //여기 나타내준 아이템레이블은 매 카테고리 별 요구 레벨이니 그 중 보유하는 레벨만큼만.
        int[] itemrequireLabel = ItemTable.GetItemRequireLevels((ItemCategory) type.Category);

        hasItemsRequireLabels.Clear();

        // Walks from one past the last index down to 0, so the first entry is int.MaxValue (no
        // cap) and the later ones are the table's levels taken from the last index down, each kept
        // only if it does not exceed m_highestRequireLevel. Example: levels {10, 20, 30} with cap
        // 20 give [MaxValue, 20, 10].
        for (var i = itemrequireLabel.Length; i > -1; i--) 
        {
            //최대 레벨 아이템 하나가 있을 때, 수정 [DP-76]
            if (itemrequireLabel.Length == i) 
            {
                hasItemsRequireLabels.Add(int.MaxValue);
            }
            else if (m_highestRequireLevel >= itemrequireLabel[i])
            {
                hasItemsRequireLabels.Add(itemrequireLabel[i]);
            }
        }

        string[] result = UIDefines.ItemLevelGradeToStringArray(hasItemsRequireLabels.ToArray());

        m_dropDownMenu.OnDropDownChange += LevelLimitChanges;
        m_dropDownMenu.SetData(result);

        // pet max grade 건들이면 문구 + 아이템 수 카운팅 보이게함
        var petItemSellState = LocalFormulaTable.Get(LocalFormulaDataTitle.PetMaxGrade).Value-1;

        // Checks the first m_defaultSettingValue toggles (indices 0–2 with the value 3).
        for (var i = 0; i < m_defaultSettingValue; i++)
        {
            //2019 11 29 신화부터 나오니까 체크 해제상태로 유지
            if (type.Category == (int) ItemCategory.Pet && i >= petItemSellState) 
            {
                continue;
            }

            m_gradeButtons[i].value = true;
        }

        //디폴트로 노말에서 유니크까지 체크가 되어 있음.
        ToggleButtonCountSetting();
        // 210124 Rootic pack popup 때문에 체크표시 가시성을 시뮬레이션 하듯 코드 짬
        StartCoroutine(FirstTimeDelay());
    }

    private System.Collections.IEnumerator FirstTimeDelay()
    {
        // Recomputes the price once more 0.1 seconds later, after the toggle values set above have
        // settled.
        yield return new WaitForSeconds(0.1f);
        OnToggleClick();
    }
    private void ToggleButtonCountSetting(bool refresh = false)
    {
        //아이템 갯수 보여주기, 없을 시 버튼 잠그기
        for (int i = 0; i < m_toggleLabels.Length; i++)
        {
            // Toggle index i maps to GradeType value i + 1, except the index equal to
            // GradeType.X's integer value, which filters by GradeType.X itself.
            var tmpIls = Engine.Instance.InventoryManager.InventoryManagerGradeFillter((GradeType)(i + 1), m_itemTab, false, m_highestRequireLevel);

            if (i == (int)GradeType.X)
                tmpIls = Engine.Instance.InventoryManager.InventoryManagerGradeFillter(GradeType.X, m_itemTab, false, m_highestRequireLevel);

            var countItems = tmpIls.Length > 0;

            m_toggleLabels[i].text = tmpIls.Length+UIStringDatas.GetStringData(UIStringDatas.StringData.Count);
            m_gradeTitleLabels[i].text = m_itemTitleLabels[i];

            // A hidden cover sprite means the grade has items; a half-visible one marks it empty
            // and its button is disabled.
            m_toggleDisableSprites[i].alpha = countItems ? 0f : 0.589f;
            m_gradeButtons[i].gameObject.GetComponent<UIButton>().isEnabled = countItems;

            // Unchecks a grade that has no items, so it adds nothing to the price or the sell
            // list.
            if (m_gradeButtons[i].value && !countItems)
            {
                m_gradeButtons[i].value = false;
            }

            //최대 레벨 변경 시 가격표 업데이트 필요해서...
            if (refresh)
            {
                // A new level cap changes which items match, so every toggle is cleared and the
                // price drops back to 0 until the player checks grades again.
                m_gradeButtons[i].value = false;
            }
        }

        //한번씩 바운스 시킴
        OnToggleClick();
    }
    
    public void OnClickEvent(GameObject target)
    {
        // Any click, confirm or not, ends by fading the dialog out; only confirm builds the sell
        // list.
        if (target == m_confirmButton.gameObject)
        {
            m_deleteItemList = new List<ItemID>();
            
            //인벤 테이블에서 일치하는 등급 찾아서 판매 리스트에 담기
            for (int i = 0; i < m_gradeButtons.Length; i++)
            {
                if (m_gradeButtons[i].value)
                {
                    // Takes the GradeType member at position i + 1 in declaration order;
                    // GradeType.X is substituted as in ToggleButtonCountSetting.
                    GradeType grade = (GradeType)GradeType.GetValues(typeof(GradeType)).GetValue((i + 1));

                    if (i == (int) GradeType.X)
                        grade = GradeType.X;

                    var ItemIDs = Engine.Instance.InventoryManager.InventoryManagerGradeFillter(grade, m_itemTab, false, m_highestRequireLevel);

                    m_deleteItemList.AddRange(ItemIDs);
                }
            }

            // The list is not sent here; SendSellItemIDs runs only as the notice dialog's
            // callback.
            CreateSellNoticeDialog();
        }

        fadeOutEffect();
    }

    private void CreateSellNoticeDialog()
    {
        UIContainer uiContainer = Engine.Instance.UIRoot.GetComponentInChildren<UIContainer>();

        //빈 장비 셀 라벨
        if (m_deleteItemList.Count == 0 || m_deleteItemList == null)
        {
            // Timer-closed notice when the checked grades match no items, so nothing is sent.
            uiContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.NotHaveThisConditionItem), null, string.Empty, NoticeWindow.CloseType.Timer);
        }
        else
        {
            string titleString = string.Empty;
            string notice = string.Empty;
            string s = string.Empty;

            if (m_itemTab.Category == (int)ItemCategory.Pet) //펫 판매 문구
            { 
                titleString = UIStringDatas.GetStringData(UIStringDatas.StringData.PetSellBtn);
                notice = UIStringDatas.GetStringData(UIStringDatas.StringData.PetSellNotice, m_deleteItemList.Count); 
                s = UIStringDatas.GetStringData(UIStringDatas.StringData.Sell);
            }
            else
            {
                titleString = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemSell);
                // Non-pet text wraps the count in [FF0000]…[-] colour tags so it shows in red.
                notice = UIStringDatas.GetStringData(UIStringDatas.StringData.Total) + " [FF0000]" + m_deleteItemList.Count + "[-]" + UIStringDatas.GetStringData(UIStringDatas.StringData.CountItemSell);
                s = UIStringDatas.GetStringData(UIStringDatas.StringData.Sell);
            }
            
            uiContainer.CreateNoticeDialog(0,
                titleString,
                s,
                notice,
                SendSellItemIDs,
                -1f,
                "UI_ItemSell_Button");
        }
    }

    /// <summary>
    /// Sums, over every item of each checked grade, the base price plus the level-based extra
    /// price, and shows it in m_valueLabel.
    /// </summary>
    public void OnToggleClick()
    {
        int priceSum = 0;
        List<ItemID> l_itemID = new List<ItemID>();

        InventoryManager inventoryManager = Engine.Instance.InventoryManager;

        //2019.05.29 아이템 등급 전체 판매 매칭에 버그가 있어서 수정 [XD-2743]
        for (int i = 0; i < m_gradeButtons.Length; i++)
        {
            if (m_gradeButtons[i].value)
            {
                GradeType grade = (GradeType)GradeType.GetValues(typeof(GradeType)).GetValue((i + 1));

                if (i == (int) GradeType.X)
                    grade = GradeType.X;

                var ItemIDs = Engine.Instance.InventoryManager.InventoryManagerGradeFillter(grade, m_itemTab, false, m_highestRequireLevel);

                l_itemID.AddRange(ItemIDs);

                //던전 난이도에 따른 펫 마지막 고급 등급 이상 팔 시 안내 다이얼로그 출력
                GradeType maxPetGrade = (GradeType)LocalFormulaTable.Get(LocalFormulaDataTitle.PetMaxGrade).Value;
                if (m_itemTab.Category == (int) ItemCategory.Pet && maxPetGrade == grade)
                {
                    if (LocalDataContainer.PetMaxGradeItemSellRecoardState == HasSellRecoard.No) CheckMaxPetGradeItemSell();
                }
            }
        }

        for (int i = 0; i < l_itemID.Count; i++)
        {
            InventoryItem invData = inventoryManager.GetBagItem(l_itemID[i]);
            // Each ID must still resolve to a bag item, since GetBagItem's result is read without
            // a check.
            priceSum += (invData.Info.Price + ItemLevelTable.GetItemLevelInfo(invData.GetLevelKey()).AddItemPrice);
        }

        // The "##,###" format prints 12345 as "12,345" but 0 as an empty string, hence the
        // explicit "0".
        m_valueLabel.text = (priceSum != 0) ? priceSum.ToString("##,###") : "0";
    }

    private void CheckImortalGradeItemSellHistory()
    {
        Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.ImortalPartsNotice));

        LocalDataContainer.HeirEquipItemSellRecoardRecoardState = HasSellRecoard.Yes;
        LocalDataContainer.SaveData();
    }

    private void CheckMaxPetGradeItemSell()
    {
        Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.PetChangeorSellNotice));
        // Marking the record and saving means the warning is not shown again while the saved flag
        // stays Yes.
        LocalDataContainer.PetMaxGradeItemSellRecoardState = HasSellRecoard.Yes;
        LocalDataContainer.SaveData();
    }

    private void SendSellItemIDs()
    {
        // Sends the list built at confirm time; the inventory is not filtered again here.
        Engine.Instance.InventoryManager.ReqSellItems(m_deleteItemList.ToArray());
    }

    //여기를 통해 설정된 등급 선별에 필요한 설정값을 저장해줌 (커스텀 등급 판매, 드랍다운 메뉴 고정) 
    private void LevelLimitChanges(int index)
    {
        // Index comes from the drop-down; index 0 is int.MaxValue, i.e. no level cap.
        m_highestRequireLevel = hasItemsRequireLabels[index];

        ToggleButtonCountSetting(true);
    }
    #endregion
}
