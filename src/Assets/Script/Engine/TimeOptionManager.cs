/*
 * Keeps timed options with a server-given duration and applies them to a creature along with buff
 * icons. TimeOptionManager stores each TimeOptionInfo with the realtimeSinceStartup at which it
 * was added; remaining time is the info's RemainSec minus the seconds elapsed since then.
 * TimeOptionManagerWrap keeps one TimeOptionWrap per stored option at the same index, and each
 * Update drops expired options from both lists together. Rebuilding the wraps un-applies
 * everything, so ApplyAll must be called again for effects and icons to be active.
 * TitleOptionManager holds the single option granted by the current title.
 */
using System.Collections.Generic;
using System.Linq;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine;

public class TimeOptionManager
{
	/// <summary>
	/// TimeOptionManagerWrap pairs its wraps with these entries by index, so removals must go
	/// through the wrapper to keep both lists aligned.
	/// </summary>
	private readonly List<TimeOption> m_timeOptions = new List<TimeOption>();

	public List<TimeOption> GetTimeOptions 
	{
		get { return m_timeOptions; }
	}
	public int TimeOptionCount
	{
		get { return m_timeOptions.Count; }
	}

	public TimeOption GetTimeOption(int index)
	{
		return m_timeOptions[index];
	}

    /// <summary>
    /// Returns the first option stamped LeagueRanker, or null when there is none.
    /// </summary>
    public TimeOption GetHallOfFameTimeOption()
    {
        TimeOption option = m_timeOptions.FirstOrDefault(timeOption => timeOption.m_timeOptionInfo.TimeOptionStamp == ServerLibrary.Packets.TimeOptionStamp.LeagueRanker);
        return option;
    }

    public bool IsHaveSameTimeOption(Assets.Script.Engine.Option.OptionType type, TimeOptionStamp stamp, int val)
    {
        for (int i = 0; i < m_timeOptions.Count; ++i)
        {
            TimeOptionInfo option = m_timeOptions[i].m_timeOptionInfo;
            if (option.OptionType == type && option.TimeOptionStamp == stamp && option.OptionValue == val)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the value of the first option matching type and stamp, or -1 when none matches.
    /// </summary>
    public int GetHaveSameOptionTypeValue(Assets.Script.Engine.Option.OptionType type, TimeOptionStamp stamp)
    {
        for (int i = 0; i < m_timeOptions.Count; ++i)
        {
            TimeOptionInfo option = m_timeOptions[i].m_timeOptionInfo;
            if (option.OptionType == type && option.TimeOptionStamp == stamp)
            {
                return option.OptionValue;
            }
        }
        return -1;
    }

	public void ReplaceAll(TimeOptionInfo[] timeOptionInfos)
	{
		RemoveAll();
		AddRange(timeOptionInfos);
	}

	public void AddRange(TimeOptionInfo[] timeOptionInfos)
	{
		if (timeOptionInfos == null)
			return;

		// One timestamp for the whole batch, so options added together expire in order of their
		// RemainSec.
		float curTime = Time.realtimeSinceStartup;
		for (int i = 0; i < timeOptionInfos.Length; ++i)
		{
			Add(timeOptionInfos[i], curTime);
		}
	}

	private void Add(TimeOptionInfo timeOptionInfo, float curTime)
	{
		TimeOption option = new TimeOption(timeOptionInfo, curTime);
		// curTime equals the insert time here, so elapsed time starts at 0.
		option.UpdateElapsedSec(curTime);
		// An Event option replaces an existing Event option of the same OptionType at its index.
		// Options with any other stamp are appended, so duplicates of those can coexist.
		if (timeOptionInfo.TimeOptionStamp == TimeOptionStamp.Event)
		{
			int replaceIndex = m_timeOptions.FindIndex(t => t.m_timeOptionInfo.TimeOptionStamp == TimeOptionStamp.Event && t.m_timeOptionInfo.OptionType == timeOptionInfo.OptionType);
			if (replaceIndex > -1)
			{
				m_timeOptions[replaceIndex] = option;
			}
			else
			{
				m_timeOptions.Add(option);
			}
		}
		else
		{
			m_timeOptions.Add(option);
		}
	}

	private void RemoveAll()
    {
        m_timeOptions.Clear();
    }

    public void RemoveAt(int index)
    {
        m_timeOptions.RemoveAt(index);
	}

	/// <summary>
	/// Elapsed time is not tracked automatically: UpdateElapsedSec must be called with the current
	/// realtimeSinceStartup before TimeOver, RemainSec or TimeString give current values.
	/// </summary>
	public class TimeOption
	{
		public readonly TimeOptionInfo m_timeOptionInfo;
		public readonly float m_insertTime;
		private float m_elapsedSec = 0.0f;

		public TimeOption(TimeOptionInfo info, float insertTime)
		{
			m_timeOptionInfo = info;
			m_insertTime = insertTime;
		}

		public float ElapsedSec
		{
			get { return m_elapsedSec; }
		}

		public bool TimeOver
		{
			get { return m_elapsedSec >= m_timeOptionInfo.RemainSec; }

		}

		public float RemainSec
		{
			get { return m_timeOptionInfo.RemainSec - m_elapsedSec; }
		}

		// 몇 분 인지
		private int RemainMin
		{
			get { return Mathf.FloorToInt(RemainSec / 60.0f); }
		}
		// 몇 시간 인지
		private int RemainHour
		{
			get { return RemainMin / 60; }
		}

        /// <summary>
        /// hour + min + sec = (60*60*hour) + (60*min) + (1*sec) = timeOption.RemainSec
        /// </summary>
		public void GetRemainTime(out int remainHour, out int remainMin, out int remainSec)
		{
			// Example: RemainSec 3725.4 gives RemainMin 62 and RemainHour 1. Seconds become 3725 -
			// 62*60 = 5 and minutes 62 - 60 = 2, so the result is 1 h 2 min 5 s.
			remainHour = RemainHour;
			remainMin = RemainMin;
			remainSec = Mathf.FloorToInt(RemainSec);
            remainSec = remainSec - (remainMin * 60);
            remainMin = remainMin - (remainHour * 60);
		}

		public string TimeString
		{
			get
			{
				string result = string.Empty;
                int remainHour, remainMin, remainSec;
				GetRemainTime(out remainHour, out remainMin, out remainSec);

				// Hour and minute parts are left out when zero, but seconds are always appended.
				if (remainHour > 0)
				{
					result += string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetHourMode2), remainHour);
				}
				if (remainMin > 0)
				{
					result += string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetMinMode2), remainMin);
				}
				result += string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetSecMode2), remainSec);
				return result;
			}
		}

		public void UpdateElapsedSec(float curTime)
		{
			m_elapsedSec = curTime - m_insertTime;
		}
	}
}
public class TimeOptionManagerWrap
{
	private readonly TimeOptionManager m_manager;
	private readonly List<TimeOptionWrap> m_timeOptionWraps = new List<TimeOptionWrap>();

