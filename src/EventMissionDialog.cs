using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServerLibrary.Packets;
using Assets.Script.Common;

/// <summary>
/// Event mission screen: lists Jermi_Event missions sorted by state, and shows Jermi_Event_Total
/// entries as cumulative clear-count rewards on a gauge. Data comes from MissionTable after a
/// status update request.
/// </summary>
public class EventMissionDialog : DialogComponent
{
	[Header("이벤트미션")]
	[SerializeField] UIWrapContentEx m_wrapContent;
	[SerializeField] UILabel m_infoLabel;
	[SerializeField] UILabel m_eventInfoLabel;

	[SerializeField] UIButton m_exitButton;

	[Header("마일리지")]
	[SerializeField] GameObject m_mileageObject;
	[SerializeField] GameObject[] m_gaugeMark;
	[SerializeField] GameObject[] m_gaugeRewardIcon;
	[SerializeField] UILabel[] m_gaugeLabel;
	[SerializeField] UISlider m_gaugeSlier;
	[SerializeField] UIButton m_rewardMileageButton;
	[SerializeField] UILabel m_rewardMileageButtonLabel;
	[SerializeField] UILabel m_rewardMileageTitleLabel;
	[SerializeField] UILabel m_rewardMileageCountLabel;
	[SerializeField] UILabel m_rewardMileaghListInfoLabel;
	[SerializeField] UILabel m_rewardMileageClearLabel;
	[SerializeField] UILabel m_currentMileageLabel;
	[SerializeField] UITextureLoaderFromAssetBundle m_iconTextur;

	/// <summary>
	/// Number of event missions in the Reward (claimed) state; drives the gauge fill and the
	/// clear-count label.
	/// </summary>
	int m_curMissionCount = 0;
	/// <summary>
	/// Total number of listed event missions, used as the gauge denominator. If it is zero, the
	/// gauge math divides by zero.
	/// </summary>
	int m_maxMissionCount = 0;

	bool m_rewardState = false;

	public Action m_dialogDisposeEvent = null;
	List<MissionTimeLimitInfo> m_missionData = new List<MissionTimeLimitInfo>();
	List<MissionTimeLimitInfo> m_rewardData = new List<MissionTimeLimitInfo>();

	/// <summary>
	/// ID of the cumulative reward that can be claimed now, or -1 when none is in the Complete
	/// state.
	/// </summary>
	int m_RewardMileageValue = -1;

	#region Unity Event Function

	protected override void OnEnable()
	{
		base.OnEnable();
		// The handler is attached on enable and detached on disable, so a disabled dialog never
		// receives item callbacks and is never added twice.
		m_wrapContent.onInitializeItem += OnEventMissionRnederer;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		m_wrapContent.onInitializeItem -= OnEventMissionRnederer;
	}

	protected override void Dispose()
	{
		if(m_dialogDisposeEvent != null)
		{
			m_dialogDisposeEvent();
		}

		base.Dispose();
	}

	public void OnExitButtonClick()
	{
		this.fadeOutEffect(0.0f);
	}

	public void OnRewardInfoButton()
	{
		Assets.Script.Engine.Engine.Instance.UIContainer.CreateEventMissionRewardPopUpDialog(m_rewardData, false);
	}

	/// <summary>
	/// The list is only filled once the server confirms the mission status. Init runs from the
	/// packet callback, not here.
	/// </summary>
	public void OpenDialog()
	{
		StartCoroutine(RequestMissionUpdate());
	}
	#endregion

	#region Custom Function
	/// <summary>
	/// Order matters: labels first, then SetScroll fills m_rewardData, which
	/// InitEventMissionMileageInfo reads.
	/// </summary>
	private void Init()
	{
		SetStringInfoLabel();	// 텍스트 되도록 라벨은 가장 상단에...
		SetEventMission(MissionTimeLimitType.Jermi_Event);
		InitEventMissionMileageInfo();
	}

	public void SetEventMission(MissionTimeLimitType setType = MissionTimeLimitType.Jermi_Event)
	{
		SetScroll(setType);
	}
	#endregion

	#region Scroll




