/*
 * Fills one raid reward card for one player. SetData sets the reward or no-reward state, the AI
 * and self markers, the participation label, the class, rank and level text, and the bonus note
 * shown only on the top card. GetAttach exposes the anchor where the dialog later places the
 * reward item.
 */
using ServerLibrary.Packets;
using Assets.Script.Engine;
using UnityEngine;
using Assets.Script.Common;

public class RaidRewardRenderer : MonoBehaviour
{
	[SerializeField]
	private GameObject m_inventoryItemPos;

	[SerializeField]
	private GameObject m_noRewardItem;

	[SerializeField]
	private UISprite m_classImage;

	[SerializeField]
	private UILabel m_rankLabel;

	[SerializeField]
	private UILabel m_levelNameLabel;

	[SerializeField]
	private UILabel m_noRewardedItemLabel;

	[SerializeField]
	private GameObject m_mine;

	[SerializeField]
	private GameObject m_ai;

	[SerializeField]
	private UILabel m_joinLabel;

	[SerializeField]
	private UILabel m_firstRewardInfo;

	public void SetData(bool rewardedItem, MultiBattleRewardData rewardInfo, int nContribution, int ranking)
	{
		m_noRewardItem.SetActive(!rewardedItem);
		// The AI-specific no-reward text is used only for AI players who are not the local player.
		m_noRewardedItemLabel.text = ((!rewardInfo.IsMyself && rewardInfo.IsAIPlayer) ? UIStringDatas.GetStringData(UIStringDatas.StringData.NoRewardAI) : UIStringDatas.GetStringData(UIStringDatas.StringData.NoReward));
		m_mine.SetActive(rewardInfo.IsMyself);
		m_ai.SetActive(!rewardInfo.IsMyself && rewardInfo.IsAIPlayer);
		// The participation value is the contribution count in EliteRaid and DamagePercent
		// otherwise. The no-reward AI branch floors DamagePercent at 0 but passes the contribution
		// through as it is. The last branch clamps whichever value it picked to 0 and uses the F
		// string instead of the S string.
		if (rewardedItem)
		{
			if (Engine.Instance.CombatType == CombatType.EliteRaid)
			{
				m_joinLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RaidResultJoinPercentS, nContribution);
			}
			else
			{
				m_joinLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RaidResultJoinPercentS, rewardInfo.DamagePercent);
			}
		}
		else if (rewardInfo.IsAIPlayer)
		{
			int joinPercent = (rewardInfo.DamagePercent > 0) ? rewardInfo.DamagePercent : 0;
			if (Engine.Instance.CombatType == CombatType.EliteRaid)
			{
				joinPercent = nContribution;
			}
			m_joinLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RaidResultJoinPercentS, joinPercent);
		}
		else
		{
			int joinPercent = (Engine.Instance.CombatType == CombatType.EliteRaid) ? nContribution : rewardInfo.DamagePercent;
			if (joinPercent < 0)
			{
				joinPercent = 0;
			}
			m_joinLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RaidResultJoinPercentF, joinPercent);
		}
		// Every child of the no-reward item that has a UISprite is tinted with RGB (0, 1, 1).
		if (m_noRewardItem.activeSelf)
		{
			foreach (Transform item in m_noRewardItem.transform)
			{
				if (item.GetComponent<UISprite>() != null)
				{
					item.GetComponent<UISprite>().color = new Color(0f, 1f, 1f);
				}
			}
		}
		CreatureScript creatureScript = Engine.Instance.CreatureRepository.Get(rewardInfo.NetID);
		// If the creature is not found, the class icon, rank and level labels keep whatever they
		// showed before.
		if (creatureScript != null)
		{
			m_classImage.spriteName = ClassIdToIconURL(creatureScript.ClassID);
			m_rankLabel.text = rewardInfo.Rank + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking);
			m_levelNameLabel.text = Util.MakeReadableLevel(creatureScript.Stat.Level) + "\n" + creatureScript.Name;
		}
		// ranking is the entry's position in the dialog's list, so only the card at position 0
		// shows the bonus percentage, and only when that player is not an AI.
		if (ranking == 0 && !rewardInfo.IsAIPlayer)
		{
			m_firstRewardInfo.gameObject.SetActive(true);
			m_firstRewardInfo.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RaidGoldUp) + LocalFormulaTable.Get(LocalFormulaDataTitle.RaldFirstPlayerRewardPercent)
				.Value + "%";
		}
		else
		{
			m_firstRewardInfo.gameObject.SetActive(false);
		}
	}

	public Transform GetAttach()
	{
		return m_inventoryItemPos.transform;
	}

	private string ClassIdToIconURL(int classId)
	{
		// Only class IDs 0, 1 and 2 have an icon; any other ID gives an empty sprite name.
		if (classId == 0)
		{
			return "Warrior_small";
		}
		if (classId == 1)
		{
			return "Mage_small";
		}
		if (classId == 2)
		{
			return "SwordMaster_small";
		}
		return string.Empty;
	}
}