	public TimeOptionManagerWrap(TimeOptionManager manager)
	{
		m_manager = manager;
		Sync();
	}

	private void Sync()
	{
		// Un-applies the old wraps before discarding them so their effects and icons are removed.
		// The loop starts at Count, which is 0 after Clear, so every option is wrapped anew and
		// left unapplied.
		UnApplyAll();
		m_timeOptionWraps.Clear();
		for (int i = m_timeOptionWraps.Count; i < m_manager.TimeOptionCount; ++i)
		{
			TimeOptionManager.TimeOption timeOption = m_manager.GetTimeOption(i);
			m_timeOptionWraps.Add(new TimeOptionWrap(timeOption));
		}
	}

	public void ReplaceAll(TimeOptionInfo[] timeOptionInfos)
	{
		// Un-applying here, while the old wraps still hold their handles, has to happen before the
		// manager's list is replaced.
		UnApplyAll();
		m_timeOptionWraps.Clear();
		m_manager.ReplaceAll(timeOptionInfos);
		Sync();
	}

	public void AddRange(TimeOptionInfo[] timeOptionInfos)
	{
		// New options are wrapped by Sync but stay inactive until ApplyAll runs.
		m_manager.AddRange(timeOptionInfos);
		Sync();
	}

	public void Update()
	{
		float curTime = Time.realtimeSinceStartup;
		UpdateRemoveTime(curTime);
		UpdateToolTipTime();
	}

	/// <summary>
	/// In the village HUD only, this writes the remaining time of the buff icon last clicked,
	/// matched by icon handle, into its tooltip.
	/// </summary>
	private void UpdateToolTipTime()
	{
		if (Engine.Instance.UIContainer.CombatHUDScene != null) // 전투 씬에서
			return;
		if (Engine.Instance.UIContainer.HudScene.villageTypeTopGoodsBar == null) // 타운에서 아직 캐릭뷰가 활성화 x
			return;

		VillageTypeTopGoodsBar villageTop = Engine.Instance.UIContainer.HudScene.villageTypeTopGoodsBar;
		for (int i = 0; i < m_timeOptionWraps.Count; ++i)
		{
			TimeOptionWrap optionWrap = m_timeOptionWraps[i];
			if (villageTop == null)
				continue;
			if (optionWrap.IsClicked(villageTop.ClickedBuffHandle))
			{
                villageTop.ChangeBuffIconTime(optionWrap.TimeString);
			}
		}
	}