	/// <summary>
	/// Rebuilds both lists from MissionTable. Negative QuestState entries are hidden and not
	/// counted. curCount counts only missions in the Reward state.
	/// </summary>
	public void SetScroll(MissionTimeLimitType useMissionType = MissionTimeLimitType.Jermi_Event)
	{
		MissionTimeLimitInfo[] infos = MissionTable.GetMissionTimeLimitInfos();
		MissionTimeLimitType SeteventType = useMissionType;
		MissionTimeLimitType SetRewardMileegeType = MissionTimeLimitType.Jermi_Event_Total;
		List<MissionTimeLimitInfo> infoList = new List<MissionTimeLimitInfo>();
		List<MissionTimeLimitInfo> rewardList = new List<MissionTimeLimitInfo>();
		m_missionData.Clear();
		m_rewardData.Clear();
		int curCount = 0;
		for(int i = 0; i < infos.Length; i++)
		{
			if(infos[i].TimeLimitType == SeteventType)
			{
				if(infos[i].QuestState == (int)InteractionState.Reward)
				{
					curCount++;
				}
					
				if(infos[i].QuestState >= 0)
				{
					infoList.Add(infos[i]);
				}
			}

			if(infos[i].TimeLimitType == SetRewardMileegeType)
			{
				if(infos[i].QuestState >= 0)
				{
					rewardList.Add(infos[i]);
				}
			}

		}

		// The comparer puts unclaimed missions first, higher state first then lower ID, and puts
		// claimed (Reward) missions last by ID.
		if(infoList.Count > 1)
		{
			infoList.Sort(new MissionTimeLimitInfoCompare());
		}

		m_missionData = infoList;
		m_rewardData = rewardList;
		m_curMissionCount = curCount;
		m_maxMissionCount = m_missionData.Count;
		// SetMileageInfo reads m_curMissionCount and m_maxMissionCount, so both must be assigned
		// before it runs.
		m_wrapContent.SetDatas<MissionTimeLimitInfo>(infoList.ToArray());
		RefreshEventMissionMileageInfo();
		SetMileageInfo(m_curMissionCount);
	}

	public void OnEventMissionRnederer(GameObject go, int wrapIndex, int realIndex, System.Object data)
	{
		EventMissionRenderer renderer = go.GetComponent<EventMissionRenderer>();
		MissionTimeLimitInfo info = (MissionTimeLimitInfo)data;
		renderer.SetData(info, realIndex, OnClickEvent, OnRendererClick);
	}

	/// <summary>
	/// value is a mission ID passed from the renderer. A claim is only sent when that mission is in
	/// the Complete state.
	/// </summary>
	private void OnClickEvent(int value)
	{
		MissionTimeLimitInfo[] infoArray = MissionTable.GetMissionTimeLimitInfos();
		int index = -1;
		for(int i = 0; i < infoArray.Length; i++)
		{
			if(infoArray[i].ID == value)
			{
				index = i;
				break;
			}
		}

		// If no table entry has this ID, index stays -1 and the indexing throws.
		if(infoArray[index].QuestState == (int)InteractionState.Complete)
		{
			MissionRewardAction action = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();
			action.OnRequestToServer(MissionType.MISSION_TYPE_TIME_LIMIT, value, RefreshEventMissionDialog);
		}
	}

	public void RefreshEventMissionDialog() {
		// The count is bumped locally, but SetEventMission recounts from MissionTable, so after
		// the rebuild the table's value is what shows.
		m_curMissionCount++;
		SetEventMission(MissionTimeLimitType.Jermi_Event);
	}

	private void OnRendererClick(int value)
	{
	}

	/// <summary>
	/// Does nothing when no cumulative reward is claimable (-1).
	/// </summary>
	public void OnRewardButtonClick()
	{
		if(m_RewardMileageValue != -1)
		{
			MissionRewardAction action = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();
			action.OnRequestToServer(MissionType.MISSION_TYPE_TIME_LIMIT, m_RewardMileageValue, RefreshEventMissionMileageInfo);
		}
	}

