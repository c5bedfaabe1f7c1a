/*
 * Fills one map card in a selection list: thumbnail by map ID, title, a requirement line, a lock
 * overlay and a join button that reports the card's index. The three SetData overloads cover
 * gating by a previously cleared map, raid gating by level, and plain level gating, and each
 * stores the index and callback used by OnButtonClick. In the first and third overloads, the card
 * at index 3 is also locked while a formula-table value is below 1.
 */
using System;
using UnityEngine;
using Engine = Assets.Script.Engine;
using ServerLibrary.Packets;
using Assets.Script.Common;

using Assets.Script.Common;

public class RaidRenderer : MonoBehaviour {

	public UILabel m_titleLabel;

	public UILabel m_limitLevelLabel;
	public UILabel m_buttonLabel;
	public UILabel m_lockSpriteRequireLabel;

	public UITextureLoaderFromAssetBundle m_mapThumbnailTexture;

	public UIButton m_joinButton;

	public GameObject m_lockObject;

	public UIButtonIdentifier m_identifier;

	/// <summary>
	/// Set by each SetData overload, so clicks do nothing until one has run.
	/// </summary>
	Action<int> OnClick;
	int m_selectedIndex;

	public void SetData(MapTable.MapInfo value, int index, bool requireClearMap, Action<int> onClick, bool isRaid = false)
	{
		// A previous map of -1 means no prerequisite, so the no-limit text is shown instead of the
		// open condition.
		string requireMapLabel = value.PreviousMap == -1 ? UIStringDatas.GetStringData(UIStringDatas.StringData.NoLimitLevel) : GetRequireClearMapString(value);
		bool showReqMap = requireClearMap;

		m_mapThumbnailTexture.SetTextureName(value.ID.RawValue.ToString());

		m_titleLabel.text = value.DisplayName;
		m_limitLevelLabel.text = "[C1A48A]" + requireMapLabel;
		m_joinButton.isEnabled = value.RequireLevel <= Engine.Engine.Instance.PlayerInfo.Level.RawValue;

		m_selectedIndex = index;

		m_buttonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Join);

		if (showReqMap == false)
		{
			// Shown only on the lock overlay. Without a previous map, the card reads as not
			// playable.
			m_lockSpriteRequireLabel.text = value.PreviousMap != -1 ? GetRequireClearMapString(value) : UIStringDatas.GetStringData(UIStringDatas.StringData.PlayImpossible);
		}

		if(index == 3)
		{
			if(LocalFormulaTable.Get(LocalFormulaDataTitle.InfinityTowerReward3OpenCheck).Value < 1)
			{
				m_lockSpriteRequireLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectDayDungeonLock);
				showReqMap = false;
			}
		}

		m_lockObject.SetActive(!showReqMap);
		// Replaces the level check above. With a previous map the button is always enabled, and
		// otherwise it follows requireClearMap and the index 3 rule.
		m_joinButton.isEnabled = value.PreviousMap != -1 ? true : showReqMap;
		OnClick = onClick;
	}

    public void SetData(MapTable.MapInfo value, int index, Action<int> onClick, bool isRaid = false)
    {
        if (isRaid)
        {
            // A required level of -1 keeps the raid locked at any player level. Otherwise a
            // requirement of 30 unlocks at player level 30 or higher.
            bool unlock = value.RequireLevel == -1 ? false : value.RequireLevel <= Engine.Engine.Instance.PlayerInfo.Level.RawValue;

            m_mapThumbnailTexture.SetTextureName(value.ID.RawValue.ToString());

            m_titleLabel.text = value.DisplayName;
            m_limitLevelLabel.text = unlock
                ? "[C1A48A]" + UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTowerPossibleToEnter)
                : "[FF0000]" + UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTowerImpossibleToEnter);
            m_joinButton.isEnabled = value.RequireLevel <= Engine.Engine.Instance.PlayerInfo.Level.RawValue;

            m_selectedIndex = index;

            m_buttonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Join);

            m_lockObject.SetActive(!unlock);
            if (!unlock)
            {
                // Locked raids show the level requirement, or the day-dungeon lock text when the
                // level is -1. The title is replaced by the lock caption.
                m_lockSpriteRequireLabel.text = value.RequireLevel != -1 ? UIStringDatas.GetStringData(UIStringDatas.StringData.LimitLevel) + Util.MakeReadableLevel(value.RequireLevel) : UIStringDatas.GetStringData(UIStringDatas.StringData.SelectDayDungeonLock);
                m_titleLabel.text = " [FFE08C]" + UIStringDatas.GetStringData(UIStringDatas.StringData.SetLockDungeonLabel) + "[-]";
            }
            OnClick = onClick;
            return;
        }

		// Levels 0 and -1 both read as no limit here, though only -1 forces show to false
		// outright.
		string requireLevelLabel = (value.RequireLevel == 0 || value.RequireLevel == -1) ? UIStringDatas.GetStringData(UIStringDatas.StringData.NoLimitLevel) :
			UIStringDatas.GetStringData(UIStringDatas.StringData.LimitLevel) + Util.MakeReadableLevel(value.RequireLevel);

		bool show = value.RequireLevel == -1 ? false : value.RequireLevel <= Engine.Engine.Instance.PlayerInfo.Level.RawValue;

		m_mapThumbnailTexture.SetTextureName(value.ID.RawValue.ToString());

		m_titleLabel.text = value.DisplayName;
		m_limitLevelLabel.text = "[C1A48A]" + requireLevelLabel;
		m_joinButton.isEnabled = value.RequireLevel <= Engine.Engine.Instance.PlayerInfo.Level.RawValue;

		m_selectedIndex = index;

		m_buttonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Join);

		if (!show)
		{
			m_lockSpriteRequireLabel.text = value.RequireLevel != -1 ? UIStringDatas.GetStringData(UIStringDatas.StringData.LimitLevel) + Util.MakeReadableLevel(value.RequireLevel) : UIStringDatas.GetStringData(UIStringDatas.StringData.PlayImpossible);
		}

		if (index == 3)
		{
			if (LocalFormulaTable.Get(LocalFormulaDataTitle.InfinityTowerReward3OpenCheck).Value < 1)
			{
				m_lockSpriteRequireLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectDayDungeonLock);
				show = false;
			}
		}

		m_lockObject.SetActive(!show);
		// This final assignment replaces the level check above, so the button is enabled for any
		// required level except -1.
		m_joinButton.isEnabled = (value.RequireLevel == -1) ? false : true;

		OnClick = onClick;
	}

	string GetRequireClearMapString(MapTable.MapInfo mapInfo)
	{
		// Builds "dungeon-name level-text map-name" for the previous map and inserts it into the
		// open-condition text.
		MapTable.MapInfo prevMapInfo = MapTable.Get(new MapID(mapInfo.PreviousMap));
		string prevMapString = string.Format("{0} {1}{2}", UIUnitConverter.GetDungeonNameString(prevMapInfo.CombatType, prevMapInfo.MapType),
			UIUnitConverter.GetMapLevelString(prevMapInfo.Key.MapLevel), prevMapInfo.DisplayName);

		prevMapString = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.MapOpenCondition), prevMapString);
		return prevMapString;
	}

	public void SetData(int i)
	{
		// Only changes the title, and the other labels and the callback stay as they were.
		m_titleLabel.text = String.Format("L {0}", i);
	}

	public void OnButtonClick()
	{
		if (OnClick != null)
		{
			OnClick(m_selectedIndex);
		}
	}
}
