/*
 * Dialog for a finished quest entry, showing the NPC texture and name, reward text, and category
 * and mission texts. SetData stores the entry and the receive callback, so it must run before any
 * click. Confirm hands the stored entry to the callback and then fades out, while exit only fades
 * out.
 */
using UnityEngine;
using System;

public class QuestCompleteDialog : DialogComponent
{
	public UITextureLoaderFromAssetBundle m_npcTexture;
	public UILabel m_npcName;
	public UILabel m_npcDesc;

	public UILabel m_questCategoryTitleLabel;
	public UILabel m_questCategoryDescLabel;

	public UILabel m_questDataTitle;
	public UILabel m_questDataDesc;

	public UILabel m_buttonLabel;
	public UIButton m_confirmButton;
	public UIButton m_exitButton;

	private Action<ServerLibrary.Packets.MissionQuestBookInfo> OnClickEvent;
	private ServerLibrary.Packets.MissionQuestBookInfo m_selectedInfo;

	public void SetData(ServerLibrary.Packets.MissionQuestBookInfo info, Action<ServerLibrary.Packets.MissionQuestBookInfo> onRecieve) 
	{
 		m_buttonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveReward);
		m_selectedInfo = info;

		m_npcTexture.SetTextureName(info.NpcID);
		m_npcName.text = info.NpcName;
		m_npcDesc.text = info.RewardText;

		// Puts the category and the localized clear-state text together inside one pair of
		// brackets, with no separator.
		m_questCategoryTitleLabel.text = string.Format("[{0}{1}]", info.QuestBookCategory, UIStringDatas.GetStringData(UIStringDatas.StringData.QuestClearState));
		m_questCategoryDescLabel.text = info.MissionName;

		m_questDataTitle.text = string.Format("[{0}]", UIStringDatas.GetStringData(UIStringDatas.StringData.QuestClearState));
		m_questDataDesc.text = info.MissionDesc;

		// The callback may be null, and OnButtonClick checks for that before calling it.
		OnClickEvent = onRecieve;
	}

	public void OnButtonClick(GameObject target)
	{
	    // Compares the clicked object with each button's object. Any other target does nothing.
	    if (target == m_confirmButton.gameObject)
	    {
			if(OnClickEvent != null)
				OnClickEvent(m_selectedInfo);
			
			fadeOutEffect(0);
		}
		else if (target == m_exitButton.gameObject)
		{

			fadeOutEffect(0);
		}
	}
}
