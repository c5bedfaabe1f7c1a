/*
 * Shows a new-user attendance event as a scrolling list. SetData creates one NewUserEventRenderer
 * per reward entry under the grid and builds its display data from the table that matches the
 * product type; common packages pass their table info instead. It then marks attended days as
 * complete, gives the latest day the reward state, repositions the grid and scrolls toward the
 * current day once enough days are attended.
 */
using System.Collections.Generic;
using UnityEngine;

using ServerLibrary.Packets;
using Assets.Script.Common;

public class AttendNewUserEventDialog : DialogComponent
{
    /// <summary>
    /// Passed to the renderers' UpdateData; this dialog only uses COMPLETE and REWARD.
    /// </summary>
    public enum RewardState
    {
        NONE = 0,
        REWARD = 1,
        COMPLETE = 2,
    }

    [SerializeField]
    UITextureLoaderFromAssetBundle m_backGroundTexture;
    
    [SerializeField]
    UILabel m_titleDataLabel;
    
    [SerializeField]
    UILabel m_subTitleDataLabel;
    
    [SerializeField]
    UILabel m_touchScreenLabel;
    
    [SerializeField]
    UILabel m_attendInfoLabel;

    [SerializeField]
    UIScrollView m_scrollViewPanel;

    [SerializeField]
    UIWrapContentEx m_wrapContentEx;

    [SerializeField]
    UIGrid m_scrollViewGrid;

    [SerializeField]
    NewUserEventRenderer m_newUserEventRenderer;

    /// <summary>
    /// Renderers are appended in reward order, so the list index equals the day index minus one.
    /// </summary>
    List<NewUserEventRenderer> m_eventAttendInfoList = new List<NewUserEventRenderer>();
    /// <summary>
    /// The number of attended days at which the list starts scrolling toward the current day.
    /// </summary>
    public int m_showRendererCount = 4;

    protected override void Start()
    {
        base.Start();
    }