	private void UpdateRemoveTime(float curTime)
	{
		// The index only advances when nothing was removed, because RemoveAt shifts the later
		// entries down into slot i.
		for (int i = 0; i < m_timeOptionWraps.Count;)
		{
			TimeOptionWrap timeOptionWrap = m_timeOptionWraps[i];
			timeOptionWrap.UpdateElapsedSec(curTime);
			if (timeOptionWrap.TimeOver)
			{
				timeOptionWrap.UnApply();
				RemoveAt(i);
			}
			else
			{
				++i;
			}
		}
	}

	/// <summary>
	/// Removes the same index from both lists to keep them paired, then refreshes the event UI once
	/// per removal.
	/// </summary>
	private void RemoveAt(int index)
	{
		m_timeOptionWraps.RemoveAt(index);
		m_manager.RemoveAt(index);

        RefreshVillageUI();
	}

	/// <summary>
	/// Clears the village bar's buff icons, then reapplies every wrap. Apply un-applies first, so
	/// calling this again does not stack effects.
	/// </summary>
	public void ApplyAll(CreatureScript creature)
	{
		if (Engine.Instance.UIContainer != null &&
		Engine.Instance.UIContainer.HudScene != null &&
		Engine.Instance.UIContainer.HudScene.villageTypeTopGoodsBar != null)
		{
			Engine.Instance.UIContainer.HudScene.villageTypeTopGoodsBar.RemoveAllBuffIcons();
		}
		for (int i = 0; i < m_timeOptionWraps.Count; ++i)
		{
			TimeOptionWrap timeOptionWrap = m_timeOptionWraps[i];
			// Guild buffs are skipped in combat types where CombatTypeHelper does not allow them.
			if (timeOptionWrap.TimeOptionInfo.TimeOptionStamp == TimeOptionStamp.GuildBuff && CombatTypeHelper.CanApplyGuildBuff(Engine.Instance.CombatType) == false)
				continue;
			timeOptionWrap.Apply(creature);
			// A max-HP increase refills the engine's Player to the new maximum, which is not
			// necessarily the creature passed in.
			if (timeOptionWrap.TimeOptionInfo.OptionType == Assets.Script.Engine.Option.OptionType.IncMaxHp_Percent)
			{
				Engine.Instance.Player.FillHpToMax();
			}
		}
        RefreshVillageUI();
	}

	private void UnApplyAll()
	{
		for (int i = 0; i < m_timeOptionWraps.Count; ++i)
		{
			TimeOptionWrap timeOptionWrap = m_timeOptionWraps[i];
			timeOptionWrap.UnApply();
		}
	}

    /// <summary>
    /// Collects the infos of all Event-stamped options in list order; IsTypeOptionByEvent reports
    /// whether this would be non-empty.
    /// </summary>
    public TimeOptionInfo[] GetTypeOptionByEvent()
    {
        List<TimeOptionInfo> result = new List<TimeOptionInfo>();
        for (int i = 0; i < m_timeOptionWraps.Count; i++)
        {
            if (m_timeOptionWraps[i].TimeOptionInfo.TimeOptionStamp == TimeOptionStamp.Event)
            {
                result.Add(m_timeOptionWraps[i].TimeOptionInfo);
            }
        }
        return result.ToArray();
    }

    public bool IsTypeOptionByEvent()
    {
        for (int i = 0; i < m_timeOptionWraps.Count; ++i)
        {
            if (m_timeOptionWraps[i].TimeOptionInfo.TimeOptionStamp == TimeOptionStamp.Event)
            {
                return true;
            }
        }
        return false;
    }

    private void RefreshVillageUI()
    {
        Engine.Instance.EventUIManager.OnUpdateEvents();
    }
	/// <summary>
	/// Pairs a TimeOption with the handles created when it is applied: m_optionHandle for the
	/// effect and m_iconHandle for the HUD icon. Both are null while the wrap is unapplied.
	/// </summary>
	public class TimeOptionWrap
	{
		public TimeOptionManager.TimeOption m_timeOption;
		public IAttachValueHandle m_optionHandle;
		private Handle m_iconHandle;

		public TimeOptionWrap(TimeOptionManager.TimeOption timeOption)
		{
			m_timeOption = timeOption;
		}
		public string TimeString
		{
			get { return m_timeOption.TimeString; }
		}

		public bool TimeOver
		{
			get { return m_timeOption.TimeOver; }
		}

        public TimeOptionInfo TimeOptionInfo
        {
			get { return m_timeOption.m_timeOptionInfo; }
		}

