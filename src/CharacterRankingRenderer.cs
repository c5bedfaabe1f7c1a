/*
 * Fills one ranking list row from CharacterData and, on click, passes the row's user ID to the
 * action supplied by the caller.
 */
using System;
using Assets.Script;
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

public class CharacterRankingRenderer : MonoBehaviour {
	public UserID m_userID;
	public UILabel m_rankingLabel;
	public UILabel m_characterInfoLabel;
	public UILabel m_stageLabel;
	public UILabel m_characterRecoardLabel;
	public UISprite m_iconSprite;
	public UIButton m_characterInfoButton;

	private Action<UserID> OnCharacterInfo;

	public void setData(CharacterData data, Action<UserID> clickEventAction) {
		m_userID = data.UserId;
		m_rankingLabel.text = data.Rangking.ToString();
		m_characterInfoButton.GetComponentInChildren<UILabel>().text = UIStringDatas.GetStringData(UIStringDatas.StringData.ShowInformation);
		m_characterInfoLabel.text = data.CharacterInfo;
		// A league of 0 or below shows the infinity tower floor with a floor suffix; otherwise the
		// row shows league icon text built from the league and rank.
		if (data.League <= 0) {
			m_stageLabel.text = data.InfinityTowerLevel + UIStringDatas.GetStringData(UIStringDatas.StringData.FloorNotice);
		}
		else {
			m_stageLabel.text = UIDefines.GetPVPLeagueIcon(data.League, data.Rangking);
		}
		m_characterRecoardLabel.text = data.Time;
		m_iconSprite.spriteName = data.IconURL;
		OnCharacterInfo = clickEventAction;
	}

	public void Dispose() {
		Destroy(gameObject);
	}

	/// <summary>
	/// Does nothing until setData has stored an action.
	/// </summary>
	void onMouseClickEvent(GameObject _value) {
		if (OnCharacterInfo != null) {
			OnCharacterInfo(m_userID);
		}

	}
}
