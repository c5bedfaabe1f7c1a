/*
 * One entry in a guild flag picker. SetData stores the entry's id, name, tab type and selection
 * callback, then loads the icon by name, updates the level lock and shows the selection mark when
 * the id equals the selected id. A click passes the id to the callback and shows the mark only if
 * the callback returns true. The lock appears only on the MARK tab while the guild's level is
 * below the lock level.
 */
using System;
using UnityEngine;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

/// <summary>
/// 길드 마크 선택 렌더러
/// </summary>
public class GuildFlagSelectRenderer : MonoBehaviour {
	#region instance field

	[SerializeField]
	GameObject	m_selectMark;
	[SerializeField]
	GameObject	m_levelLock;
	[SerializeField]
	UILabel		m_levleLockLabel;
	[SerializeField] // 아이콘
	UITextureLoaderFromAssetBundle m_icon;

	GuildFlagDialog.GUILD_FLAG_CHANGE_TYPE m_tabType;
	string m_name;
	int m_id;
	/// <summary>
	/// Called on click with m_id; only a true result marks this entry. The click path here never
	/// clears the mark.
	/// </summary>
	Func<int, bool> m_OnSelectRenderer;

	#endregion

	#region function

	// 데이터 셋
	public void SetData(int id, string name, int lockLevel, int selectID, GuildFlagDialog.GUILD_FLAG_CHANGE_TYPE useType, Func<int, bool> selectRendererEvent) {
		SetSelectRendererInfo(id, name, useType, selectRendererEvent);
		SetSelectRenderer(selectID, lockLevel);
	}

	public void SetData(int id, string name, int lockLevel, int selectID, GuildFlagDialog.GUILD_FLAG_CHANGE_TYPE useType, Func<int, bool> selectRendererEvent, AssetNameToAssetBundleMapper useMapper) {
		// The mapper is set before SetSelectRenderer sets the texture name, so the icon loads
		// through the given mapper.
		if (m_icon.m_assetBundleMapper != useMapper) {
			m_icon.m_assetBundleMapper = useMapper;
		}

		SetSelectRendererInfo(id, name, useType, selectRendererEvent);
		SetSelectRenderer(selectID, lockLevel);
	}

	// 잠금 레벨 셋
	public void SetLevelLock(int lockLevel) {
		if(m_tabType == GuildFlagDialog.GUILD_FLAG_CHANGE_TYPE.MARK) {
			GuildInfo guildData = Engine.Instance.GuildManager.myGuildInfo;
			// With guild level 3 and lockLevel 5, the label shows the guild-level text followed by
			// 5. At level 5 or higher, or on another tab, the lock is hidden below.
			if(guildData.GuildLevel.RawValue < lockLevel) {
				m_levleLockLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildLevel) + lockLevel.ToString();
				m_levelLock.gameObject.SetActive(true);
                return;
			}
		}

		m_levleLockLabel.text = string.Empty;
		m_levelLock.gameObject.SetActive(false);
	}

	// 선택 마크 셋
	public void SetSelectMark(bool isSelect) {
		m_selectMark.SetActive(isSelect);
	}

	// ID 가져오기
	public int GetID() { return m_id; }

	// 하이라이트 체크
	public void CheckSelectMark(int checkID) {

	}

	#region button function

	public void OnButtonClick(GameObject target) {
		// Clicks on an entry that is already marked are ignored, so the callback does not run
		// again.
		if (m_selectMark.gameObject.activeSelf) {
			return;
		}

		if (m_OnSelectRenderer != null && m_OnSelectRenderer(m_id)) {
			SetSelectMark(true);
		}
	}

	#endregion

	#endregion

	#region private method

	// 셀렉트 렌더러 정보 셋
	void SetSelectRendererInfo(int id, string name, GuildFlagDialog.GUILD_FLAG_CHANGE_TYPE useType, Func<int, bool> onSelectRenderer) {
		m_id = id;
		m_name = name;
		m_tabType = useType;
		m_OnSelectRenderer = onSelectRenderer;
	}

	// 셀렉트 렌더러 셋
	void SetSelectRenderer(int selectID, int lockLevel) {
		// The texture is set again only when the name changes.
		if (m_icon.assetName != m_name) {
			m_icon.SetTextureName(m_name);
		}
		SetLevelLock(lockLevel);
		SetSelectMark(m_id == selectID ? true : false);
	}

	#endregion
}
