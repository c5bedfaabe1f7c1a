/*
 * One mode button in the challenge menu. SetData records the button's index and title and shows or
 * hides a beta badge child. The owner then calls one of LevelLimitLock, MapClearLimitLock or
 * DisableLock to choose between an open look and a locked look with condition text. A click
 * reports the stored index through OnClick.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class ChallengeModeRenderer : MonoBehaviour
{
	public UITextureLoaderFromAssetBundle m_iconImage;
	public UISprite m_rewardIcon;
	public UILabel m_titleLabel;

	public UISprite m_lockIcon;

	public GameObject m_lockContainer;
	public UILabel m_lockTitleLabel;
	public UILabel m_requireLevelLabel;
	public GameObject m_eventContainer;

	Transform m_betaMark;

    public GameObject m_UpdateLockContainer;

	public System.Action<int> OnClick;

	int m_selectedIndex;

	public void SetData(int index, string rewardIconURL, string title)
	{
		m_selectedIndex = index;
		// The same title appears on the open label and on the locked overlay.
		m_titleLabel.text = m_lockTitleLabel.text = title;

		// Found by the child name "BetaLabel"; it may be absent, which is why it is null-checked
		// here and in DisableLock.
		m_betaMark = transform.FindChild("BetaLabel");

		// On the iOS review server type the beta badge is hidden.
		bool isIOSReview = Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview;

        if (m_betaMark != null)
            m_betaMark.gameObject.SetActive(!isIOSReview);
	}

	public void LevelLimitLock(int value)
	{
		// Open when the required level is at most the player's level; for example a requirement of
		// 30 is open at level 35.
		bool isActivation = value <= Engine.Instance.PlayerInfo.Level.RawValue;

		m_titleLabel.gameObject.SetActive(isActivation);
		// A locked button hides its icon by setting alpha to 0, not by deactivating the icon's
		// object.
		m_iconImage.GetTexture().alpha = isActivation == true ? 1 : 0;

		m_lockContainer.SetActive(!isActivation);

		if (isActivation == false)
        {
            string lockConditionStr = string.Empty;

            // Requirements above 70 are shown as a GurdianClass level counted from 70: 75 shows
            // that string, then "Lv.5" and the open text. A requirement of 30 shows "Lv.30" and
            // the open text.
            if (value > 70)
            {
                int addValue = value - 70;
                lockConditionStr = UIStringDatas.GetStringData(UIStringDatas.StringData.GurdianClass) + "Lv." + addValue + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.OpenText);
            }
            else
            {
                lockConditionStr = "Lv." + value + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.OpenText);
            }
            m_requireLevelLabel.text = lockConditionStr;
        }
		else
        {
			// When open, the event container is moved to where the requirement label sits.
			m_eventContainer.transform.position = m_requireLevelLabel.gameObject.transform.position;
        }
	}

    public void MapClearLimitLock(MapTable.MapInfo mapInfo)
	{
        // A null map means unlocked, matching what ChallengeDialog's RequireMapClearChecker
        // returns for a cleared prerequisite.
        bool isActivation = mapInfo == null;

        MapTable.MapInfo clearmapInfo = null;
        if(mapInfo!= null)
            clearmapInfo = MapTable.Get(new MapID(mapInfo.PreviousMap));

		m_titleLabel.gameObject.SetActive(isActivation);
		m_iconImage.GetTexture().alpha = isActivation == true ? 1 : 0;

		m_lockContainer.SetActive(!isActivation);

		if (isActivation == false)
        {
            string mapConditionStr = string.Empty;

            // If the prerequisite map is not found in MapTable, the locked button shows an empty
            // condition.
            if (!isActivation && clearmapInfo != null)
            {
                mapConditionStr = UIUnitConverter.GetDungeonNameString(clearmapInfo.CombatType, clearmapInfo.MapType) + " "
                                + UIUnitConverter.GetMapLevelString(clearmapInfo.Key.MapLevel) + clearmapInfo.DisplayName;

                mapConditionStr = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.MapOpenCondition), mapConditionStr);
            }
            m_requireLevelLabel.text = mapConditionStr;
        }
		else
        {
			m_eventContainer.transform.position = m_requireLevelLabel.gameObject.transform.position;
        }
    }

	/// <summary>
	/// Hides the title, the icon, the normal lock and the beta badge, and shows the update-lock
	/// overlay if one is assigned.
	/// </summary>
	public void DisableLock()
	{
        if (m_betaMark != null)
            m_betaMark.gameObject.SetActive(false);

		if (m_UpdateLockContainer != null)
			m_UpdateLockContainer.SetActive(true);

		m_titleLabel.gameObject.SetActive(false);
		m_iconImage.GetTexture().alpha = 0;

		m_lockContainer.SetActive(false);
	}

	public void OnButtonClick(GameObject target)
	{
		// Reports the index from SetData rather than the target, so every clickable part of this
		// row reports the same mode.
		if (OnClick != null)
		{
			OnClick(m_selectedIndex);
		}
	}
}
