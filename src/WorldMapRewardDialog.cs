/*
 * Shows the star rewards and star conditions for one world-map category. Start sets the fixed
 * texts and calls Invalidate, so worldMapCategory must be assigned before Start runs. Invalidate
 * looks up the category's story-mode condition and its synced missions. It then fills the
 * clear-level line and the three reward icons, titles and texts. InitStarConditionLabel then fills
 * the best-time, normal-time and clear rows for four map groups. Close and confirm both call the
 * fade-out.
 */
using System.Collections.Generic;
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;

public class WorldMapRewardDialog : DialogComponent
{
	public MapInfoKey worldMapCategory { get; set; }	

    /// 각각의 레이블에 ID값으로 표시
	public UILabel windowTitleLabel;
	public UILabel windowDescLabel;			 

	public UILabel rewardATitleLabel;
	public UILabel rewardBTitleLabel;
	public UILabel rewardCTitleLabel;

	public UILabel confirmBtnLabel;
  
	/// <summary>
	/// Indexed in step with the mission list, so it must hold no more entries than there are
	/// missions.
	/// </summary>
	public UILabel[] rewardLabels;

	public UITextureLoaderFromAssetBundle rewardAIconSprite;
	public UITextureLoaderFromAssetBundle rewardBIconSprite;
	public UITextureLoaderFromAssetBundle rewardCIconSprite;

	/// 스타 컨디션 조건 각각의 맵에 대응해서 표시됨.
	[SerializeField]
	UILabel[] m_starConditionNormal = new UILabel[3];
	[SerializeField]
	UILabel[] m_starConditionMission = new UILabel[3];
	[SerializeField]
	UILabel[] m_starConditionBoss = new UILabel[3];
	[SerializeField]
	UILabel[] m_starConditionSemiBoss = new UILabel[3];

	public UIButton closeButton;
	public UIButton confirmButton;

