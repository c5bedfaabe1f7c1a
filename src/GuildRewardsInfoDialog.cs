/*
 * Fills a guild attendance-reward dialog that has one toggle button per attendance tier and a grid
 * listing the rewards of the selected tier. On Start the info label is set, and Initialize labels
 * each tier button from GuildAttendRewardTable and checks the tier matching the guild's last-day
 * attendee count. Checking a toggle calls OnToggleSelected, which runs Invalidate to resize the
 * grid to the tier's reward count and fill each row. Invalidate reads the selection back from the
 * toggles, so the buttons array order must match the table's tier indices.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
using System;
using Assets.Script;
using ServerLibrary.Packets.Guild;
using Assets.Script.Common;


public class GuildRewardsInfoDialog : DialogComponent
{
    public UIButton exitButton;
	public UILabel informationLabel;

    public UIContainerProxy[] buttons;
    public UIGrid rewardsList;

    protected override void Start()
    {
        base.Start();

		informationLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildRewardInfoStr);
        Initialize();
    }

    private void Initialize()
    {
		int selectedRewardsButtonIndex = 0;

		GuildInfo guildInfo;

		if( Assets.Script.Engine.Engine.Instance.GuildManager.GetMyGuildInfo( out guildInfo ) == true )
		{
			// Mathf.Max clamps a negative lookup result to 0, so for example a result of -1 still
			// checks the first tier button.
			selectedRewardsButtonIndex = Mathf.Max(0, GuildManager.GetGuildRewardIndexByAttendedUserCount(guildInfo.GuildLastDayUserCount));
		}
        // Button ix is labelled from reward-table tier ix, so the table needs an entry for every
        // button index.
        for (int ix = 0; ix < buttons.Length; ++ix)
        {

            GuildAttendRewardTable.GuildAttendRewardInfo GAAinfo = GuildAttendRewardTable.GetGuildAttendRewardInfo(ix);
            UIContainerProxy item = buttons[ix];

			item.SetText(0, GAAinfo.Name );

			item.SetText(1, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogAttendTitle) );
 
			item.SetText(2, UIStringDatas.GetStringData(UIStringDatas.StringData.CountPeopleValue, GAAinfo.Min, GAAinfo.Max) );

			// Exactly one button is checked here, the one at selectedRewardsButtonIndex, and that
			// selection is what Invalidate later reads.
			item.toggle.value = selectedRewardsButtonIndex == ix;
        }
    }

    private void Invalidate()
    {

		int rewardlistType = GetSelectedRewardsButtonIndex();

		List<GuildAttendRewardList> RewardList =GuildAttendRewardTable.GetGuildAttendRewardsListinfo(rewardlistType);

		int rewardListCount = GuildAttendRewardTable.ListCount(rewardlistType);

		List<Transform> tfList = rewardsList.GetChildList();

		// The grid is grown by cloning its first child under the same parent, so at least one
		// template row must exist.
		if (tfList.Count < rewardListCount)
		{
			Transform last = tfList[0];
			for (int i = tfList.Count; i < rewardListCount; i++)
			{	
				NGUITools.AddChild(last.parent.gameObject, last.gameObject);
			}
		}
		else if (tfList.Count > rewardListCount)
		{
			// Surplus rows are destroyed from the end backwards, which keeps the rows in front in
			// place.
			for (int i = tfList.Count - 1; i >= rewardListCount; i--)
			{
				GameObject.Destroy(tfList[i].gameObject);
			}
		}
		// Unity's Destroy takes effect only at the end of the frame, so this list can still
		// contain the removed rows, and the i < rewardListCount check below skips them.
		tfList = rewardsList.GetChildList();

		for (int i = 0; i < tfList.Count; ++i)
		{
			if(i < rewardListCount)
			{
				UIContainerProxy item = tfList[i].GetComponent<UIContainerProxy>();
				if (item != null)
				{
					if(!string.IsNullOrEmpty(RewardList[i].iconName))
						item.SetTextureName(RewardList[i].iconName);
					else
						item.SetTextureName(string.Empty);

					string grade =  GetReadableRewardTGreadTxt(RewardList[i].rewardType, RewardList[i].rewardValue);
					
					item.SetText(0,GetReadableRewardTxt(RewardList[i].rewardType, RewardList[i].rewardValue));
					// Gem, Gold and Ticket rewards get no grade text and a None-grade frame line;
					// every other type is looked up as a package item and shown with its grade
					// colour and grade line.
					if(RewardList[i].rewardType != GuildAttendRewardType.Gem &&
					   RewardList[i].rewardType != GuildAttendRewardType.Gold && 
					   RewardList[i].rewardType != GuildAttendRewardType.Ticket)
					{
						item.SetText(1, UIDefines.ItemGradeToColorCode(PackageItemTable.Get(RewardList[i].rewardValue).GradeType, ItemCategory.Equip) + grade);
						item.SetSpriteName(0, Util.GetPackageItemLineSpriteName(PackageItemTable.Get(RewardList[i].rewardValue).GradeType));
					}
					else
					{
						item.SetText(1, string.Empty);
						item.SetSpriteName(0, Util.GetPackageItemLineSpriteName(Assets.Script.Engine.GradeType.None));
					}
			
				}
			}
		}

		rewardsList.Reposition();
    }

	/// <summary>
	/// For Ticket, Gold and Gem, formats the count into the matching string; for PackageItem, uses
	/// the item name, or the grade-name-count-level format when no reward grade is set; any other
	/// type gives an empty string.
	/// </summary>
	public string GetReadableRewardTxt(GuildAttendRewardType type, int value) 
	{
		string str = string.Empty;
		
		switch(type)
		{		
		case GuildAttendRewardType.Ticket:
			str= UIStringDatas.GetStringData(UIStringDatas.StringData.PlayTicketCountIndex, value).ToString();
			break;
		case GuildAttendRewardType.Gold:
			str= UIStringDatas.GetStringData(UIStringDatas.StringData.GoldCountIndex, value).ToString();
			break;
		case GuildAttendRewardType.Gem:
			str= UIStringDatas.GetStringData(UIStringDatas.StringData.GemCountIndex, value).ToString();
			
			break;
		case GuildAttendRewardType.PackageItem:

			str = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).Name;				
			if(UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).RewardGrade == string.Empty) 
			{
				UIUnitConverter.PackageItemDisplayData DisplayData = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value);
				str = DisplayData.MakeString(UIUnitConverter.PackageItemNameDiplayType.GradeNameCountLevel);
			}	
			break;
		}
		return str;
	}
	
	/// <summary>
	/// Only a PackageItem with a non-empty RewardGrade produces text; every other case returns an
	/// empty string, which Invalidate then shows after the colour code.
	/// </summary>
	public  string GetReadableRewardTGreadTxt(GuildAttendRewardType type, int value) 
	{
		string grade = string.Empty;
		
		switch(type)
		{
		case GuildAttendRewardType.PackageItem:
			if(UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).RewardGrade != string.Empty) 
			{
				grade = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).RewardGrade;
			}	
			break;			
		}
		
		return grade;
		
	}


    /// <summary>
    /// Returns the first checked button, or 0 when none is checked.
    /// </summary>
    private int GetSelectedRewardsButtonIndex()
    {
        for (int ix = 0; ix < buttons.Length; ++ix)
        {
            if (buttons[ix].toggle.value == true)
            {
                return ix;
            }
        }
        return 0;
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == exitButton.gameObject)
        {
            this.fadeOutEffect(0.0f);
        }
    }

    /// <summary>
    /// Only a toggle turning on rebuilds the grid, so the matching turn-off event of the previously
    /// selected toggle does no work.
    /// </summary>
    public void OnToggleSelected(GameObject target)
    {
        UIToggle toggle = target.GetComponent<UIToggle>();
        if (toggle.value == true)
        {
            Invalidate();
        }
    }
}