	/// <summary>
	/// Finds the first cumulative reward in the Complete state and shows it as claimable. Otherwise
	/// it shows the next unclaimed reward, or the last one when all are claimed.
	/// </summary>
	public void InitEventMissionMileageInfo()
	{
		int maxCount = 0;
		bool isCheck = false;
		// An empty m_rewardData reaches m_rewardData[maxCount] with index 0 below and throws.
		int sum = m_rewardData.Count;
		// 보상 출력 세팅
		for(int i = 0; i < m_rewardData.Count; i++)
		{
			if(m_rewardData[i].QuestState == (int)InteractionState.Reward)
			{
				maxCount++;
			}

			if(m_rewardData[i].QuestState == (int)InteractionState.Complete)
			{
				m_rewardMileageButton.isEnabled = true;
				m_RewardMileageValue = m_rewardData[i].ID;
				m_rewardMileageButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveReward);
				m_rewardMileageTitleLabel.text = m_rewardData[i].MissionName;
				m_iconTextur.SetTextureName(MissionRewardTypeToIcon(m_rewardData[i].RewardType, m_rewardData[i].RewardValue));
				m_rewardMileageCountLabel.text = " x" + (m_rewardData[i].RewardValue).ToString("##,###");
				string rewardCount = m_rewardData[i].RewardType == RewardType.PackageItem ? string.Empty : " x" + (m_rewardData[i].RewardValue).ToString("##,###");
				// This overwrites the amount set two lines above, so only the reward name text is
				// shown.
				m_rewardMileageCountLabel.text = MissionRewardTypeToRewardName(m_rewardData[i].RewardType, m_rewardData[i].RewardValue);
				isCheck = true;
				break;
			}
		}

		if(!isCheck)
		{
			// All rewards claimed: clamp to the last index so it stays in range. For example, 3 of
			// 3 claimed gives index 2.
			if(maxCount == m_rewardData.Count)
			{
				maxCount = m_rewardData.Count - 1;
				m_rewardMileageButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CompletedAllStarRewards);
			}