		/// <summary>
		/// Can be called when nothing is applied. Each handle is released once and then nulled; the
		/// icon goes from the combat HUD if one exists, otherwise from the village bar.
		/// </summary>
		public void UnApply()
		{
			if (m_optionHandle != null)
			{
				m_optionHandle.Dispose();
				m_optionHandle = null;
			}
			if (m_iconHandle != null)
			{
				if (Engine.Instance.UIContainer != null)
				{
					if (Engine.Instance.UIContainer.CombatHUDScene != null)
					{
						Engine.Instance.UIContainer.CombatHUDScene.RemoveBuffIcon(m_iconHandle);
					}
					else if (Engine.Instance.UIContainer.HudScene.villageTypeTopGoodsBar != null)
					{
						Engine.Instance.UIContainer.HudScene.villageTypeTopGoodsBar.RemoveBuffIcon(m_iconHandle);
					}
				}
				m_iconHandle = null;
			}
		}

		public void Apply(CreatureScript player)
		{
			UnApply();

			// A blocked option gets neither the effect nor an icon.
			if (CheckUsePossibleType() == false)
			{
				return;
			}

			Assets.Script.Engine.Option.OptionValue optionValue = new Assets.Script.Engine.Option.OptionValue(TimeOptionInfo.OptionType, TimeOptionInfo.OptionValue);
			m_optionHandle = Assets.Script.Engine.Option.OptionApply.ApplyOption(player, optionValue);

			/// 상단 아이콘 붙이기. 기존 버그 fix
			TimeOptionIconTable.Value iconDataTable = TimeOptionIconTable.Get(TimeOptionInfo.OptionType, TimeOptionInfo.TimeOptionStamp, TimeOptionInfo.OptionValue);

			// Without an icon table entry the effect still applies, but no icon is shown.
			if (iconDataTable == null)
				return;
			if (Engine.Instance.UIContainer.CombatHUDScene != null)
			{
				m_iconHandle = Engine.Instance.UIContainer.CombatHUDScene.AddUniqueBuffIcon(iconDataTable.IconURL);
			}
			else if (Engine.Instance.UIContainer.HudScene.villageTypeTopGoodsBar != null)
			{
				m_iconHandle = Engine.Instance.UIContainer.HudScene.villageTypeTopGoodsBar.AddUniqueBuffIcon(iconDataTable.IconURL, iconDataTable.ToolTip);
			}
		}

		/// <summary>
		/// Allows every option in Normal, Coop and EliteRaid. Other combat types block only
		/// Event-stamped IncExp_Percent and IncGold_Percent.
		/// </summary>
		private bool CheckUsePossibleType()
		{
			/// combattype 별 예외처리
			/// guildbuff
			switch (Engine.Instance.CombatType)
			{
				case CombatType.Normal:
				case CombatType.Coop:
				case CombatType.EliteRaid:
					return true;
				default:
					// 타운에선 이벤트 효과는 콤뱃타입이 기본인데 동작 안시킵니다.
					if (TimeOptionInfo.TimeOptionStamp == TimeOptionStamp.Event)
					{
						if (TimeOptionInfo.OptionType == Assets.Script.Engine.Option.OptionType.IncExp_Percent || TimeOptionInfo.OptionType == Assets.Script.Engine.Option.OptionType.IncGold_Percent)
						{
							return false;
						}
					}
					return true;
			}
		}

		public bool IsClicked(Handle toolTipHandle)
		{
			// A null handle on either side means no match, so an unapplied wrap never claims a
			// click.
			if (toolTipHandle == null || m_iconHandle == null)
				return false;
			return toolTipHandle == m_iconHandle;
		}

		public void UpdateElapsedSec(float curTime)
		{
			m_timeOption.UpdateElapsedSec(curTime);
		}
	}
}

namespace Assets.Script.Engine
{
	using ServerLibrary.Packets;
	using Assets.Script.Engine.Option;

	/// <summary>
	/// Holds the option added for the current title, replacing it on each Refresh.
	/// </summary>
	public class TitleOptionManager
	{
		private readonly IOptionManager m_optionManager;

		private IOptionHandle m_option;

		public TitleOptionManager(IOptionManager optionManager)
		{
			m_optionManager = optionManager;
		}

		/// <summary>
		/// The previous title option is disposed first, so an ID of -1 or an unknown title leaves
		/// no title option active. A title's OptionID is added as an Item-category option in
		/// OptionGroup.None.
		/// </summary>
		public void Refresh(int titleTableID)
		{
			ClearOptions();

			if (titleTableID == -1)
				return;

			TitleInfo title = MissionTable.GetTitle(titleTableID);
			if (title == null)
				return;

			m_option = m_optionManager.Add(OptionGroup.None, new OptionTableID(OptionTableID.OptionCat.Item, title.OptionID));
		}

		private void ClearOptions()
		{
			if (m_option == null)
				return;

			m_option.Dispose();
		}
	}
}