	protected override void Start()
	{
		base.Start();
		windowTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.WorldMapRewardTitle);
		confirmBtnLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
		Invalidate();
	}

	/// <summary>
	/// 갱신
	/// </summary>
	private void Invalidate()
	{
		MissionStoryModeConditionInfo condition = MissionTable.GetStoryModeConditionInfo(worldMapCategory.Category);
		// Both checks only log, and execution continues. The indexing below assumes at least three
		// missions.
		if (condition.Value == 0)
		{
			Debug.LogError("Invalid parameter: " + worldMapCategory);
		}

		// Missions are fetched by the condition's key. Reward slots A, B and C use entries 0, 1
		// and 2.
		MissionStoryModeInfo[] missionInfo = MissionTable.GetSyncedMissionStoryModes(condition.Key);
		if (missionInfo.Length != 3)
		{
			Debug.LogError("Mission count problem: " + condition);
		}
		
		// The current clear level comes from the engine for the category's list of maps.
		int currentCountryLevel = Engine.Instance.GetMapClearLevelInCategory(MapTable.GetInCategory(worldMapCategory));
		// The level is shown against a fixed maximum of 30. For example, a clear level of 12 reads
		// as 12 of 30.
		int maxCountryLevel = 30;
        windowDescLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.WorldMapRewardStatusFormat), worldMapCategory, currentCountryLevel, maxCountryLevel);
        
		/// 아이콘
		rewardAIconSprite.SetTextureName(UIUnitConverter.GetSpriteNameByMissionRewardInfo(missionInfo[0].Reward_Type, missionInfo[0].Reward));
		rewardBIconSprite.SetTextureName(UIUnitConverter.GetSpriteNameByMissionRewardInfo(missionInfo[1].Reward_Type, missionInfo[1].Reward));
		rewardCIconSprite.SetTextureName(UIUnitConverter.GetSpriteNameByMissionRewardInfo(missionInfo[2].Reward_Type, missionInfo[2].Reward));

        //보상타이틀(해금조건)
		rewardATitleLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.WorldMapStarReward), missionInfo[0].Condition);
		rewardBTitleLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.WorldMapStarReward), missionInfo[1].Condition);
		rewardCTitleLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.WorldMapStarReward), missionInfo[2].Condition);

		// Each label gets the reward type text followed by the formatted amount. Package items get
		// no amount.
		for (int i = 0; i < rewardLabels.Length; i++)
		{
            //보상내용 텍스트( Ex. 다이아 300개 )
			string rewardTypeText = UIUnitConverter.MissionRewardTypeToString(missionInfo[i].Reward_Type, missionInfo[i].Reward);
            //보상내용 숫자 텍스트 (EX. 1000G )
            string rewardValueText = string.Empty;
            if(missionInfo[i].Reward_Type != RewardType.PackageItem)
            {
                rewardValueText = Util.GetCurrencyFormat(missionInfo[i].Reward);
            }
            rewardLabels[i].text = rewardTypeText + rewardValueText;
		}

		InitStarConditionLabel();
	}

	/// <summary>
	/// 주어진 초에 대한 형식적 표현.
	/// Ex. 1분 1초
	/// Ex. 2분 0초
	/// </summary>
	/// <param name="conditionTime"></param>
	/// <returns></returns>
	private string GetStringRecordTime(int conditionTime)
	{
        // Splits the seconds into minutes and a remainder. 61 gives 1 and 1 with the
        // minute-and-second format. 120 gives 2 and 0, which uses the minutes-only format.
        string retVal = string.Empty;
        int minuteOnly = conditionTime / 60;
        int secondOnly = conditionTime % 60;

        if (secondOnly != 0)
        {
            retVal = UIStringDatas.GetStringData(UIStringDatas.StringData.ConquestClearTimeSet1, new object[] { minuteOnly.ToString(), secondOnly.ToString() });
        }
        else
        {
            retVal = UIStringDatas.GetStringData(UIStringDatas.StringData.ConquestClearTimeSet2, new object[] { minuteOnly.ToString() });
        }
		return retVal;
	}

	/// <summary>
	/// 라벨 데이터 초기화
	/// </summary>
	private void InitStarConditionLabel()
	{
		// Walks every map in the category. The first map of each group fills that group's three
		// labels with its best time, normal time and the clear text. Later maps of the same group
		// are skipped, so map order decides whose times show.
		List<MapID> mapIDSet = MapTable.GetInCategory(worldMapCategory);

		string conditionNone = string.Empty;
        conditionNone = UIStringDatas.GetStringData(UIStringDatas.StringData.ConquestClearNone);

        // 일반 전투와 엘리트 전투의 상황을 판단한다
		bool checkNormal = false;
		bool checkMission = false;
		bool checkBoss = false;
		bool semiBoss = false;

		for (int i = 0; i < mapIDSet.Count; ++i)
		{
			// Normal and elite normal share one group, as do boss and elite boss. Mission and
			// mid-boss each have their own group, and any other map type is ignored.
			if ((MapTable.Get(mapIDSet[i]).MapType == MapType.Normal) || (MapTable.Get(mapIDSet[i]).MapType == MapType.EliteNormal))
			{
				if (checkNormal == false)
				{
					m_starConditionNormal[0].text = GetStringRecordTime(MapTable.Get(mapIDSet[i]).RecordTimeBest);
					m_starConditionNormal[1].text = GetStringRecordTime(MapTable.Get(mapIDSet[i]).RecordTimeNormal);
                    m_starConditionNormal[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.Clear);
					checkNormal = true;
				}
			}
			else if (MapTable.Get(mapIDSet[i]).MapType == MapType.Mission)
			{
				if (checkMission == false)
				{
					m_starConditionMission[0].text = GetStringRecordTime(MapTable.Get(mapIDSet[i]).RecordTimeBest);
					m_starConditionMission[1].text = GetStringRecordTime(MapTable.Get(mapIDSet[i]).RecordTimeNormal);
                    m_starConditionMission[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.Clear);
					checkMission = true;
				}
			}
			else if ((MapTable.Get(mapIDSet[i]).MapType == MapType.Boss) || (MapTable.Get(mapIDSet[i]).MapType == MapType.EliteNormalBoss))
			{
				if (checkBoss == false)
				{
					m_starConditionBoss[0].text = GetStringRecordTime(MapTable.Get(mapIDSet[i]).RecordTimeBest);
					m_starConditionBoss[1].text = GetStringRecordTime(MapTable.Get(mapIDSet[i]).RecordTimeNormal);
                    m_starConditionBoss[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.Clear);
					checkBoss = true;
				}
			}
			else if (MapTable.Get(mapIDSet[i]).MapType == MapType.MidBoss)
			{
				if (semiBoss == false)
				{
					m_starConditionSemiBoss[0].text = GetStringRecordTime(MapTable.Get(mapIDSet[i]).RecordTimeBest);
					m_starConditionSemiBoss[1].text = GetStringRecordTime(MapTable.Get(mapIDSet[i]).RecordTimeNormal);
					m_starConditionSemiBoss[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.Clear);
					semiBoss = true;
				}
			}
		}

		// A group with no map in the category shows the none text in all three labels.
		if (checkNormal == false)
		{
			m_starConditionNormal[0].text = conditionNone;
			m_starConditionNormal[1].text = conditionNone;
			m_starConditionNormal[2].text = conditionNone;
			checkNormal = true;
		}

		if (checkMission == false)
		{
			m_starConditionMission[0].text = conditionNone;
			m_starConditionMission[1].text = conditionNone;
			m_starConditionMission[2].text = conditionNone;
			checkMission = true;
		}

		if (checkBoss == false)
		{
			m_starConditionBoss[0].text = conditionNone;
			m_starConditionBoss[1].text = conditionNone;
			m_starConditionBoss[2].text = conditionNone;
			checkBoss = true;
		}

		if (semiBoss == false)
		{
			m_starConditionSemiBoss[0].text = conditionNone;
			m_starConditionSemiBoss[1].text = conditionNone;
			m_starConditionSemiBoss[2].text = conditionNone;
			semiBoss = true;
		}
	}

	public void OnButtonClick(GameObject btn)
	{
		// Close and confirm are told apart by transform, and both only fade out. Any other button
		// does nothing.
		if (btn.transform == closeButton.transform || btn.transform == confirmButton.transform)
		{
            fadeOutEffect();
		}
	}

}