			m_rewardMileageButton.isEnabled = false;
			m_rewardMileageTitleLabel.text = m_rewardData[maxCount].MissionName;
			m_iconTextur.SetTextureName(MissionRewardTypeToIcon(m_rewardData[maxCount].RewardType, m_rewardData[maxCount].RewardValue));
			string rewardCount = m_rewardData[maxCount].RewardType == RewardType.PackageItem ? string.Empty : " x" + (m_rewardData[maxCount].RewardValue).ToString("##,###");
			m_rewardMileageCountLabel.text = MissionRewardTypeToRewardName(m_rewardData[maxCount].RewardType, m_rewardData[maxCount].RewardValue);
			// This runs after the all-claimed text, so the button label always ends as Doing in
			// this branch.
			m_rewardMileageButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Doing);
		}
	}

	/// <summary>
	/// Reloads only the cumulative rewards after a claim. The mission list and gauge are left as
	/// they are.
	/// </summary>
	public void RefreshEventMissionMileageInfo()
	{
		MissionTimeLimitInfo[] infos = MissionTable.GetMissionTimeLimitInfos();
		MissionTimeLimitType SetRewardMileegeType = MissionTimeLimitType.Jermi_Event_Total;
		List<MissionTimeLimitInfo> rewardList = new List<MissionTimeLimitInfo>();
		m_rewardData.Clear();
		for(int i = 0; i < infos.Length; i++)
		{
			if(infos[i].TimeLimitType == SetRewardMileegeType)
			{
				if(infos[i].QuestState >= 0)
				{
					rewardList.Add(infos[i]);
				}
			}
		}

		m_rewardData = rewardList;
		InitEventMissionMileageInfo();
	}

	private IEnumerator RequestMissionUpdate()
	{
		MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();
		PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket> boomerang =
			new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);

		yield return StartCoroutine(boomerang.Go(this, OnMissionStatusUpdateConfirmPacket));

		if(boomerang.Result != PacketBoomerangResult.Success)
		{
			yield break;
		}
	}

	/// <summary>
	/// The table is merged with the server data before Init reads it.
	/// </summary>
	private void OnMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
	{
		MissionSyncData[] datas = packet.UpdatedMissions;
		MissionTable.AppendOrRefreshSyncData(datas);
		Init();
	}
	#endregion

	private void SetStringInfoLabel()
	{
		m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.JermiEventGuideText);
		m_eventInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.JermiEventDayNotice);
		m_rewardMileaghListInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.JermiEventClearRewarText);
		m_rewardMileageClearLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.JermiEventClearCount);
	}

	private string MissionRewardTypeToRewardName(RewardType type, int rewardValue)
	{
		string rewardCount = string.Empty;
		switch(type)
		{
			case RewardType.Gold:
				// The amount text comes from UIUnitConverter, not from the raw RewardValue.
				rewardCount = "x " + UIUnitConverter.ProductTypeToString(ProductType.Gold, rewardValue).RewardCount.ToString();
				break;
			case RewardType.Gem:
				rewardCount = "x " + UIUnitConverter.ProductTypeToString(ProductType.Gem, rewardValue).RewardCount.ToString();
				break;
			case RewardType.HonorPoint:
				rewardCount = "x " + UIUnitConverter.ProductTypeToString(ProductType.HonorPoint, rewardValue).RewardCount.ToString();
				break;
			case RewardType.Ticket:
				rewardCount = "x " + UIUnitConverter.ProductTypeToString(ProductType.Ticket, rewardValue).RewardCount.ToString();
				break;
			case RewardType.PackageItem:
				rewardCount = "x " + UIUnitConverter.ProductTypeToString(ProductType.PackageItem, rewardValue).RewardCount.ToString();
				// A package that has a grade always shows as a single item.
				if(UIUnitConverter.ProductTypeToString(ProductType.PackageItem, rewardValue).RewardGrade != string.Empty)
					rewardCount = "x 1";
				break;
			case RewardType.Exp:
				rewardCount = UIStringDatas.GetStringData(UIStringDatas.StringData.Exp);
				break;
		}
		return rewardCount;
	}

	private string MissionRewardTypeToIcon(RewardType type, int value = 0)
	{
		string name = string.Empty;

		switch(type)
		{
			case RewardType.Gold:
				name = "shop_gold_1";
				break;
			case RewardType.Gem:
				name = "shop_gem_1";
				break;
			case RewardType.HonorPoint:
				name = "HonorIcon";
				break;
			case RewardType.Ticket:
				name = "shop_storyticket_1";
				break;
			case RewardType.Exp:
				name = "XpIcon";
				break;
			case RewardType.PackageItem:
				if(PackageItemTable.Get(value) != null)
				{
					name = PackageItemTable.Get(value).IconURL;
				}
				else
				{
					name = string.Empty;
				}
				break;
		}
		return name;
	}

	/// <summary>
	/// The gauge labels assume at least three cumulative rewards. With fewer, indexing m_rewardData
	/// throws.
	/// </summary>
	private void SetMileageInfo(int curPoint)
	{
		int curMileagePoint = curPoint;
		int mileageMaxPoint = ShopDataManager.GetMileageStep();

		for(int i = 0; i < 3; i++)
		{
			m_gaugeLabel[i].text = m_rewardData[i].RepeatCount.ToString("##,##0");
		}

		m_currentMileageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.JermiEventClearCountValue, curPoint, m_maxMissionCount);

		SetMileageGaugePosition();
		SetMileageSlider();
		SetMileageRewardIcon();
	}

	private void SetMileageGaugePosition()
	{
		int maxMileage = m_maxMissionCount;
		float curMileage = m_curMissionCount;

		float MileageSliderPosition = m_gaugeSlier.gameObject.transform.localPosition.x;
		// Full slider width in local units. Each mark sits at RepeatCount / total along it. For
		// example, RepeatCount 5 of 10 missions places the mark at 317.
		float MileageSliderXPos = 634.0f;
		for(int i = 0; i < m_rewardData.Count; i++)
		{
			// The division is by int, so the xPos product is truncated before it becomes a float.
			float xPos = (MileageSliderXPos * (m_rewardData[i].RepeatCount) / m_maxMissionCount);
			m_gaugeMark[i].transform.localPosition = new Vector3(MileageSliderPosition + xPos, m_gaugeMark[i].transform.localPosition.y, m_gaugeMark[i].transform.localPosition.z);
		}
	}

	private void SetMileageSlider()
	{
		int rewardSum = m_rewardData.Count;
		float MileageMaxPerMax = m_maxMissionCount;
		float MilageCurrentMileage = m_curMissionCount;
		// Fill ratio from 0 to 1. For example, 3 claimed of 12 gives 0.25. With m_maxMissionCount
		// 0 this gives NaN.
		float filledSliderMileage = (MilageCurrentMileage / MileageMaxPerMax);

		m_gaugeSlier.value = filledSliderMileage;
	}

	private void SetMileageRewardIcon()
	{
		int clearCount = m_curMissionCount;

		for(int i = 0; i < m_rewardData.Count; i++)
		{
			// The reward icon is shown only when the clear count has reached the threshold and the
			// reward is still unclaimed (Complete).
			if(clearCount >= m_rewardData[i].RepeatCount)
			{
				if(m_rewardData[i].QuestState == (int)InteractionState.Complete)
				{
					m_gaugeRewardIcon[i].SetActive(true);
				}
				else if(m_rewardData[i].QuestState == (int)InteractionState.Reward)
				{
					m_gaugeRewardIcon[i].SetActive(false);
				}
			}
			else
			{
				m_gaugeRewardIcon[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// The state comparison inside the both-Reward branches can never differ, so claimed entries
	/// are ordered by ID alone.
	/// </summary>
	class MissionTimeLimitInfoCompare : IComparer<MissionTimeLimitInfo>
	{
		public int Compare(MissionTimeLimitInfo x, MissionTimeLimitInfo y)
		{
			if(x.QuestState != (int)InteractionState.Reward && y.QuestState != (int)InteractionState.Reward && x.QuestState > y.QuestState)
				return -1;

			else if(x.QuestState != (int)InteractionState.Reward && y.QuestState != (int)InteractionState.Reward && x.QuestState < y.QuestState)
				return 1;

			else if(x.QuestState != (int)InteractionState.Reward && y.QuestState != (int)InteractionState.Reward && x.ID < y.ID)
				return -1;

			else if(x.QuestState != (int)InteractionState.Reward && y.QuestState != (int)InteractionState.Reward && x.ID > y.ID)
				return 1;

			else if(x.QuestState == (int)InteractionState.Reward && y.QuestState == (int)InteractionState.Reward && x.QuestState > y.QuestState)
				return -1;

			else if(x.QuestState == (int)InteractionState.Reward && y.QuestState == (int)InteractionState.Reward && x.QuestState < y.QuestState)
				return 1;

			else if(x.QuestState == (int)InteractionState.Reward && y.QuestState == (int)InteractionState.Reward && x.ID < y.ID)
				return -1;

			else if(x.QuestState == (int)InteractionState.Reward && y.QuestState == (int)InteractionState.Reward && x.ID > y.ID)
				return 1;

			else if(x.QuestState != (int)InteractionState.Reward && y.QuestState == (int)InteractionState.Reward)
				return -1;

			else if(x.QuestState == (int)InteractionState.Reward && y.QuestState != (int)InteractionState.Reward)
				return 1;

			return 0;
		}
	}
}

public class EventMissionRenderer : MonoBehaviour
{
	[SerializeField] UILabel m_titleLabel;
	[SerializeField] UILabel m_descLabel;
	[SerializeField] UILabel m_rewardCountLabel;
	[SerializeField] UILabel m_clearLabel;
	[SerializeField] UITextureLoaderFromAssetBundle m_iconTextur;
	[SerializeField] UIButton m_rewardButton;
	[SerializeField] UILabel m_rewardButtonLabel;
	[SerializeField] GameObject m_dimmedObj;
	[SerializeField] GameObject m_rewardButtonEffect;
	[SerializeField] UIProgressBar m_progressBar;
	[SerializeField] UILabel m_progressLabel;

	RewardType m_rewardType;
	int m_rewardValue = 0;
	int m_selectedIndex = 0;
	int m_questID = 0;
	int m_questState = -1;

	System.Action<int> m_ReturnEvent;
	System.Action<int> m_RewardEvent;

	public int questID { get { return m_questID; } }
	public int questState { get { return m_questState; } }

	/// <summary>
	/// index is the position in the list. The reward callback gets the quest ID, and the click
	/// callback gets the index.
	/// </summary>
	public void SetData(MissionTimeLimitInfo info, int index, Action<int> rewardAction, Action<int> onClick)
	{
		m_RewardEvent = rewardAction;
		m_ReturnEvent = onClick;
		m_questID = info.ID;
		m_questState = info.QuestState;
		m_titleLabel.text = info.MissionName;
		m_descLabel.text = info.MissionDesc;
		m_iconTextur.SetTextureName(MissionRewardTypeToIcon(info.RewardType, info.RewardValue));
		string rewardCount = info.RewardType == RewardType.PackageItem ? string.Empty : " x" + (info.RewardValue).ToString("##,###");
		m_rewardCountLabel.text = MissionRewardTypeToRewardName(info.RewardType, info.RewardValue) + rewardCount;
		m_selectedIndex = index;
		m_progressLabel.text = info.NowCount + "/" + info.RepeatCount;
		// RepeatCount 0 would make this division give infinity or NaN.
		m_progressBar.value = (float)info.NowCount / (float)info.RepeatCount;
		m_rewardType = info.RewardType;
		m_rewardValue = info.RewardValue;

		SetButtonState(info);
	}

	private void SetButtonState(MissionTimeLimitInfo info)
	{
		// Each state check overwrites the button state, since renderers are reused by the wrap
		// content. States not matched here keep the values from earlier.
		m_dimmedObj.SetActive(false);

		if(info.QuestState == (int)InteractionState.Lock)
		{
			m_rewardButton.isEnabled = false;
			m_rewardButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PlayImpossible);
		}

		if(info.QuestState == (int)InteractionState.Ready)
		{
			m_rewardButton.isEnabled = false;
			m_rewardButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Doing);
		}

		if(info.QuestState == (int)InteractionState.Complete)
		{
			m_rewardButton.isEnabled = true;
			m_rewardButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveReward);
		}

		if(info.QuestState == (int)InteractionState.Reward)
		{
			m_rewardButton.isEnabled = false;
			m_rewardButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardComplete);
			m_dimmedObj.SetActive(true);
			m_clearLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CompletedAllStarRewards);
		}

		if(info.QuestState == (int)InteractionState.QuestState_Clear)
		{
			m_rewardButton.isEnabled = false;
			m_rewardButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MissionClosed);
			m_dimmedObj.SetActive(true);
			m_clearLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CompletedAllStarRewards);
		}

		// The glow shows only on an enabled button, which in practice means the Complete state.
		m_rewardButtonEffect.SetActive(m_rewardButton.isEnabled && info.QuestState != (int)InteractionState.Ready);
	}

	private string MissionRewardTypeToRewardName(RewardType type, int rewardValue)
	{
		string rewardCount = string.Empty;
		switch(type)
		{
			case RewardType.Gold:
				rewardCount = UIStringDatas.GetStringData(UIStringDatas.StringData.Gold);
				break;
			case RewardType.Gem:
				rewardCount = UIStringDatas.GetStringData(UIStringDatas.StringData.Gem);
				break;
			case RewardType.HonorPoint:
				rewardCount = UIStringDatas.GetStringData(UIStringDatas.StringData.HonorPoint);
				break;
			case RewardType.Ticket:
				rewardCount = UIStringDatas.GetStringData(UIStringDatas.StringData.Ticket);
				break;
			case RewardType.PackageItem:

				string itemPackageGradeName = UIUnitConverter.ProductTypeToString(ProductType.PackageItem,
					rewardValue).MakeString(UIUnitConverter.PackageItemNameDiplayType.GradeNameCountLevel);
				// Falls back to the generic package name when the converter returns null.
				rewardCount = (itemPackageGradeName == null ? UIStringDatas.GetStringData(UIStringDatas.StringData.PackageItem) : itemPackageGradeName);
				break;
			case RewardType.Exp:
				rewardCount = UIStringDatas.GetStringData(UIStringDatas.StringData.Exp);
				break;
		}
		return rewardCount;
	}

	private string MissionRewardTypeToIcon(RewardType type, int value = 0)
	{
		string name = string.Empty;

		switch(type)
		{
			case RewardType.Gold:
				name = "shop_gold_1";
				break;
			case RewardType.Gem:
				name = "shop_gem_1";
				break;
			case RewardType.HonorPoint:
				name = "HonorIcon";
				break;
			case RewardType.Ticket:
				name = "shop_storyticket_1";
				break;
			case RewardType.Exp:
				name = "XpIcon";
				break;
			case RewardType.PackageItem:
				if(PackageItemTable.Get(value) != null)
				{
					name = PackageItemTable.Get(value).IconURL;
				}
				else
				{
					name = string.Empty;
				}
				break;
		}
		return name;
	}

	public void RewardButtonClick()
	{
		if(m_RewardEvent != null)
		{
			m_RewardEvent(m_questID);
		}
	}

	public void OnClickEvent()
	{
		if(m_ReturnEvent != null)
		{
			m_ReturnEvent(m_selectedIndex);
		}
	}
}