    public void SetData(AuthorizeConfirmPacket.AttendInfo info)
    {
        EventAttendTitleInfo dataStringId = AttendTable.GetEventInfoTitle(info.EventRewardTableID);
        m_titleDataLabel.text = dataStringId.m_title;
        m_subTitleDataLabel.text = dataStringId.m_subTitle;
        m_backGroundTexture.SetTextureName(dataStringId.m_backGroundURL);

        EventAttendInfo[] valueInfos = AttendTable.GetEventInfos(info.EventRewardTableID);
        
        for (int index = 0; index < valueInfos.Length; index++)
        {
            var renderer = Instantiate(m_newUserEventRenderer) as NewUserEventRenderer;
            // Parented under the grid with local position and scale reset, so Reposition can lay
            // the copies out uniformly.
            renderer.transform.parent = m_scrollViewGrid.transform;
            renderer.transform.localPosition = Vector3.zero;
            renderer.transform.localScale = Vector3.one;
            renderer.name = "NewUserEventRenderer" + index;

            m_eventAttendInfoList.Add(renderer);

            // Starts as an empty placeholder, which each branch below overwrites for its own
            // product type.
            NewUserEventRenderer.NewUserRewardInfo newUserRewardInfo = new NewUserEventRenderer.NewUserRewardInfo(string.Empty, string.Empty, string.Empty, 0, 0, ProductType.ItemBox);

            // Computed for every entry, but only the accessory and rune branches use its grade
            // text.
            UIUnitConverter.PackageItemDisplayData displayData =
                UIUnitConverter.ProductTypeToString(valueInfos[index].ProductType, valueInfos[index].RewardValue);
           
            if (valueInfos[index].ProductType == ProductType.PackageCommon)
            {
                PackageCommonInfo commonInfo = PackageCommonTable.GetInfo(valueInfos[index].RewardValue);

                // Common packages pass the table info directly and no reward info.
                renderer.SetData(commonInfo, null, index);
            }
            else if (valueInfos[index].ProductType == ProductType.SelectedItem)
            {
                newUserRewardInfo.Type = ProductType.SelectedItem;
                newUserRewardInfo.ItemValue = valueInfos[index].RewardValue;
                newUserRewardInfo.Count = 1;
                newUserRewardInfo.IconURL = SelectedItemTable.Get(valueInfos[index].RewardValue).m_iconID;
                newUserRewardInfo.ItemName = SelectedItemTable.Get(valueInfos[index].RewardValue).m_uiDisplayName;
                newUserRewardInfo.ItemGradName = SelectedItemTable.Get(valueInfos[index].RewardValue).m_uiDisplayGrade;

                renderer.SetData(null, newUserRewardInfo, index);
            }
            else if(valueInfos[index].ProductType == ProductType.PackageItem)
            {
                newUserRewardInfo.Type = ProductType.PackageItem;
                newUserRewardInfo.ItemValue = valueInfos[index].RewardValue;
                // A display count of 0 is shown as 1.
                int count = PackageItemTable.Get(valueInfos[index].RewardValue).DisplayCount == 0 ? 1 : PackageItemTable.Get(valueInfos[index].RewardValue).DisplayCount;
                newUserRewardInfo.Count = count;
                newUserRewardInfo.IconURL = PackageItemTable.Get(valueInfos[index].RewardValue).IconURL;
                newUserRewardInfo.ItemName = PackageItemTable.Get(valueInfos[index].RewardValue).UIDiaplayName;
                newUserRewardInfo.ItemGradName = PackageItemTable.Get(valueInfos[index].RewardValue).DisplayGrade;

                renderer.SetData(null, newUserRewardInfo, index);
            }
            else if (valueInfos[index].ProductType == ProductType.LevelPackageItem)
            {
                newUserRewardInfo.Type = ProductType.LevelPackageItem;
                newUserRewardInfo.ItemValue = valueInfos[index].RewardValue;
                newUserRewardInfo.Count = 1;
                newUserRewardInfo.IconURL = LevelPackageItemTable.Get(valueInfos[index].RewardValue).IconURL;
                newUserRewardInfo.ItemName = LevelPackageItemTable.Get(valueInfos[index].RewardValue).Name;
                newUserRewardInfo.ItemGradName = LevelPackageItemTable.Get(valueInfos[index].RewardValue).DisplayGrade;

                renderer.SetData(null, newUserRewardInfo, index);
            }
            else if (valueInfos[index].ProductType == ProductType.AccessoriesSelect)
            {
                newUserRewardInfo.Type = ProductType.AccessoriesSelect;
                newUserRewardInfo.ItemValue = valueInfos[index].RewardValue;
                newUserRewardInfo.Count = 1;
                newUserRewardInfo.IconURL = AccessoriesSelectTable.Get(valueInfos[index].RewardValue).Icon_ID;
                newUserRewardInfo.ItemName = AccessoriesSelectTable.Get(valueInfos[index].RewardValue).Desc;
                newUserRewardInfo.ItemGradName = displayData.DisplayGrade;

                renderer.SetData(null, newUserRewardInfo, index);
            }
            else if (valueInfos[index].ProductType == ProductType.SelectedRune)
            {
                newUserRewardInfo.Type = ProductType.SelectedRune;
                newUserRewardInfo.ItemValue = valueInfos[index].RewardValue;
                newUserRewardInfo.Count = 1;
                newUserRewardInfo.IconURL = SelectedRuneTable.Get(valueInfos[index].RewardValue).m_iconID;
                newUserRewardInfo.ItemName = SelectedRuneTable.Get(valueInfos[index].RewardValue).m_desc;
                newUserRewardInfo.ItemGradName = displayData.DisplayGrade;

                renderer.SetData(null, newUserRewardInfo, index);
            }
            else
            {
                newUserRewardInfo.Type = valueInfos[index].ProductType;
                newUserRewardInfo.ItemValue = valueInfos[index].RewardValue;
                newUserRewardInfo.IconURL = UIUnitConverter.ProductTypeToIcon(valueInfos[index].ProductType, valueInfos[index].RewardValue);
                newUserRewardInfo.ItemName = UIUnitConverter.ProductTypeToString(valueInfos[index].ProductType, valueInfos[index].RewardValue).Name;
                newUserRewardInfo.ItemGradName = UIUnitConverter.ProductTypeToString(valueInfos[index].ProductType, valueInfos[index].RewardValue).DisplayGrade;
                // Other types take the name, grade and count from the converter's display data.
                newUserRewardInfo.Count = UIUnitConverter.ProductTypeToString(valueInfos[index].ProductType, valueInfos[index].RewardValue).RewardCount;

                renderer.SetData(null, newUserRewardInfo, index);
            }
        }

        // With AttendCount 3, renderers 0 and 1 become COMPLETE, and renderer 2 gets COMPLETE and
        // then REWARD.
        for (int index = 0; index < m_eventAttendInfoList.Count; index++)
        {
            if(index < info.AttendCount)
            {
                m_eventAttendInfoList[index].UpdateData(RewardState.COMPLETE);
                if(index == info.AttendCount - 1)
                {
                    m_eventAttendInfoList[index].UpdateData(RewardState.REWARD);
                }
            }
        }

        // Repositions after all renderers exist and their states are set, before the scroll amount
        // is applied.
        m_scrollViewGrid.Reposition();
        if (info.AttendCount >= m_showRendererCount)
        {
            // Decimal division keeps the fraction; for example, 5 attended days out of 10 gives a
            // vertical drag amount of 0.5.
            float current = (float)(info.AttendCount / (decimal)m_eventAttendInfoList.Count);
            m_scrollViewPanel.SetDragAmount(0f, current, false);
        }
    }

    public void OnButtonClick(GameObject target)
    {
        fadeOutEffect();
    }
}
