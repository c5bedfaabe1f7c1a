/*
 * Shows the rewards of each treasure box type as a horizontal strip of box tabs above the reward
 * list of the selected box. Initialize builds the tabs from a prefab, scrolls the strip so the
 * chosen tab is visible, sets the scroll arrows and fills the list. Tab clicks reach
 * OnButtonSelected through each tab's TreasureChestRewardRenderer and refill the list. Box indices
 * here are zero-based, and the reward table is read with index + 1. ScrollViewEvent re-evaluates
 * the arrows whenever the strip stops moving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

public class TreasureChestRewardDialog : DialogComponent
{
    public UIButton exitButton;

    public UILabel informationLabel;
    public UILabel tipInfoLabel;

    public UIScrollView rewardsItemScrollView;
    public UIGrid rewardsItemGrid;

    public UIScrollView rewardsListScrollView;
    public UIGrid rewardsListGrid;

    public GameObject[] buttons;
    public GameObject guildItemObj;

    public UISprite[] arrowSprite;

    /// <summary>
    /// The zero-based box whose rewards are listed; Invalidate reads it.
    /// </summary>
    int selectIndex;
    int m_rewardsIndex;
    /// <summary>
    /// The number of tabs built, which means reward table rows 1 to 6 are read.
    /// </summary>
    int m_maxItemCount = 6;
    /// <summary>
    /// How many tabs are visible at once, which decides how far SelectItemScrollPosition scrolls.
    /// </summary>
    int m_showItemCount = 3;

    /// <summary>
    /// Clip offsets that the arrow checks in Init and ScrollViewEvent compare against.
    /// </summary>
    float m_minClipOffset = -5f;
    float m_maxClipOffset = 761.0f;

    protected override void Start()
    {
        base.Start();
        informationLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxCompensation);
        tipInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxTip);
    }

    public void Initialize(int index)
    {
        m_rewardsIndex = index;
        // Each call creates a new set of tab instances from guildItemObj under the grid.
        buttons = new GameObject[m_maxItemCount];
        for (int i = 0; i < m_maxItemCount; i++)
        {
            var inst = UnityEngine.Object.Instantiate(guildItemObj) as GameObject;
            inst.transform.parent = rewardsItemGrid.transform;
            inst.transform.localScale = Vector3.one;

            buttons[i] = inst;
        }
        selectIndex = m_rewardsIndex;
        for (int i = 0; i < buttons.Length; ++i)
        {
            // Tab i shows box i + 1 and is toggled on only when i matches the requested index.
            var info = TreasureBox_RewardTable.GetTreasureBoxRewardInfo(i+1);
            var go = buttons[i];
            go.GetComponent<UIContainerProxy>().SetText(0,info.Box_Name);
            go.GetComponent<UIContainerProxy>().SetText(1, string.Empty);
            go.GetComponent<UIContainerProxy>().SetTextureName(info.Icon_Name);
            go.GetComponent<UIContainerProxy>().toggle.value = (m_rewardsIndex == i);
            go.GetComponent<TreasureChestRewardRenderer>().SetData(i, OnButtonSelected);
        }

        rewardsItemGrid.Reposition();
        SelectItemScrollPosition(selectIndex);

        Init();
    }

    void Init()
    {
        //UIPanel의 스크롤 초기 값에 따른 스크롤 화살표 이미지
        if (rewardsItemScrollView.GetComponent<UIPanel>().clipOffset.x == m_minClipOffset + 5)
        {
            arrowSprite[0].gameObject.SetActive(false);
        }
        else
        {
            arrowSprite[0].gameObject.SetActive(true);
        }

        if (rewardsItemScrollView.GetComponent<UIPanel>().clipOffset.x == m_maxClipOffset - 11)
        {
            arrowSprite[1].gameObject.SetActive(false);
        }
        else
        {
            arrowSprite[1].gameObject.SetActive(true);
        }


        Invalidate();
        // Subscribed here so that ScrollViewEvent updates the arrows every time the strip comes to
        // rest.
        rewardsItemScrollView.onStoppedMoving += ScrollViewEvent;
    }

    void Invalidate()
    {
        int index = selectIndex;

        var rewardsInfoWrapper = TreasureBox_RewardTable.GetTreasureBoxRewardInfo(index + 1);
        int count = rewardsInfoWrapper.Rewardinfos.Count;

        List<Transform> rewardsList = rewardsListGrid.GetChildList();

        // The list grows by cloning its first row, so the grid must hold at least one child
        // whenever more rows are needed.
        if (rewardsList.Count < count)
        {
            Transform child = rewardsList[0];

            for (int i = rewardsList.Count; i < count; ++i)
            {
                NGUITools.AddChild(child.parent.gameObject, child.gameObject);
            }
        }
        else if (rewardsList.Count > count)
        {
            // Surplus rows are removed from the end.
            for (int i = rewardsList.Count - 1; i >= count; --i)
                UnityEngine.Object.Destroy(rewardsList[i].gameObject);
        }

        // Unity's Destroy takes effect at the end of the frame, so the refreshed list can still
        // contain removed rows; the i < count check leaves them untouched.
        rewardsList = rewardsListGrid.GetChildList();

        for (int i = 0; i < rewardsList.Count; ++i)
        {
            if (i < count)
            {
                var proxy = rewardsList[i].GetComponent<UIContainerProxy>();
                if (proxy != null)
                {

                    if (!string.IsNullOrEmpty(rewardsInfoWrapper.Rewardinfos[i].Icon))
                    {
                    proxy.SetTextureName(rewardsInfoWrapper.Rewardinfos[i].Icon);
                    }
                    else
                    {
                    proxy.SetTextureName(string.Empty);
                    }

                    // Text slot 0 gets the reward name, and slot 1 gets the grade text colored by
                    // grade.
                    var rewardGreadTxt = GetReadableRewardTGreadTxt(rewardsInfoWrapper.Rewardinfos[i].Reward_Type, rewardsInfoWrapper.Rewardinfos[i].ID);
                    proxy.SetText(0, GetReadableRewardTxt(rewardsInfoWrapper.Rewardinfos[i].Reward_Type, rewardsInfoWrapper.Rewardinfos[i].ID));

                    // Currency and ticket rewards have no package item, so they get no grade text
                    // and the no-grade line sprite. A level package reward's grade is in the level
                    // package item table.
                    if (rewardsInfoWrapper.Rewardinfos[i].Reward_Type != RewardType.Gem &&
                        rewardsInfoWrapper.Rewardinfos[i].Reward_Type != RewardType.Gold &&
                        rewardsInfoWrapper.Rewardinfos[i].Reward_Type != RewardType.RewardTicketCount)
                    {
                        GradeType gradeType = rewardsInfoWrapper.Rewardinfos[i].Reward_Type == RewardType.LevelPackageItem
                            ? LevelPackageItemTable.Get(rewardsInfoWrapper.Rewardinfos[i].ID).GradeType
                            : PackageItemTable.Get(rewardsInfoWrapper.Rewardinfos[i].ID).GradeType;

                        proxy.SetText(1, UIDefines.ItemGradeToColorCode(gradeType, ItemCategory.Equip) + rewardGreadTxt);

                        proxy.SetSpriteName(0, Util.GetPackageItemLineSpriteName(gradeType));
                    }
                    else
                    {
                        proxy.SetText(1, string.Empty);
                        proxy.SetSpriteName(0, Util.GetPackageItemLineSpriteName(GradeType.None));
                    }
                }
            }
        }

        rewardsListGrid.Reposition();
        rewardsListScrollView.ResetPosition();
    }

    public string GetReadableRewardTxt(RewardType type, int value)
    {
        string result = string.Empty;
        // Ticket, gold and gem types format their count through the string table. Package types
        // use the product name, switching to the GradeNameCountLevel string when RewardGrade is
        // empty. Any other type yields an empty string.
        switch (type)
        {
            case RewardType.RewardTicketCount:
                result = UIStringDatas.GetStringData(UIStringDatas.StringData.PlayTicketCountIndex, value).ToString();
                break;
            case RewardType.Gold:
                result = UIStringDatas.GetStringData(UIStringDatas.StringData.GoldCountIndex, value).ToString();
                break;
            case RewardType.Gem:
                result = UIStringDatas.GetStringData(UIStringDatas.StringData.GemCountIndex, value).ToString();
                break;
            case RewardType.PackageItem:
                result = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).Name;
                if(UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).RewardGrade == string.Empty)
                    result = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).MakeString( 
                        UIUnitConverter.PackageItemNameDiplayType.GradeNameCountLevel);
                break;
            case RewardType.LevelPackageItem:
                result = UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, value).Name;
                if (UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, value).RewardGrade == string.Empty)
                    result = UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, value).MakeString(
                        UIUnitConverter.PackageItemNameDiplayType.GradeNameCountLevel);
                break;
        }

        return result;
    }

    public string GetReadableRewardTGreadTxt(RewardType type, int value)
    {
        string result = string.Empty;
        // Only package types return a grade, and only when RewardGrade is non-empty, which is
        // exactly the case where GetReadableRewardTxt keeps the plain name.
        switch (type)
        {
            case RewardType.PackageItem:
                if (UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).RewardGrade != string.Empty)
                    result = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).RewardGrade;
                break;
            case RewardType.LevelPackageItem:
                if (UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, value).RewardGrade != string.Empty)
                    result = UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, value).RewardGrade;
                break;
        }
        return result;
    }

    void SelectItemScrollPosition(int idx)
    {
        // Scrolls only when the tab lies past the visible ones. With 3 visible, index 4 shifts the
        // strip by (5 - 3) = 2 cell widths, while indices 0 to 2 leave it as it is.
        if (m_showItemCount < idx + 1)
        {
            float posx = ((idx + 1) - m_showItemCount) * rewardsItemGrid.cellWidth;

            rewardsItemScrollView.transform.GetComponent<UIPanel>().clipOffset = new Vector2(posx, 0);
            // The panel's clip offset and the scroll view's position move in opposite directions,
            // so the content stays put while the visible window shifts.
            rewardsItemScrollView.transform.localPosition = new Vector3(-1 * posx, rewardsItemScrollView.transform.localPosition.y, rewardsItemScrollView.transform.localPosition.z);
        }
    }

    public void OnButtonSelected(int index)
    {
        selectIndex = index;

        // Selecting a tab rebuilds the reward list for that box.
        Invalidate();
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == exitButton.gameObject)
        {
            fadeOutEffect(0);
            return;
        }
    }

    public void ScrollViewEvent()
    {
        // The left arrow hides at either left-edge value and the right arrow at m_maxClipOffset;
        // Init checks different edge values for the initial state.
        if (rewardsItemScrollView.GetComponent<UIPanel>().clipOffset.x == m_minClipOffset
            || rewardsItemScrollView.GetComponent<UIPanel>().clipOffset.x == m_minClipOffset + 5)
        {
            arrowSprite[0].gameObject.SetActive(false);
        }
        else
        {
            arrowSprite[0].gameObject.SetActive(true);
        }

        if (rewardsItemScrollView.GetComponent<UIPanel>().clipOffset.x == m_maxClipOffset )
        {
            arrowSprite[1].gameObject.SetActive(false);
        }
        else
        {
            arrowSprite[1].gameObject.SetActive(true);
        }
    }
}
