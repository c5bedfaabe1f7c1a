/*
 * Fills one row of a growth-package reward list with the reward icons and names from the package
 * table, the required level, and the receive button's state and label taken from the mission's
 * sync data. The owning dialog calls SetData with the row index and entry. A button click raises
 * OnReceive with that same index, so the dialog can look the entry up again. The button's enabled
 * state is settled last and then drives the optional effect and background objects.
 */
using ServerLibrary.Packets;
using System;
using UnityEngine;
using Assets.Script.Common;

public class GrowthPackageItemRenderer : MonoBehaviour
{
    [SerializeField]
    public UITextureLoaderFromAssetBundle[] m_itemIconSprites;
    [SerializeField]
    public UILabel[] m_itemNameLabels;
    [SerializeField]
    public GameObject m_activeBackground;
    [SerializeField]
    public UIButton m_receiveButton;
    [SerializeField]
    public GameObject m_receiveButtonEff;
    [SerializeField]
    public UILabel m_receiveButtonLabel;
    [SerializeField]
    public UILabel m_requireLevelLabel;
    [SerializeField]
    public UILabel m_conditionLabel;
    [SerializeField]
    public GameObject m_disableSprite;
    /// <summary>
    /// Stays -1 until SetData runs; OnButtonClick passes it on unchanged.
    /// </summary>
    private int m_selectedIndex = -1;
    public Action<int> OnReceive;

    public void SetData(int index, MissionGrowthPackageInfo data)
    {
        var rewardInfo = PackageCommonTable.GetInfo(data.Reward);
        m_selectedIndex = index;

        // The loop is bounded by the number of icon slots, not by the number of rewards, so
        // rewardInfo.Rewards must hold at least as many entries as there are slots and the name
        // label array must be as long.
        for (int i = 0; i < m_itemIconSprites.Length; ++i)
        {
            var item = rewardInfo.Rewards[i];

            m_itemIconSprites[i].SetTextureName(item.RewardType.ProductTypeToIcon(item.RewardValue));

            string itemName = null;
            // Gems show only a formatted amount; every other type uses its type-name string in
            // grade, name, count, level form.
            if (item.RewardType == ProductType.Gem)
            {
                itemName = Util.GetCurrencyFormat(item.RewardValue);
            }
            else
            {
                itemName = item.RewardType.ProductTypeToString(item.RewardValue).MakeString(UIUnitConverter.PackageItemNameDiplayType.GradeNameCountLevel);
            }

            m_itemNameLabels[i].text = itemName;
        }

        m_requireLevelLabel.text = Util.MakeReadableLevel(data.Condition);

        var mission = MissionTable.GetMissionGrowthPackage(data.MainMissionID);

        MissionSyncData syncdata;

        // Only the row whose ID equals CurrentID while the status is REPEAT_COMPLETE is enabled.
        // For example, with CurrentID 3, row 3 is enabled, and row 2 is disabled and marked
        // received by the check below because 3 > 2.
        if (mission.GetSyncData(out syncdata))
        {
            // REPEAT_COMPLETE는 현재 보상 가능한 가장 높은 레벨이다.
            m_receiveButton.isEnabled = (syncdata.MissionStatus == MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE && syncdata.CurrentID.RawValue == data.ID);
            m_disableSprite.SetActive(false);

            m_receiveButtonLabel.text = (mission.GrowthPackageType == GrowthPackageType.Base) ?
                UIStringDatas.GetStringData(UIStringDatas.StringData.GrowthPackageItemRendererGetFree) :
                UIStringDatas.GetStringData(UIStringDatas.StringData.GrowthPackageItemRendererGet);

            if (syncdata.MissionStatus == MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE || syncdata.MissionStatus == MissionStatusType.MISSION_STATUS_TYPE_IN_PROGRESS)
            {
                // Rows with an ID below the current one are already past, so they get the disabled
                // overlay and the received label instead of the get label.
                if (syncdata.CurrentID.RawValue > data.ID)
                {
                    m_disableSprite.SetActive(true);
                    m_receiveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GrowthPackageRewardReceiveComplete);
                }
            }
            
            // REWARD_COMPLETE marks the row as received whatever its ID.
            if (syncdata.MissionStatus == MissionStatusType.MISSION_STATUS_TYPE_REWARD_COMPLETE)
            {
                m_disableSprite.SetActive(true);
                m_receiveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GrowthPackageRewardReceiveComplete);
            }
        }
        else
        {
            // Without sync data the button is always disabled, but the label still depends on the
            // package type.
            m_receiveButton.isEnabled = false;

            m_receiveButtonLabel.text = (mission.GrowthPackageType == GrowthPackageType.Base) ?
                UIStringDatas.GetStringData(UIStringDatas.StringData.GrowthPackageItemRendererGetFree) :
                UIStringDatas.GetStringData(UIStringDatas.StringData.GrowthPackageItemRendererGet);
        }

        // These checks must follow every isEnabled assignment above because they mirror its final
        // value; both objects are optional.
        if (m_receiveButtonEff != null)
			m_receiveButtonEff.SetActive(m_receiveButton.isEnabled);

        if(m_activeBackground != null )
            m_activeBackground.SetActive(m_receiveButton.isEnabled);
    }

    public void OnButtonClick(GameObject target)
    {
        if(OnReceive != null)
            OnReceive(m_selectedIndex);
    }
}
