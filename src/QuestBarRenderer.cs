/*
 * Shows one quest-book entry: a title prefixed with a localized completion tag, a colored
 * description, a reward count and a reward icon. SetData stores the entry and the dialog callback.
 * On a button click, the callback receives the entry's ID and OnSuccessReward, which relabels and
 * disables the button.
 */
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using Assets.Script.Common;

using Assets.Script.Common;

public class QuestBarRenderer : MonoBehaviour 
{
    public UILabel titleLabel;
    public UILabel descLabel;
    public UILabel rewardLabel;
    public UILabel rewardButtonLabel;
    public UIButton rewardButton;  
    public UITextureLoaderFromAssetBundle rewardIcon;

    private ServerLibrary.Packets.MissionQuestBookInfo m_questInfo;

    private Action<int,Action> m_onOpenQuestDialog; 

    public void SetData(ServerLibrary.Packets.MissionQuestBookInfo questInfo, Action<int, Action> onOpenQuestDialog)
    {
        m_questInfo = questInfo;
        m_onOpenQuestDialog = onOpenQuestDialog;
        titleLabel.text = string.Format("[{0}] ", UIStringDatas.GetStringData(UIStringDatas.StringData.QuestBookComplete))+ questInfo.MissionName;
        // NGUI color markup wraps the description, and [-] closes the color.
        descLabel.text = string.Format("[7CB0DFFF]- {0}[-]", questInfo.MissionDesc);

        int value = 0;
        // Only PackageItem rewards show a count, taken from the package table's DisplayCount.
        // Every other type leaves value at 0.
        if (questInfo.RewardType == RewardType.PackageItem)
        {
            value = PackageItemTable.Get(questInfo.RewardValue).DisplayCount;
        }
        // A value of 0 gives an empty label, and 5 gives "x5".
        rewardLabel.text = value == 0 ? string.Empty : "x" + value; 
        rewardButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.QuestReceiveReward);

        rewardIcon.SetTextureName(UIUnitConverter.MissionRewardTypeToIcon(questInfo.RewardType, questInfo.RewardValue)); 
    }

    public void OnOpenQuestbook()
    {
        // There is no callback until SetData has run.
        if(m_onOpenQuestDialog != null)
            m_onOpenQuestDialog(m_questInfo.ID, OnSuccessReward);
    }

	/// <summary>
	/// Disabling the button keeps this bar from sending a second claim.
	/// </summary>
	void OnSuccessReward()
	{
        rewardButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.QuestRwardComplete);
        rewardButton.isEnabled = false; 
	}
}
