/*
 * Holds the client's mission data as static state. Loader methods parse CSV streams through
 * CSVLoader into lists and dictionaries, one per mission kind. The getters then join those table
 * rows with per-mission MissionSyncData kept in m_missionSyncDatas. Sync data arrives through
 * AppendOrRefreshSyncData, DeleteSyncData or MissionSyncDataRefresh, and each of these rebuilds
 * the clear-count arrays and raises OnMissionsUpdated. Story-mode condition rows have to be loaded
 * before the quest book and story-mode tables, because those loaders look up each row's
 * Condition_Type there and drop rows it can't find. Getters write counts and states onto the
 * stored row objects, so the rows they hand out are shared objects, not fresh copies.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace ServerLibrary.Packets
{
	/// <summary>
	/// 미션 정보 테이블
	/// </summary>
	public static class MissionTable
	{
		#region 타이틀 테이블 Key 값
		private const string _Name = "Name";
		/// <summary>
		/// The title loader also reads _ID, which is declared with the general mission keys below;
		/// const strings can be used wherever they appear in the class.
		/// </summary>
		private const string _TableID = "Mission_Diary_ID";
		private const string _IconURL = "IconURL";
		private const string _OptionID = "OptionID";
		private const string _Desc = "Desc";
		#endregion

		#region 왕실계급 테이블 Key 값
		/// <summary>
		/// Royal-rank headers; the two skill groups are fixed columns with suffixes 1 and 2, and
		/// each one is read as name, icon URL and description.
		/// </summary>
		private const string _Rank = "Rank";
		private const string _NextRankExp = "NextRankExp";
		private const string _Support = "Support";
		private const string _SkillName1 = "Skill1_Name";
		private const string _SkillURL1 = "Skill1_IconURL";
		private const string _SkillDesc1 = "Skill1_Desc";
		private const string _SkillName2 = "Skill2_Name";
		private const string _SkillURL2 = "Skill2_IconURL";
		private const string _SkillDesc2 = "Skill2_Desc";
		#endregion

		#region 일반 미션 테이블 Key 값
		private const string _ID = "ID";
		private const string _MapCategory = "Map_Category";
		private const string _Sub_Type = "Sub_Type";
		private const string _Mission_Name = "Mission_Name";
		private const string _Mission_Desc = "Mission_Desc";
		private const string _Repeat_Count = "Repeat_Count";
		/// <summary>
		/// These point at the first slot of the indexed reward columns (Reward_Type_0, Reward_0).
		/// Single-reward tables read only this slot, while the guardian loaders build Reward_Type_i
		/// and Reward_i names for every slot up to RewardCount.
		/// </summary>
		private const string _Reward_Type = "Reward_Type_0";
		private const string _Reward = "Reward_0";
		private const string _Require_Region_ID = "Require_Region_ID";
		private const string _Next_Mission_ID = "Next_Mission_ID";
		private const string _Infinite_Repeat = "Infinite_Repeat";
		private const string _Group_ID = "Group_ID";
		private const string _RewardRoyalRankEXP = "RewardRoyalRankExp";
		private const string _UI_Move = "UI_Move";
		/// <summary>
		/// These hold the same strings as _Condition and _Condition_Type further down, so both
		/// pairs of constants read the same CSV columns.
		/// </summary>
		private const string _TimeLimitCondition = "Condition";
		private const string _TimeLimitCondition_Type = "Condition_Type";
		private const string _Npc_Name = "Npc_Name";
		private const string _Category_Type = "Category_Type";
		private const string _Deleted = "Deleted";
		private const string _Next_Group_ID = "Next_Group_ID";

		// 몬스터 캠프
		private const string _Npc = "Npc";
		private const string _Npc_Text = "Npc_Text";
		private const string _NpcSubText = "Npc_Sub_Text";
		private const string _Group_Name = "Group_Name";
		// 스토리 모드
		private const string _Reward_Text = "Reward_Text";
		private const string _Condition_Type = "Condition_Type";
		private const string _Condition = "Condition";
		/// <summary>
		/// Type and Value are the headers of the story-mode condition table that
		/// LoadStroyModeCondition reads into m_storyModeConditionInfos.
		/// </summary>
		private const string _StroyModeConditionKey = "Type";
		private const string _StroyModeConditionValue = "Value";
		#endregion

		// 새롭게 추가되는 키값
		#region 신규 추가 키
		private const string _MapID = "MapID";
		private const string _S_Level = "S_Level";
		private const string _Image_Normal = "Image_Normal";
		private const string _Image_Equip = "Image_Equip";
		private const string _Image_Unseal = "Image_Unseal";
		/// <summary>
		/// _SocketType is used as a prefix: LoadSealedBookTable appends 1 to 5 to it to form the
		/// per-socket column names.
		/// </summary>
		private const string _SocketCount = "SocketCount";
		private const string _SocketType = "SocketType";
		private const string _UnsealUniqueID = "UnsealUniqueID";
		private const string _Dec = "Dec";
		#endregion

		#region 수호자 미션 테이블 새로 지정된 새로운 키값
		/// <summary>
		/// Several guardian keys repeat strings from earlier blocks: _Next_ID equals
		/// _Next_Mission_ID, _Next_G_ID equals _Next_Group_ID, _UI_AutoMove equals _UI_Move, and
		/// _Type equals _StroyModeConditionKey. Changing one constant's value only moves the
		/// loaders that use that constant.
		/// </summary>
		private const string _Type = "Type";
		private const string _Type_Text = "Type_Text";
		private const string _Group = "Group";
		private const string _Help_Desc = "Help_Desc";
		private const string _Aim_Desc = "Aim_Desc";
		private const string _Next_ID = "Next_Mission_ID";
		private const string _Next_G_ID = "Next_Group_ID";
		private const string _Unlock_Group_ID = "Unlock_Group_ID";
		private const string _RewardCount = "RewardCount";
		private const string _UI_AutoMove = "UI_Move";
		private const string _UI_AutoMoveID = "UI_MoveID";
		private const string _MapLevel = "MapLevel";
		private const string _Category_ID = "Category_ID";
		#endregion

		/// <summary>타이틀에 대한 컬럼 이름들</summary>
		public static string[] TitleColumnNames
		{
			// Each access builds a new array, so a caller may change the result without touching
			// any shared state.
			get
			{
				return new string[]
				{
					_ID, _TableID, _IconURL, _Name, _Desc, _OptionID,
				};
			}
		}

		/// <summary>타이틀 테이블 로드</summary>
		public static void LoadTitle(Stream stream)
		{
			// Every row becomes a TitleInfo appended to m_titleList in file order. Nothing is
			// deduplicated, so loading twice without Clear doubles the list, and GetTitle then
			// finds the first copy.
			CSVData csvData = CSVLoader.Load(stream);

			for (int i = 0; i < csvData.RowCount; ++i)
			{
				var row = csvData.GetRow(i);

				TitleInfo info = new TitleInfo(
					row.GetInt(_ID),
					row.GetInt(_TableID),
					row.GetString(_IconURL),
					row.GetString(_Name),
					row.GetString(_Desc),
					row.GetInt(_OptionID)
				);

				m_titleList.Add(info);
			}
		}

		/// <summary>왕실계급 컬럼 이름들</summary>
		public static string[] RoyalColumnNames
		{
			// Lists the headers LoadRoyalRank reads, in the same order it passes them to the
			// RoyalRankInfo constructor.
			get
			{
				return new string[]
				{
					_Rank, _IconURL, _Name, _NextRankExp, _Support, _OptionID, _SkillName1, _SkillURL1, _SkillDesc1, _SkillName2, _SkillURL2, _SkillDesc2
				};
			}
		}

		/// <summary>왕실계급 테이블 로드</summary>
		public static void LoadRoyalRank(Stream stream)
		{
			CSVData csvData = CSVLoader.Load(stream);

			for (int i = 0; i < csvData.RowCount; ++i)
			{
				var row = csvData.GetRow(i);
				// The rank is the dictionary key, so Dictionary.Add throws ArgumentException on a
				// repeated Rank, whether the repeat is within one file or comes from a reload
				// without Clear.
				var rank = row.GetInt(_Rank);
				RoyalRankInfo royalRankInfo = new RoyalRankInfo(
					rank,
					row.GetString(_IconURL),
					row.GetString(_Name),
					row.GetInt(_NextRankExp),
					row.SafeGetInt(_Support),
					row.GetInt(_OptionID),
					row.GetString(_SkillName1),
					row.GetString(_SkillURL1),
					row.GetString(_SkillDesc1),
					row.GetString(_SkillName2),
					row.GetString(_SkillURL2),
					row.GetString(_SkillDesc2)
				);

				m_royalRankList.Add(rank, royalRankInfo);
			}
		}

		/// <summary>일일임무(프루유성에서 해금된다.)</summary>
		public static string[] DiaryColumnNames
		{
			// Same columns, in the same order, that LoadDiary reads for each row.
			get
			{
				return new string[]
				{
					_ID, _IconURL, _Sub_Type, _Mission_Name, _Mission_Desc, _Repeat_Count, _Reward_Type, _Reward, _Require_Region_ID, _Next_Mission_ID, _Infinite_Repeat ,_Group_ID,  _RewardRoyalRankEXP
				};
			}
		}

		/// <summary>일일임무(프루유성에서 해금된다.) 로드</summary>
		public static void LoadDiary(Stream stream)
		{
			// Rows are packed into arrays of consecutive rows that share a Group_ID; whenever the
			// group changes, the rows collected so far are flushed into m_diaryMission. For group
			// IDs 1,1,2,1 in file order the result is three arrays, [1,1], [2] and [1], because a
			// group that reappears later starts a new array.
			CSVData csvData = CSVLoader.Load(stream);
			// Starting at 0 means leading rows with Group_ID 0 join the first list without a
			// flush. The Count check below keeps an empty array out when the first row's group
			// differs.
			int groubCheck = 0;
			List<MissionDiaryInfo> list = new List<MissionDiaryInfo>();
			foreach (CSVRow row in csvData)
			{
				int id = row.SafeGetInt(_ID);
				string iconURL = row.GetString(_IconURL);
				// Enum.Parse throws on a Sub_Type or Reward_Type that names no enum member. This
				// loader has no catch, so such a row ends the whole load with an exception.
				MissionDiaryCategory category = (MissionDiaryCategory)Enum.Parse(typeof(MissionDiaryCategory), row.GetString(_Sub_Type));
				string missionName = row.GetString(_Mission_Name);
				string missionDesc = row.GetString(_Mission_Desc);
				int repeatCount = row.GetInt(_Repeat_Count);
				RewardType rewardType = (RewardType)Enum.Parse(typeof(RewardType), row.GetString(_Reward_Type));
				int reward = row.GetInt(_Reward);
				int requireRegionID = row.GetInt(_Require_Region_ID);
				int nextMissionID = row.GetInt(_Next_Mission_ID);
				// Only an exact uppercase Y counts as true; any other text, lowercase y included,
				// gives false.
				bool infiniteRepeat = row.GetString(_Infinite_Repeat) == "Y";
				int groupID = row.GetInt(_Group_ID);
				int rewardRoyalRankExp = row.GetInt(_RewardRoyalRankEXP);

				MissionDiaryInfo info = new MissionDiaryInfo(
					id,
					iconURL,
					category,
					missionName,
					missionDesc,
					repeatCount,
					rewardType,
					reward,
					requireRegionID,
					nextMissionID,
					infiniteRepeat,
					groupID,
					rewardRoyalRankExp
				);
				if (groubCheck != groupID)
				{
					if (list.Count > 0)
					{
						m_diaryMission.Add(list.ToArray());
					}
					list.Clear();
					list = new List<MissionDiaryInfo>();
					list.Add(info);
					groubCheck = groupID;
				}
				else
				{
					list.Add(info);
					groubCheck = groupID;
				}

			}
			// Flushes the final group. The loop only flushes when a later row's group differs, so
			// the last group is never written inside it.
			if (list.Count > 0)
			{
				m_diaryMission.Add(list.ToArray());
			}
		}

		/// <summary>일일임무 타임리미트 관련 컬럼 이름들</summary>
		public static string[] TimeColumnNames
		{
			get
			{
				return new string[]
				{
					_ID, _IconURL, _Sub_Type, _Mission_Name, _Mission_Desc, _Repeat_Count, _Reward_Type, _Reward, _UI_Move
				};
			}
		}

		/// <summary>일일임무 타임리미트 테이블 로드</summary>
		public static void LoadTimeLimit(Stream stream)
		{
			// Parses each row straight into m_timeLimitMissionInfos. Besides the TimeColumnNames
			// columns it also reads Condition and Condition_Type. UI_Move is treated as a Y flag
			// here, while the quest book loader reads the same column as an integer.
			CSVData csvData = CSVLoader.Load(stream);

			foreach (CSVRow row in csvData)
			{
				MissionTimeLimitInfo info = new MissionTimeLimitInfo(
					row.SafeGetInt(_ID),
					row.GetString(_IconURL),
					(MissionTimeLimitType)Enum.Parse(typeof(MissionTimeLimitType), row.GetString(_Sub_Type)),
					row.GetString(_Mission_Name),
					row.GetString(_Mission_Desc),
					row.GetString(_TimeLimitCondition),
					row.GetString(_TimeLimitCondition_Type),
					row.GetInt(_Repeat_Count),
					(RewardType)Enum.Parse(typeof(RewardType), row.GetString(_Reward_Type)),
					row.GetInt(_Reward),
					row.GetString(_UI_Move) == "Y"
				);

				m_timeLimitMissionInfos.Add(info);
			}
		}

		/// <summary>히든미션 관련 컬럼 이름들</summary>
		public static string[] HiddenMissionColumnNames
		{
			get
			{
				return new string[]
				{
					_ID, _Mission_Name, _Repeat_Count, _Reward_Type, _Reward, _Npc, _Npc_Name, _Reward_Text
				};
			}
		}

		/// <summary>히든미션 테이블 로드</summary>
		public static void LoadHiddenMission(Stream stream)
		{
			// Rows land in m_hidddenMissionInfos in file order. GetHiddenMissionSyncData and
			// GetMissionName scan that list front to back, so an earlier row wins when two rows
			// match.
			CSVData csvData = CSVLoader.Load(stream);

			foreach (CSVRow row in csvData)
			{
				HiddenMissionInfo info = new HiddenMissionInfo(
					row.SafeGetInt(_ID),
					row.GetString(_Mission_Name),
					row.GetInt(_Repeat_Count),
					(RewardType)Enum.Parse(typeof(RewardType), row.GetString(_Reward_Type)),
					row.GetInt(_Reward),
					row.GetString(_Npc),
					row.GetString(_Npc_Name),
					row.GetString(_Reward_Text)
				);

				m_hidddenMissionInfos.Add(info);
			}
		}

		/// <summary>성장형 패키지바</summary>
		public static string[] GrowthPackageColumnNames
		{
			get
			{
				return new string[]
				{
					_ID, _Sub_Type, _Category_Type, _Mission_Name, _Condition_Type, _Condition, _Reward, _Next_Mission_ID
				};
			}
		}

		/// <summary>성장형 패키지바</summary>
		public static void LoadGrowthPackageTable(Stream stream)
		{
			// Rows flagged Deleted as Y or y are skipped. Each kept row first gets its chain head
			// from FindGrowthPackageMainMissionId, which only sees rows already stored, and is
			// then filed by Category_Type through MakeCategoryList. The file therefore has to list
			// a chain's earlier steps before the steps they point to.
			CSVData csvData = CSVLoader.Load(stream);

			for (int i = 0; i < csvData.RowCount; ++i)
			{
				var row = csvData.GetRow(i);
				// The Deleted column isn't listed in GrowthPackageColumnNames, but it is read for
				// every row.
				string read_Deleted = row.GetString(_Deleted);
				if (read_Deleted == "Y" || read_Deleted == "y")
				{
					continue;
				}
				var missionId = row.GetInt(_ID);
				var missionType = row.GetEnum<GrowthPackageType>(_Category_Type);
				MissionGrowthPackageInfo growthPackageInfo = new MissionGrowthPackageInfo(
					FindGrowthPackageMainMissionId(missionId, missionType),
					missionId,
					missionType,
					row.GetString(_Mission_Name),
					row.GetEnum<GrowthPackageConditionType>(_Condition_Type),
					row.GetInt(_Condition),
					row.GetInt(_Reward),
					row.GetInt(_Next_Mission_ID)
				);

				// MakeCategoryList may drop this row when its type already holds a row with the
				// same Condition. The require-level update below still runs for a dropped row.
				MakeCategoryList(missionType, growthPackageInfo);

				//낮은레벨 구매 제한
				if (missionType == GrowthPackageType.Special1)
				{
					// Lowers the shop's minimum purchase level to the smallest Condition seen
					// among Special1 rows, and Special2 does the same below. For example,
					// Conditions 30, 20 and 40 leave it at 20 if it started higher. Nothing here
					// raises the value, so a reload keeps any lower value set earlier.
					ShopDataManager.GROWTH_PACKAGE_1_REQUIRE_LEVEL = Mathf.Min(ShopDataManager.GROWTH_PACKAGE_1_REQUIRE_LEVEL, growthPackageInfo.Condition);
				}
				else if (missionType == GrowthPackageType.Special2)
				{
					ShopDataManager.GROWTH_PACKAGE_2_REQUIRE_LEVEL = Mathf.Min(ShopDataManager.GROWTH_PACKAGE_2_REQUIRE_LEVEL, growthPackageInfo.Condition);
				}
			}
		}

		public static MissionGrowthPackageInfo[] GetMissionGrowthPackage(GrowthPackageType type)
		{
			// Returns a fresh array copy of the type's list, or null when no row of that type was
			// loaded; TryGetValue replaces the empty list created here.
			List<MissionGrowthPackageInfo> infos = new List<MissionGrowthPackageInfo>();
			bool success = m_growthPackageMissionInfos.TryGetValue(type, out infos);
			if (success)
			{
				return infos.ToArray();
			}
			return null;
		}

		public static Dictionary<GrowthPackageType, List<MissionGrowthPackageInfo>> GetAllMissionGrowthPackage()
		{
			// Hands out the live dictionary, so changes a caller makes are seen by every other
			// getter and by later loads.
			return m_growthPackageMissionInfos;
		}

		/// <summary>
		/// Walks backward along Next_Mission_ID links within one package type until it reaches a
		/// row that no stored row points to. Example: with stored rows 101→102 and 102→103, asking
		/// for 103 finds 102, then 101, and returns 101. A row with no stored predecessor returns
		/// its own ID.
		/// </summary>
		private static int FindGrowthPackageMainMissionId(int missionId, GrowthPackageType missionType)
		{
			// The type has no rows yet, so the mission is its own chain head.
			if (m_growthPackageMissionInfos == null || m_growthPackageMissionInfos.ContainsKey(missionType) == false)
			{
				return missionId;
			}
			List<MissionGrowthPackageInfo> list = m_growthPackageMissionInfos[missionType];
			// List.Find returns the first predecessor in load order when several rows point at the
			// same ID.
			MissionGrowthPackageInfo info = list.Find((missionInfo) =>
			{
				return missionInfo.Next_Mission_ID == missionId;
			});
			if (info != null)
			{
				return FindGrowthPackageMainMissionId(info.ID, missionType);
			}
			return missionId;
		}

		/// <summary>
		/// Creates the type's list on first use. After that, a row is appended only when no stored
		/// row of that type has the same Condition, so of two rows with Condition 10 only the first
		/// one loaded is kept.
		/// </summary>
		private static void MakeCategoryList(GrowthPackageType key, MissionGrowthPackageInfo info)
		{
			List<MissionGrowthPackageInfo> list = new List<MissionGrowthPackageInfo>();
			if (m_growthPackageMissionInfos.TryGetValue(key, out list))
			{
				bool hasSame = false;
				for (int i = 0; i < list.Count; ++i)
				{
					if (list[i].Condition == info.Condition)
					{
						hasSame = true;
					}
				}
				if (!hasSame)
				{
					m_growthPackageMissionInfos[key].Add(info);
				}
			}
			else
			{
				list = new List<MissionGrowthPackageInfo>();
				list.Add(info);
				m_growthPackageMissionInfos.Add(key, list);
			}
		}

		public static MissionGrowthPackageInfo GetMissionGrowthPackage(int id)
		{
			// Searches every package type's list and returns the first row with the ID, or null;
			// the dictionary's enumeration order decides which type is checked first.
			foreach (var keyValue in m_growthPackageMissionInfos)
			{
				List<MissionGrowthPackageInfo> value = keyValue.Value;
				for (int i = 0; i < value.Count; ++i)
				{
					if (value[i].ID == id)
					{
						return value[i];
					}
				}
			}
			return null;
		}

		/// <summary>퀘스트 북(프루유성에서 해금된다.)</summary>
		public static string[] QuestBookColumnNames
		{
			get
			{
				return new string[]
				{
					_ID, _MapCategory, _Sub_Type, _Mission_Name, _Mission_Desc, _Condition_Type,
					_Repeat_Count, _Reward_Type, _Reward, _Require_Region_ID, _Next_Mission_ID,
					_Infinite_Repeat, _UI_Move, _Group_ID, _Next_Group_ID,
					_Npc, _Npc_Name, _Npc_Text, _NpcSubText, _Group_Name, _Reward_Text
				};
			}
		}

		/// <summary>퀘스트 북(프루유성에서 해금된다.) 로드</summary>
		public static void LoadQuestBook(Stream stream)
		{
			// The highest Map_Category seen is recorded before the condition check. Rows later
			// skipped for an unknown Condition_Type still raise QuestTotalCategory.
			CSVData csvData = CSVLoader.Load(stream);

			foreach (CSVRow row in csvData)
			{
				int worldMapCategory = row.GetInt(_MapCategory);
				if (worldMapCategory > m_questCategoryCount)
				{
					m_questCategoryCount = worldMapCategory;
				}
				MissionStoryModeConditionInfo conditionInfo;
				// Rows whose Condition_Type has no entry in m_storyModeConditionInfos are dropped
				// without notice, which is why LoadStroyModeCondition has to run first.
				if (!m_storyModeConditionInfos.TryGetValue(row.GetString(_Condition_Type), out conditionInfo))
				{
					continue;
				}

				MissionQuestBookInfo info = new MissionQuestBookInfo(
					row.SafeGetInt(_ID),
					worldMapCategory,
					row.GetString(_Sub_Type),
					row.GetString(_Mission_Name),
					row.GetString(_Mission_Desc),
					conditionInfo,
					row.GetInt(_Repeat_Count),
					(RewardType)Enum.Parse(typeof(RewardType), row.GetString(_Reward_Type)),
					row.GetInt(_Reward),
					row.GetInt(_Require_Region_ID),
					row.GetInt(_Next_Mission_ID),
					row.GetString(_Infinite_Repeat) == "Y",
					row.GetInt(_UI_Move),
					row.GetInt(_Group_ID),
					row.GetInt(_Next_Group_ID),
					row.GetString(_Npc),
					row.GetString(_Npc_Name),
					row.GetString(_NpcSubText),
					row.GetString(_Npc_Text),
					row.GetString(_Group_Name),
					row.GetString(_Reward_Text)
				);

				m_questBookMissionInfos.Add(info);
			}
		}

		/// <summary>스토리 미션</summary>
		public static string[] StoryModeColumnNames
		{
			get
			{
				return new string[]
				{
					_ID, _Sub_Type, _Condition_Type, _Condition, _Repeat_Count, _Reward_Type, _Reward, _Require_Region_ID, _Next_Mission_ID, _Infinite_Repeat
				};
			}
		}

		/// <summary>스토리 미션</summary>
		public static void LoadStoryMode(MemoryStream stream)
		{
			// A row with an unknown Sub_Type, Reward_Type or Condition_Type is skipped. Enum.Parse
			// throws for a bad enum name, the dictionary indexer throws KeyNotFoundException for a
			// missing condition key, and the bare catch turns either case into continue.
			CSVData csvData = CSVLoader.Load(stream);

			foreach (CSVRow row in csvData)
			{
				MissionStoryModeCategory missionStoryType;
				MissionStoryModeConditionInfo conditionInfo;
				RewardType rewardType;
				try
				{
					missionStoryType = (MissionStoryModeCategory)Enum.Parse(typeof(MissionStoryModeCategory), row.GetString(_Sub_Type));
					conditionInfo = m_storyModeConditionInfos[row.GetString(_Condition_Type)];
					rewardType = (RewardType)Enum.Parse(typeof(RewardType), row.GetString(_Reward_Type));
				}
				catch
				{
					continue;
				}

				// The Condition column is passed as its raw string, while the story-mode getters
				// below compare and sort by the info's integer Condition property.
				MissionStoryModeInfo info = new MissionStoryModeInfo(
					row.SafeGetInt(_ID),
					missionStoryType,
					conditionInfo,
					row.GetString(_TimeLimitCondition),
					row.GetInt(_Repeat_Count),
					rewardType,
					row.GetInt(_Reward),
					row.GetInt(_Require_Region_ID),
					row.GetInt(_Next_Mission_ID),
					row.GetString(_Infinite_Repeat) == "Y"
				);

				m_storyModeMissionInfos.Add(info);
			}
		}

		/// <summary>퀘스트 북 최대 카테고리(탭으로 뿌림)</summary>
		public static int QuestTotalCategory
		{
			get
			{
				// Holds the largest Map_Category number read, or -1 before any quest book row is
				// loaded. It is a maximum, not a count of distinct categories, and Clear doesn't
				// reset it.
				return m_questCategoryCount;
			}
		}

		/// <summary>스토리 모드 컨디션을 테이블에서 읽는다.</summary>
		/// <param name="stream"></param>
		public static void LoadStroyModeCondition(MemoryStream stream)
		{
			// The first row for each Type wins; later rows with the same Type are ignored rather
			// than replacing it or throwing. Reloading therefore keeps the old values, since Clear
			// doesn't empty this dictionary.
			CSVData csvData = CSVLoader.Load(stream);

			foreach (CSVRow row in csvData)
			{
				string key = row.GetString(_StroyModeConditionKey);
				int value = row.GetInt(_StroyModeConditionValue);

				if (!m_storyModeConditionInfos.ContainsKey(key))
				{
					MissionStoryModeConditionInfo info = new MissionStoryModeConditionInfo(
						key,
						value
					);
					m_storyModeConditionInfos.Add(key, info);
				}
			}
		}

		/// <summary>스토리 모드 컨디션 정보을 얻어온다.</summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static MissionStoryModeConditionInfo GetStoryModeConditionInfo(string key)
		{
			// An unknown key yields a new placeholder with key None and value 0 rather than null,
			// so callers can read it without a null check.
			if (!m_storyModeConditionInfos.ContainsKey(key))
			{
				return new MissionStoryModeConditionInfo("None", 0);
			}

			return m_storyModeConditionInfos[key];
		}

		/// <summary>
		/// Reverse lookup by Value. It returns the first match in dictionary enumeration order when
		/// several keys share a value, and the same None/0 placeholder when none matches.
		/// </summary>
		public static MissionStoryModeConditionInfo GetStoryModeConditionInfo(int value)
		{
			var etr = m_storyModeConditionInfos.GetEnumerator();
			while (etr.MoveNext())
			{
				if (etr.Current.Value.Value == value)
				{
					return etr.Current.Value;
				}
			}
			return new MissionStoryModeConditionInfo("None", 0);
		}

		public static string[] ExploratinColumnNames
		{
			get
			{
				return new string[]
				{
					_ID, _MapID, _S_Level, _Sub_Type, _Category_Type, _Mission_Name, _Mission_Desc, _Condition_Type, _Condition, _Repeat_Count, _Reward_Type, _Reward , _IconURL
				};
			}
		}

		public static void LoadExploration(MemoryStream stream)
		{
			// As with story mode, a row whose Category_Type, Reward_Type or Sub_Type isn't an enum
			// member name is skipped by the catch.
			CSVData csvData = CSVLoader.Load(stream);

			foreach (CSVRow row in csvData)
			{
				Exploration_CategoryType category;
				Exploration_SubType subType;
				RewardType rewardType;
				try
				{
					category = (Exploration_CategoryType)System.Enum.Parse(typeof(Exploration_CategoryType), row.GetString(_Category_Type));
					rewardType = (RewardType)Enum.Parse(typeof(RewardType), row.GetString(_Reward_Type));
					subType = (Exploration_SubType)System.Enum.Parse(typeof(Exploration_SubType), row.GetString(_Sub_Type));
				}
				catch
				{
					continue;
				}

				MissionExplorationInfo info = new MissionExplorationInfo(
					row.SafeGetInt(_ID), row.GetInt(_MapID), row.GetInt(_S_Level), subType, category,
					row.GetString(_Mission_Name), row.GetString(_Mission_Desc), row.GetString(_Condition_Type), row.GetString(_Condition),
					row.GetInt(_Repeat_Count), rewardType, row.GetInt(_Reward), row.GetString(_IconURL));

				m_explorationInfos.Add(info);
			}
		}

		public static List<MissionExplorationInfo> GetAllExplorationInfo(MapID missionId)
		{
			// Filters by the MapID's RawValue and returns a new list of table rows without merging
			// any sync data.
			return m_explorationInfos.FindAll(x => x.MapID == missionId.RawValue);
		}

		public static string[] SealedBookColumnNames
		{
			// _SocketType appears here once as a bare prefix, while the loader reads the numbered
			// columns SocketType1 to SocketType5.
			get
			{
				return new string[]
				{
					_ID, _Name, _Image_Normal, _Image_Equip, _Image_Unseal, _Condition_Type, _Condition, _Repeat_Count, _Mission_Desc, _SocketCount ,
					_SocketType, _UnsealUniqueID , _Dec
				};
			}
		}

		public static void LoadSealedBookTable(MemoryStream stream)
		{
			CSVData csvData = CSVLoader.Load(stream);

			foreach (CSVRow row in csvData)
			{
				int socketCount = row.GetInt(_SocketCount);
				// Rows with a SocketCount of zero or less are skipped entirely.
				if (socketCount <= 0)
				{
					continue;
				}

				// Always reads five socket columns, SocketType1 through SocketType5, whatever
				// SocketCount says; a count of 2 still fills all five slots from the file.
				int[] sockteType = new int[5];
				for (int i = 1; i <= 5; ++i)
				{
					string socketTypeName = _SocketType + i;
					int socket = row.GetInt(socketTypeName);
					sockteType[i - 1] = socket;
				}

				var sealedBookTableInfo = new SealedBookTableInfo(
					row.SafeGetInt(_ID),
					row.GetString(_Name),
					row.GetString(_Image_Normal),
					row.GetString(_Image_Equip),
					row.GetString(_Image_Unseal),
					row.GetString(_Condition_Type),
					row.GetString(_Condition),
					row.GetInt(_Repeat_Count),
					row.GetString(_Mission_Desc),
					socketCount,
					sockteType,
					row.GetInt(_UnsealUniqueID),
					row.GetString(_Dec)
				);

				m_sealedBookTableInfos.Add(sealedBookTableInfo);
			}
		}

		/// <summary>수호자 미션</summary>
		/// <returns>Column Keys.</returns>
		public static string[] GuardianMissionColumnNames
		{
			// The indexed Reward_Type_i and Reward_i columns aren't listed here; the guardian
			// loaders build those names from RewardCount.
			get
			{
				return new string[]
				{
				 _ID, _Type, _Type_Text, _Group, _Mission_Name, _Mission_Desc, _Help_Desc, _Aim_Desc, _Condition_Type, _Condition, _Repeat_Count
				 ,_Next_ID, _Next_G_ID, _Unlock_Group_ID, _RewardCount, _UI_AutoMove, _UI_AutoMoveID, _MapLevel, _Category_ID
				};
			}
		}

		/// <summary>수호자 미션 테이블을 로드합니다.</summary>
		/// <param name="stream">Stream.</param>
		public static void LoadGuardianMissionkTable(MemoryStream stream)
		{
			// RewardCount decides how many indexed reward columns are read. With RewardCount 2,
			// the loader reads Reward_Type_0/Reward_0 and Reward_Type_1/Reward_1 into two parallel
			// lists in the same order. A count of 0 or less gives two empty lists.
			CSVData csvData = CSVLoader.Load(stream);

			foreach (CSVRow row in csvData)
			{
				List<RewardType> rewardType = new List<RewardType>();
				List<int> rewards = new List<int>();
				rewardType.Clear();
				rewards.Clear();

				// The loop bound calls GetInt on every pass, so RewardCount is read again before
				// each iteration and once more for the final check.
				for (int i = 0; i < row.GetInt(_RewardCount); i++)
				{
					string rewardtype = "Reward_Type_" + i.ToString();
					string reward = "Reward_" + i.ToString();
					rewardType.Add(row.GetEnum<RewardType>(rewardtype));
					rewards.Add(row.GetInt(reward));
				}

				GuardianMissionTableInfo info = new GuardianMissionTableInfo(
					row.SafeGetInt(_ID),
					row.GetEnum<GuardianMission_Type>(_Type),
					row.GetString(_Type_Text),
					row.GetInt(_Group),
					row.GetString(_Mission_Name),
					row.GetString(_Mission_Desc),
					row.GetString(_Help_Desc),
					row.GetString(_Aim_Desc),
					row.GetString(_Condition_Type),
					row.GetString(_Condition),
					row.GetInt(_Repeat_Count),
					row.GetInt(_Next_ID),
					row.GetInt(_Next_G_ID),
					row.GetInt(_Unlock_Group_ID),
					row.GetInt(_RewardCount),
					rewardType,
					rewards,
					row.GetEnum<AutoMoveType>(_UI_AutoMove),
					row.GetInt(_UI_AutoMoveID),
					row.GetInt(_MapLevel),
					row.GetInt(_Category_ID)
				);

				m_guardianMissionTableInfos.Add(info);
			}
		}

		/// <summary>
		/// Parses the same columns the same way as LoadGuardianMissionkTable, but stores into
		/// m_guardianPreviousMissionTableInfos; GetGuardianMissionRewardInfo reads this list for
		/// StageClear.
		/// </summary>
		public static void LoadGuardianPreviousMissionkTable(MemoryStream stream)
		{
			CSVData csvData = CSVLoader.Load(stream);

			foreach (CSVRow row in csvData)
			{
				List<RewardType> rewardType = new List<RewardType>();
				List<int> rewards = new List<int>();
				rewardType.Clear();
				rewards.Clear();

				for (int i = 0; i < row.GetInt(_RewardCount); i++)
				{
					string rewardtype = "Reward_Type_" + i.ToString();
					string reward = "Reward_" + i.ToString();
					rewardType.Add(row.GetEnum<RewardType>(rewardtype));
					rewards.Add(row.GetInt(reward));
				}

				GuardianMissionTableInfo info = new GuardianMissionTableInfo(
					row.SafeGetInt(_ID),
					row.GetEnum<GuardianMission_Type>(_Type),
					row.GetString(_Type_Text),
					row.GetInt(_Group),
					row.GetString(_Mission_Name),
					row.GetString(_Mission_Desc),
					row.GetString(_Help_Desc),
					row.GetString(_Aim_Desc),
					row.GetString(_Condition_Type),
					row.GetString(_Condition),
					row.GetInt(_Repeat_Count),
					row.GetInt(_Next_ID),
					row.GetInt(_Next_G_ID),
					row.GetInt(_Unlock_Group_ID),
					row.GetInt(_RewardCount),
					rewardType,
					rewards,
					row.GetEnum<AutoMoveType>(_UI_AutoMove),
					row.GetInt(_UI_AutoMoveID),
					row.GetInt(_MapLevel),
					row.GetInt(_Category_ID)
				);

				m_guardianPreviousMissionTableInfos.Add(info);
			}
		}

		/// <summary>
		/// Same parsing again, stored into m_guardianPrevious2MissionTableInfos;
		/// GetGuardianMissionRewardInfo reads this list for Default.
		/// </summary>
		public static void LoadGuardianPrevious2MissionkTable(MemoryStream stream)
		{
			CSVData csvData = CSVLoader.Load(stream);

			foreach (CSVRow row in csvData)
			{
				List<RewardType> rewardType = new List<RewardType>();
				List<int> rewards = new List<int>();
				rewardType.Clear();
				rewards.Clear();

				for (int i = 0; i < row.GetInt(_RewardCount); i++)
				{
					string rewardtype = "Reward_Type_" + i.ToString();
					string reward = "Reward_" + i.ToString();
					rewardType.Add(row.GetEnum<RewardType>(rewardtype));
					rewards.Add(row.GetInt(reward));
				}

				GuardianMissionTableInfo info = new GuardianMissionTableInfo(
					row.SafeGetInt(_ID),
					row.GetEnum<GuardianMission_Type>(_Type),
					row.GetString(_Type_Text),
					row.GetInt(_Group),
					row.GetString(_Mission_Name),
					row.GetString(_Mission_Desc),
					row.GetString(_Help_Desc),
					row.GetString(_Aim_Desc),
					row.GetString(_Condition_Type),
					row.GetString(_Condition),
					row.GetInt(_Repeat_Count),
					row.GetInt(_Next_ID),
					row.GetInt(_Next_G_ID),
					row.GetInt(_Unlock_Group_ID),
					row.GetInt(_RewardCount),
					rewardType,
					rewards,
					row.GetEnum<AutoMoveType>(_UI_AutoMove),
					row.GetInt(_UI_AutoMoveID),
					row.GetInt(_MapLevel),
					row.GetInt(_Category_ID)
				);

				m_guardianPrevious2MissionTableInfos.Add(info);
			}
		}

		public static GuardianMissionTableInfo GetGuardianMissionRewardInfo(int id, GuardinRewardType type)
		{
			// Picks one of the three guardian lists by reward type and returns the first row with
			// the ID, or null. A type without a case keeps this empty list and so always returns
			// null.
			List<GuardianMissionTableInfo> ll = new List<GuardianMissionTableInfo>();
			switch (type)
			{
				case GuardinRewardType.Default:
					ll = m_guardianPrevious2MissionTableInfos;
					break;
				case GuardinRewardType.StageClear:
					ll = m_guardianPreviousMissionTableInfos;
					break;
				case GuardinRewardType.NewUser:
					ll = m_guardianMissionTableInfos;
					break;
			}
			for (int i = 0; i < ll.Count; ++i)
			{
				if (ll[i].ID == id)
					return ll[i];
			}
			return null;
		}

		/// <summary>나의 왕실계급 타이틀 이름을 가져옵니다.</summary>
		public static string GetMyRoyalRankName()
		{
			// With no player the result is an empty string. GetRoyalRankInfo never returns null,
			// so an unknown rank yields the Name held by a default-constructed RoyalRankInfo.
			if (Engine.Instance.Player != null)
			{
				RoyalRankInfo info = GetRoyalRankInfo(Engine.Instance.Player.RoyalRank);
				if (info != null)
				{
					return info.Name;
				}
			}
			return string.Empty;
		}

		/// <summary>전체 왕실계급 정보</summary>
		public static RoyalRankInfo[] GetRankInfo()
		{
			// Values come in dictionary enumeration order, which isn't guaranteed to be sorted by
			// rank.
			return m_royalRankList.Values.ToArray();
		}

		/// <summary>왕실계급 정보를 찾는다..(server compatible)</summary>
		public static RoyalRankInfo GetRoyalRankInfo(int rank)
		{
			// An unknown rank returns a new default RoyalRankInfo rather than null;
			// ClearRoyalRankState relies on this when it reads NextLevelExp without a null check.
			if (!m_royalRankList.ContainsKey(rank))
			{
				return new RoyalRankInfo();
			}
			return m_royalRankList[rank];
		}

		public static TitleInfo[] GetTitleList()
		{
			// Refreshes every title's state from sync data before copying. The array is new, but
			// it holds the same TitleInfo objects stored in m_titleList.
			TitleClearStateCheck();
			return m_titleList.ToArray();
		}

		public static TitleInfo GetTitle(int index)
		{
			// Matches on Index and returns the first hit, or null.
			for (int i = 0; i < m_titleList.Count; ++i)
			{
				if (m_titleList[i].Index == index)
				{
					return m_titleList[i];
				}
			}
			return null;
		}

		private static void TitleClearStateCheck()
		{
			for (int i = 0; i < m_titleList.Count; ++i)
			{
				var data = m_titleList[i];
				// TitleInfo is a reference type (GetTitle can return null for it), so changes made
				// through this local land on the stored object.
				CompareSyncDatas(ref data);
			}
		}

		/// <summary>
		/// When diary sync data exists for the title's diary table ID, the state and current count
		/// come from it and the target count comes from the diary table row; GetDiaryInfo has to
		/// find that row because its result is read directly. Otherwise the title becomes
		/// NOT_ACEEPTABLE if its Index is listed in Engine.Instance.EarnedTitles. If neither
		/// applies, the state is left as it was.
		/// </summary>
		private static void CompareSyncDatas(ref TitleInfo info)
		{
			MissionSyncData syncData;
			MissionInfoKey key = new MissionInfoKey();
			key.MissionType = MissionType.MISSION_TYPE_DIARY;
			key.ID = new MissionTableID(info.DiaryTableID);

			if (m_missionSyncDatas.TryGetValue(key, out syncData))
			{
				info.TitleState = GetQuestStateFromMissionStatusType(syncData.MissionStatus);
				MissionDiaryInfo diaryInfo = GetDiaryInfo(new MissionTableID(info.DiaryTableID));
				info.RepeatCount = diaryInfo.RepeatCount;
				info.nowCount = syncData.RepeatCount.RawValue;
			}
			else
			{
				int[] intarray = Engine.Instance.EarnedTitles;
				for (int i = 0; i < intarray.Length; ++i)
				{
					if (intarray[i] == info.Index)
					{
						info.TitleState = (int)QuestStateType.NOT_ACEEPTABLE;
					}
				}

			}
		}

		/// <summary>
		/// Raised by MissionsUpdated, which every sync-dictionary change in this class calls once
		/// per batch.
		/// </summary>
		public static event Action OnMissionsUpdated;

		/// <summary>
		/// MissionTable 내부의 미션에 대한 정보가 변경이 있을 시 이벤트가 발생하고 손되어야합니다.
		/// 변경되는 시점은 서버로 부터 받는 AcknowledgeMissionsPacket 을 받은 이후 변경됩니다.
		/// </summary>
		public static void MissionsUpdated()
		{
			// Null means no subscribers; the check keeps the raise from throwing when nothing is
			// listening.
			if (OnMissionsUpdated != null)
			{
				OnMissionsUpdated();
			}
		}

		[Obsolete("Use OnMissionsUpdated() event.")]
		public static bool DirtyFlag()
		{
			// Within this class the flag is only set and cleared through these calls; nothing else
			// here reads or writes it.
			return m_dirtyFlag;
		}

		[Obsolete("Use MissionsUpdated().")]
		public static void SetDirty()
		{
			m_dirtyFlag = true;
		}

		[Obsolete]
		public static void ClearDirtyFlag()
		{
			m_dirtyFlag = false;
		}

		/// <summary>
		/// Inserts or replaces each entry under its RootKey, so when the array holds the same key
		/// twice the later element wins. After the merge it rebuilds all clear counters from the
		/// full dictionary and raises OnMissionsUpdated once for the whole batch.
		/// </summary>
		public static void AppendOrRefreshSyncData(MissionSyncData[] data)
		{
			for (int i = 0; i < data.Length; ++i)
			{
				MissionSyncData syncData;
				if (!m_missionSyncDatas.TryGetValue(data[i].RootKey, out syncData))
				{
					m_missionSyncDatas.Add(data[i].RootKey, data[i]);
				}
				else
				{
					// Remove followed by Add has the same result as assigning through the indexer:
					// the stored entry becomes the new one.
					m_missionSyncDatas.Remove(data[i].RootKey);
					m_missionSyncDatas.Add(data[i].RootKey, data[i]);
				}
			}

			// Counting from the whole dictionary, not just the new entries, keeps the counters in
			// step with every stored entry.
			ClearInfoToIntArray(m_missionSyncDatas.Values.ToArray());
			MissionsUpdated();
		}

		/// <summary>
		/// Keys that aren't present are ignored; the counters are still rebuilt and the event still
		/// raised, even if nothing was removed.
		/// </summary>
		public static void DeleteSyncData(MissionInfoKey[] data)
		{
			for (int i = 0; i < data.Length; ++i)
			{
				MissionSyncData syncData;
				if (m_missionSyncDatas.TryGetValue(data[i], out syncData))
				{
					m_missionSyncDatas.Remove(data[i]);
				}
			}

			ClearInfoToIntArray(m_missionSyncDatas.Values.ToArray());
			MissionsUpdated();
		}

		/// <summary>
		/// Drops all server progress except time-limit missions and resets every quest book row to
		/// state -1 and count 0. It then re-adds the kept entries through AppendOrRefreshSyncData,
		/// which recounts and raises OnMissionsUpdated.
		/// </summary>
		public static void MissionSyncDataRefresh()
		{
			// The time-limit entries are copied out first so that they survive the Clear below.
			List<MissionSyncData> datas = new List<MissionSyncData>();
			// 타임 리밋 미션은 유지
			foreach (KeyValuePair<MissionInfoKey, MissionSyncData> keyValue in m_missionSyncDatas)
			{
				MissionSyncData value = keyValue.Value;
				if (value.RootKey.MissionType == MissionType.MISSION_TYPE_TIME_LIMIT)
				{
					datas.Add(keyValue.Value);
				}
			}
			m_missionSyncDatas.Clear();
			for (int j = 0; j < m_questBookMissionInfos.Count; j++)
			{
				// Quest book rows carry their state on themselves, so they are reset explicitly
				// here.
				m_questBookMissionInfos[j].QuestState = -1;
				m_questBookMissionInfos[j].NowCount = 0;
			}
			AppendOrRefreshSyncData(datas.ToArray());
		}

		public static bool GetSyncDataForMissionKey(MissionInfoKey data, out MissionSyncData syncData)
		{
			if (m_missionSyncDatas.TryGetValue(data, out syncData))
			{
				return true;
			}
			else
			{
				// On a miss the out value is the shared INVALID_MISSION_SYNC_DATA sentinel rather
				// than the type's default, so callers always get an entry with an invalid ID and
				// INVALID status.
				syncData = INVALID_MISSION_SYNC_DATA;
				return false;
			}
		}

		#region 일일퀘스트
		/// <summary>
		/// Flattens the diary groups in load order and returns only the rows that have matching
		/// diary sync data; the rest are left out.
		/// </summary>
		public static MissionDiaryInfo[] GetMissionDiaryInfos()
		{
			List<MissionDiaryInfo> infos = new List<MissionDiaryInfo>();
			for (int i = 0; i < m_diaryMission.Count; ++i)
			{
				for (int j = 0; j < m_diaryMission[i].Length; j++)
				{
					MissionDiaryInfo info = MissionDiaryDataSync(m_diaryMission[i][j]);
					if (info != null)
					{
						infos.Add(info);
					}
				}
			}
			return infos.ToArray();
		}

		private static MissionDiaryInfo MissionDiaryDataSync(MissionDiaryInfo datas)
		{
			// Matches on CurrentID rather than on the sync entry's RootKey ID. The first match
			// sets NowCount and QuestState on the stored row and returns that same row;
			// GetSyncDatas builds a new filtered array on every call.
			MissionSyncData[] syncDatas = GetSyncDatas(MissionType.MISSION_TYPE_DIARY);
			for (int i = 0; i < syncDatas.Count(); i++)
			{
				if (datas.ID == syncDatas[i].CurrentID.RawValue)
				{
					datas.NowCount = syncDatas[i].RepeatCount.RawValue;
					datas.QuestState = GetQuestStateFromMissionStatusType(syncDatas[i].MissionStatus);
					return datas;
				}
			}
			return null;
		}

		private static MissionSyncData[] GetSyncDatas(MissionType type)
		{
			// Filters a snapshot of the dictionary's values by RootKey.MissionType into a new
			// array, so the result reflects the dictionary at the time of the call.
			MissionSyncData[] missionSyncDatas = m_missionSyncDatas.Values.ToArray<MissionSyncData>();
			List<MissionSyncData> datas = new List<MissionSyncData>();
			for (int i = 0; i < missionSyncDatas.Length; ++i)
			{
				if (missionSyncDatas[i].RootKey.MissionType == type)
				{
					datas.Add(missionSyncDatas[i]);
				}
			}
			return datas.ToArray();
		}
		#endregion

		#region 탐험일지
		public static int GetExplorationHiddenShopCount(int mapID)
		{
			// Counts the map's Explore_Weekly rows that aren't Final_Step, using table rows only;
			// no sync data is consulted.
			List<MissionExplorationInfo> infos = m_explorationInfos.FindAll(x => x.MapID == mapID && x.ExplorationSubType == Exploration_SubType.Explore_Weekly && x.ExplorationCategoryType != Exploration_CategoryType.Final_Step);
			return infos.Count();
		}

		public static MissionExplorationInfo[] GetMissionExplorationInfos(MapID id)
		{
			// Like the diary getter, this returns only the map's rows that have exploration sync
			// data matched by CurrentID.
			List<MissionExplorationInfo> infos = new List<MissionExplorationInfo>();
			for (int i = 0; i < m_explorationInfos.Count; ++i)
			{
				if (m_explorationInfos[i].MapID != id.RawValue)
				{
					continue;
				}
				MissionExplorationInfo info = MissionExplorationDataSync(m_explorationInfos[i]);
				if (info != null)
				{
					infos.Add(info);
				}
			}
			return infos.ToArray();
		}

		/// <summary>
		/// Returns the map's first Final_Step row with a sub-type other than NONE or Explore_Weekly.
		/// </summary>
		public static MissionExplorationInfo GetMissionExplorationQuickInfo(MapID id)
		{
			return m_explorationInfos.Find(x => x.MapID == id.RawValue && x.ExplorationCategoryType == Exploration_CategoryType.Final_Step && x.ExplorationSubType != Exploration_SubType.NONE && x.ExplorationSubType != Exploration_SubType.Explore_Weekly);
		}

		private static MissionExplorationInfo MissionExplorationDataSync(MissionExplorationInfo info)
		{
			MissionSyncData[] syncDatas = GetSyncDatas(MissionType.MISSION_Type_EXPLORATION);
			for (int i = 0; i < syncDatas.Length; i++)
			{
				if (info.ID == syncDatas[i].CurrentID.RawValue)
				{
					info.NowCount = syncDatas[i].RepeatCount.RawValue;
					info.QuestState = GetQuestStateFromMissionStatusType(syncDatas[i].MissionStatus);
					return info;
				}
			}
			return null;
		}
		#endregion

		#region 수호자 미션

		public static GuardianMissionTableInfo[] GetGuardianMissionInfos()
		{
			// Resets NowCount and QuestState to 0 on every stored guardian row, then fills them
			// from sync data where it exists. The guardian CompareToPacket returns the row even
			// without sync data, so every row is returned, and unsynced rows keep the zeroed
			// values.
			GuardianMissionTableInfo[] temp = m_guardianMissionTableInfos.ToArray<GuardianMissionTableInfo>();
			for (int i = 0; i < temp.Length; ++i)
			{
				temp[i].NowCount = 0;
				temp[i].QuestState = 0;
			}
			List<GuardianMissionTableInfo> infos = new List<GuardianMissionTableInfo>();
			for (int i = 0; i < temp.Length; ++i)
			{
				GuardianMissionTableInfo info = CompareToPacket(temp[i]);
				if (info != null)
				{
					infos.Add(info);
				}
			}
			return infos.ToArray();
		}

		/// <summary>
		/// Matches on CurrentID and returns null when no guardian sync entry matches, whereas the
		/// guardian CompareToPacket looks up by a RootKey built from the row's ID.
		/// </summary>
		private static GuardianMissionTableInfo MissionGuardianMissionDataSync(GuardianMissionTableInfo datas)
		{
			MissionSyncData[] syncDatas = GetSyncDatas(MissionType.MISSION_TYPE_GUARDIAN);
			for (int i = 0; i < syncDatas.Count(); i++)
			{
				if (datas.ID == syncDatas[i].CurrentID.RawValue)
				{
					datas.NowCount = syncDatas[i].RepeatCount.RawValue;
					datas.QuestState = GetQuestStateFromMissionStatusType(syncDatas[i].MissionStatus);
					return datas;
				}
			}
			return null;
		}

		#endregion

		#region 타임 리밋 미션

		public static MissionTimeLimitInfo[] GetMissionTimeLimitInfos()
		{
			// Only time-limit rows with a sync entry are returned, because that CompareToPacket
			// overload returns null on a miss.
			MissionTimeLimitInfo[] temp = m_timeLimitMissionInfos.ToArray<MissionTimeLimitInfo>();
			List<MissionTimeLimitInfo> infos = new List<MissionTimeLimitInfo>();
			for (int i = 0; i < temp.Length; ++i)
			{
				MissionTimeLimitInfo info = CompareToPacket(temp[i]);
				if (info != null)
				{
					infos.Add(info);
				}
			}
			return infos.ToArray();
		}

		#endregion

		#region 퀘스트 북 미션

		/// <summary>퀘스트북에 해당하는 맵의 컨디션에 해당하는 정보를 반환한다.</summary>
		public static MissionQuestBookInfo[] GetMissionQuestBookInfos(int worldMapCategory)
		{
			// Every row of the category is returned. The quest book CompareToPacket falls back to
			// the row itself when no sync entry exists, so no element is null, and unsynced rows
			// keep whatever state and count they last held.
			List<MissionQuestBookInfo> infos = new List<MissionQuestBookInfo>();
			for (int i = 0; i < m_questBookMissionInfos.Count; ++i)
			{
				if (m_questBookMissionInfos[i].WorldMapCategoryID == worldMapCategory)
				{
					MissionQuestBookInfo info = CompareToPacket(m_questBookMissionInfos[i]);
					infos.Add(info);
				}
			}
			return infos.ToArray();
		}

		/// <summary>퀘스트북에 해당하는 퀘스트(닥험왕의 전리품) 아이디로 정보 반환</summary>
		public static MissionQuestBookInfo GetMissionQuestBookInfo(int questID)
		{
			// The loop doesn't stop at a match, so with duplicate IDs the last row wins; the
			// result is null when none match, and no sync data is merged.
			MissionQuestBookInfo info = null;
			for (int i = 0; i < m_questBookMissionInfos.Count; ++i)
			{
				if (m_questBookMissionInfos[i].ID == questID)
				{
					info = m_questBookMissionInfos[i];
				}
			}
			return info;
		}

		#endregion

		private static MissionTimeLimitInfo CompareToPacket(MissionTimeLimitInfo data)
		{
			MissionTimeLimitInfo info = data;
			MissionSyncData syncData;
			// The key pairs the time-limit type with the row's ID, so a match needs an entry whose
			// RootKey has exactly that type and table ID.
			if (
				m_missionSyncDatas.TryGetValue(new MissionInfoKey()
				{
					MissionType = MissionType.MISSION_TYPE_TIME_LIMIT,
					ID = new MissionTableID(data.ID)
				}, out syncData))
			{
				info.NowCount = syncData.RepeatCount.RawValue;
				info.QuestState = GetQuestStateFromMissionStatusType(syncData.MissionStatus);
				return info;
			}
			return null;
		}

		private static MissionQuestBookInfo CompareToPacket(MissionQuestBookInfo data)
		{
			MissionQuestBookInfo info = data;
			MissionSyncData syncData;
			if (
				m_missionSyncDatas.TryGetValue(new MissionInfoKey()
					{
						MissionType = MissionType.MISSION_TYPE_QUEST_BOOK,
						ID = new MissionTableID(data.ID)
					}, out syncData))
			{
				info.NowCount = syncData.RepeatCount.RawValue;
				info.QuestState = GetQuestStateFromMissionStatusType(syncData.MissionStatus);
				return info;
			}
			// Unlike the time-limit overload, a miss returns the row unchanged instead of null.
			return data;
		}

		private static GuardianMissionTableInfo CompareToPacket(GuardianMissionTableInfo data)
		{
			GuardianMissionTableInfo info = data;
			MissionSyncData syncData;
			if (
				m_missionSyncDatas.TryGetValue(new MissionInfoKey()
				{
					MissionType = MissionType.MISSION_TYPE_GUARDIAN,
					ID = new MissionTableID(data.ID)
				}, out syncData)
			)
			{
				info.NowCount = syncData.RepeatCount.RawValue;
				// Uses the guardian state mapping instead of the general one, so QuestState holds
				// GuardianMissionClearQuestStateType values for these rows.
				info.QuestState = GetGuardianQuestStateMissionStatusType(syncData.MissionStatus);
				return info;
			}
			return data;
		}

		public static int[] GetClearCountForTab(MissionType type)
		{
			// Returns the live counter arrays, not copies. ClearInfoToIntArray replaces the arrays
			// on every rebuild, so a reference kept from an earlier call keeps showing old counts;
			// any other mission type returns null.
			if (type == MissionType.MISSION_TYPE_GUARDIAN)
			{
				return m_missionGuardianClearInfos;
			}
			else if (type == MissionType.MISSION_TYPE_TIME_LIMIT)
			{
				return m_missionTimeLimitClearInfos;
			}
			else if (type == MissionType.MISSION_TYPE_DIARY)
			{
				return m_diaryClearInfos;
			}
			return null;
		}

		/// <summary>
		/// 일반미션 중 하나라도 헤재 완료 상태면 true를 반환
		/// </summary>
		/// <returns><c>true</c>, if mission time limit clear infos was ised, <c>false</c> otherwise.</returns>
		public static bool IsNormalMissionTimeLimitClearInfos()
		{
			bool result = false;
			// Checks slots 0 to 3 of the time-limit counters; among these, ClearInfoToIntArray
			// fills slots 0, 1 and 2 (Daily, Weekly, Event).
			for (int i = 0; i < 4; ++i)
			{
				if (m_missionTimeLimitClearInfos[i] > 0)
				{
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// 이벤트미션 중 하나라도 헤재 완료 상태면 true를 반환
		/// </summary>
		/// <returns><c>true</c>, if mission time limit clear infos was ised, <c>false</c> otherwise.</returns>
		public static bool IsEventMissionTimeLimitClearInfos()
		{
			bool result = false;
			// Slots 7 and 8 hold the Jermi_Event and Jermi_Event_Total completion counts.
			for (int i = 7; i < 9; ++i)
			{
				if (m_missionTimeLimitClearInfos[i] > 0)
				{
					result = true;
					break;
				}
			}
			return result;
		}

		#region MissionStoryMode
		public static MissionStoryModeInfo[] GetSyncedMissionStoryMode()
		{
			// Syncs every story-mode row that has an entry under its own generated key, then
			// returns all rows in load order, synced or not.
			for (int i = 0; i < m_storyModeMissionInfos.Count; ++i)
			{
				MissionSyncData syncData;
				if (
					m_missionSyncDatas.TryGetValue(m_storyModeMissionInfos[i].GenerateMissionInfoKey(), out syncData)
				)
				{
					m_storyModeMissionInfos[i].SyncWith(syncData);
				}
			}
			return m_storyModeMissionInfos.ToArray();
		}
		public static MissionStoryModeInfo GetSyncedMissionStoryMode(string conditionType, int condition)
		{
			// Returns the first row whose condition key and integer Condition both match and that
			// has sync data, syncing it on the way out. A matching row without sync data is passed
			// over.
			for (int i = 0; i < m_storyModeMissionInfos.Count; ++i)
			{
				int multiCondition = m_storyModeMissionInfos[i].Condition;
				MissionSyncData syncData;
				if ((m_storyModeMissionInfos[i].ConditionInfo.Key == conditionType && multiCondition == condition) && (m_missionSyncDatas.TryGetValue(m_storyModeMissionInfos[i].GenerateMissionInfoKey(), out syncData))
				)
				{
					return m_storyModeMissionInfos[i].SyncWith(syncData);
				}
			}
			return null;
		}
		public static MissionStoryModeInfo GetSyncedMissionStoryMode(string conditionType, MissionStoryModeInfo.MissionStoryModeConditionSpecial conditionSpecial)
		{
			// Same search as the condition-value overload, but it matches the ConditionSpecial
			// value instead of the integer Condition.
			for (int i = 0; i < m_storyModeMissionInfos.Count; ++i)
			{
				MissionSyncData syncData;
				if ((m_storyModeMissionInfos[i].ConditionInfo.Key == conditionType) && m_storyModeMissionInfos[i].ConditionSpecial == conditionSpecial && (m_missionSyncDatas.TryGetValue(m_storyModeMissionInfos[i].GenerateMissionInfoKey(), out syncData))
				)
				{
					return m_storyModeMissionInfos[i].SyncWith(syncData);
				}
			}
			return null;
		}
		private static int CompareMissionStoryModeByCondition(MissionStoryModeInfo a, MissionStoryModeInfo b)
		{
			// Sort comparator: it is negative when a's Condition is smaller, so Conditions 3 and
			// 10 give -7 and the list ends up ascending by Condition.
			return a.Condition - b.Condition;
		}
		public static MissionStoryModeInfo[] GetSyncedMissionStoryModes(string conditionType)
		{
			// Collects only the synced rows of the condition type and sorts them by Condition.
			// List.Sort isn't stable, so rows with equal Condition may come back in any order.
			List<MissionStoryModeInfo> infos = new List<MissionStoryModeInfo>();

			for (int i = 0; i < m_storyModeMissionInfos.Count; ++i)
			{
				MissionSyncData syncData;
				if ((m_storyModeMissionInfos[i].ConditionInfo.Key == conditionType) && (m_missionSyncDatas.TryGetValue(m_storyModeMissionInfos[i].GenerateMissionInfoKey(), out syncData))
				)
				{
					m_storyModeMissionInfos[i].SyncWith(syncData);
					infos.Add(m_storyModeMissionInfos[i]);
				}
			}
			infos.Sort(CompareMissionStoryModeByCondition);

			return infos.ToArray();
		}
		#endregion

		#region HiddenMission

		public static HiddenMissionInfo GetHiddenMissionSyncData()
		{
			// Returns the first hidden mission, in table order, that has a hidden-type sync entry
			// in REPEAT_COMPLETE whose CurrentID equals the mission's generated key ID, or null
			// when none qualifies. The whole sync dictionary is rescanned for each mission.
			foreach (var hiddenMission in m_hidddenMissionInfos)
			{
				MissionInfoKey key = hiddenMission.GenerateMissionInfoKey();

				foreach (var syncData in m_missionSyncDatas)
				{
					MissionInfoKey dataKey = syncData.Key;
					if (dataKey.MissionType != MissionType.MISSION_TYPE_HIDDEN)
					{
						continue;
					}

					MissionSyncData data = syncData.Value;
					if (data.MissionStatus != MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE)
					{
						continue;
					}

					MissionSyncData dic = syncData.Value;
					if (dic.CurrentID == key.ID)
					{
						return hiddenMission;
					}
				}
			}

			return null;
		}

		#endregion

		private static void ClearInfoToIntArray(MissionSyncData[] data)
		{
			// Fresh arrays on each rebuild: nine time-limit slots, one guardian slot and four
			// diary slots, all starting at zero. Only entries in REPEAT_COMPLETE are counted. Each
			// looked-up table row is read without a null check, so every completed entry's
			// CurrentID has to exist in the matching loaded table.
			m_missionTimeLimitClearInfos = new int[9];
			m_missionGuardianClearInfos = new int[1];
			m_diaryClearInfos = new int[4];

			for (int i = 0; i < data.Length; ++i)
			{
				MissionSyncData syncData = data[i];

				//수호자 미션
				if (syncData.RootKey.MissionType == MissionType.MISSION_TYPE_GUARDIAN && syncData.MissionStatus == MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE)
				{
					// Only Normal and Sub guardian missions add to the single guardian counter.
					if (GetGurdianInfo(syncData.CurrentID).GuardianMissionType == GuardianMission_Type.Normal
						|| GetGurdianInfo(syncData.CurrentID).GuardianMissionType == GuardianMission_Type.Sub)
					{
						m_missionGuardianClearInfos[0]++;
					}
				}


				//타임리밋 미션
				else if (syncData.RootKey.MissionType == MissionType.MISSION_TYPE_TIME_LIMIT && syncData.MissionStatus == MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE)
				{
					// Slot map for time-limit completions: Daily 0, Weekly 1, Event 2, GuildDiary
					// 4, GuildCoop 5, GuildWeekly 6, Jermi_Event 7, Jermi_Event_Total 8. Slot 3
					// isn't written here, and any other type is counted nowhere.
					if (GetTimeLimitInfo(syncData.CurrentID).TimeLimitType == MissionTimeLimitType.Daily)
					{
						m_missionTimeLimitClearInfos[0]++;
					}
					if (GetTimeLimitInfo(syncData.CurrentID).TimeLimitType == MissionTimeLimitType.Weekly)
					{
						m_missionTimeLimitClearInfos[1]++;
					}
					if (GetTimeLimitInfo(syncData.CurrentID).TimeLimitType == MissionTimeLimitType.Event)
					{
						m_missionTimeLimitClearInfos[2]++;
					}
					if (GetTimeLimitInfo(syncData.CurrentID).TimeLimitType == MissionTimeLimitType.GuildDiary)
					{
						m_missionTimeLimitClearInfos[4]++;
					}
					if (GetTimeLimitInfo(syncData.CurrentID).TimeLimitType == MissionTimeLimitType.GuildCoop)
					{
						m_missionTimeLimitClearInfos[5]++;
					}
					if (GetTimeLimitInfo(syncData.CurrentID).TimeLimitType == MissionTimeLimitType.GuildWeekly)
					{
						m_missionTimeLimitClearInfos[6]++;
					}
					if (GetTimeLimitInfo(syncData.CurrentID).TimeLimitType == MissionTimeLimitType.Jermi_Event)
					{
						m_missionTimeLimitClearInfos[7]++;
					}
					if (GetTimeLimitInfo(syncData.CurrentID).TimeLimitType == MissionTimeLimitType.Jermi_Event_Total)
					{
						m_missionTimeLimitClearInfos[8]++;
					}
				}

				//왕실계급 다이어리 미션
				else if (syncData.RootKey.MissionType == MissionType.MISSION_TYPE_DIARY && syncData.MissionStatus == MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE)
				{
					// Diary slot 0 counts Normal completions and slot 1 counts Title completions;
					// slot 2 is set by ClearRoyalRankState right after the loop.
					if (GetDiaryInfo(syncData.CurrentID).Category == MissionDiaryCategory.Normal)
						m_diaryClearInfos[0]++; //왕실계급 다이어리 미션(일반)

					if (GetDiaryInfo(syncData.CurrentID).Category == MissionDiaryCategory.Title)
						m_diaryClearInfos[1]++; //왕실계급 다이어리미션(타이틀)
				}
			}
			// Has to run after the arrays are recreated above, because it writes into the new
			// m_diaryClearInfos.
			ClearRoyalRankState();
		}

		public static void ClearRoyalRankState()
		{
			// Slot 2 ends as 1 when the player can be promoted and 0 otherwise. For example,
			// NextLevelExp 500 with 620 royal rank exp gives 1, while 480 exp gives 0.
			m_diaryClearInfos[2] = 0;

			int rank = Assets.Script.Engine.Engine.Instance.PlayerInfo.RoyalRank;  // 현재 왕실계급
			// An unknown rank falls back to a default RoyalRankInfo, so NextLevelExp can always be
			// read here.
			RoyalRankInfo rInfo = GetRoyalRankInfo(rank);	// 왕실계급 정보를 얻어와서

			if (rInfo.NextLevelExp <= Assets.Script.Engine.Engine.Instance.RoyalRankExp)
			{
				m_diaryClearInfos[2]++;  // 진급할 수 있는지 여부
			}
		}

		private static GuardianMissionTableInfo GetGurdianInfo(MissionTableID id)
		{
			// Linear scan that returns the first row with the ID, or null. Only the main guardian
			// list is searched, not the two previous-table lists.
			for (int i = 0; i < m_guardianMissionTableInfos.Count; ++i)
			{
				if (m_guardianMissionTableInfos[i].ID == id.RawValue)
				{
					return m_guardianMissionTableInfos[i];
				}
			}
			return null;
		}

		private static MissionTimeLimitInfo GetTimeLimitInfo(MissionTableID id)
		{
			// Linear scan of the time-limit rows that returns the first match, or null.
			for (int i = 0; i < m_timeLimitMissionInfos.Count; ++i)
			{
				if (m_timeLimitMissionInfos[i].ID == id.RawValue)
				{
					return m_timeLimitMissionInfos[i];
				}
			}
			return null;
		}

		public static MissionDiaryInfo GetDiaryInfo(MissionTableID id)
		{
			// Searches every diary group in load order and returns the first row with the ID, or
			// null.
			for (int i = 0; i < m_diaryMission.Count; ++i)
			{
				for (int j = 0; j < m_diaryMission[i].Length; j++)
				{
					if (m_diaryMission[i][j].ID == id.RawValue)
					{
						return m_diaryMission[i][j];
					}
				}
			}
			return null;
		}

		public static SealedBookTableInfo GetSealedBookTableInfo(int id)
		{
			// First row with the ID, or null; no sync data is merged.
			for (int i = 0; i < m_sealedBookTableInfos.Count; ++i)
			{
				if (id == m_sealedBookTableInfos[i].ID)
				{
					return m_sealedBookTableInfos[i];
				}
			}
			return null;
		}

		public static List<SealedBookTableInfo> GetAllSealedBookTableInfo()
		{
			// Syncs each sealed-book row that has an entry under the SEALEDBOOK type and its own
			// ID. It then returns the live list itself, so callers share the stored rows and can
			// change them.
			for (int i = 0; i < m_sealedBookTableInfos.Count; ++i)
			{
				MissionInfoKey key = new MissionInfoKey();
				key.MissionType = MissionType.MISSION_TYPE_SEALEDBOOK;
				key.ID = new MissionTableID(m_sealedBookTableInfos[i].ID);
				MissionSyncData syncData;
				if (m_missionSyncDatas.TryGetValue(key, out syncData))
				{
					m_sealedBookTableInfos[i].SyncWith(syncData);
				}
			}
			return m_sealedBookTableInfos;
		}

		// Quest State
		public static int GetQuestStateFromMissionStatusType(MissionStatusType missionStatusType)
		{
			// INVALID maps to CAN_ACCEPT, IN_PROGRESS to IN_PROGRESS, REPEAT_COMPLETE to
			// QUEST_COMPLETE and EXPIRED to FAIL; any other status falls through to
			// NOT_ACEEPTABLE.
			if (missionStatusType == MissionStatusType.MISSION_STATUS_TYPE_INVALID)
			{
				return (int)QuestStateType.CAN_ACCEPT;

			}
			else if (missionStatusType == MissionStatusType.MISSION_STATUS_TYPE_IN_PROGRESS)
			{
				return (int)QuestStateType.IN_PROGRESS;

			}
			else if (missionStatusType == MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE)
			{
				return (int)QuestStateType.QUEST_COMPLETE;

			}
			else if (missionStatusType == MissionStatusType.MISSION_STATUS_TYPE_EXPIRED)
			{
				return (int)QuestStateType.FAIL;
			}
			else
			{
				return (int)QuestStateType.NOT_ACEEPTABLE;
			}
		}

		public static int GetGuardianQuestStateMissionStatusType(MissionStatusType missionStatusType)
		{
			// Same status-to-state mapping as GetQuestStateFromMissionStatusType, but it returns
			// GuardianMissionClearQuestStateType values cast to int.
			if (missionStatusType == MissionStatusType.MISSION_STATUS_TYPE_INVALID)
			{
				return (int)GuardianMissionClearQuestStateType.CAN_ACCEPT;

			}
			else if (missionStatusType == MissionStatusType.MISSION_STATUS_TYPE_IN_PROGRESS)
			{
				return (int)GuardianMissionClearQuestStateType.IN_PROGRESS;

			}
			else if (missionStatusType == MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE)
			{
				return (int)GuardianMissionClearQuestStateType.QUEST_COMPLETE;

			}
			else if (missionStatusType == MissionStatusType.MISSION_STATUS_TYPE_EXPIRED)
			{
				return (int)GuardianMissionClearQuestStateType.FAIL;
			}
			else
			{
				return (int)GuardianMissionClearQuestStateType.NOT_ACEEPTABLE;
			}
		}

		public static string GetMissionName(MissionTableID id)
		{
			// Searches the diary, time-limit, quest book and hidden tables in that order and
			// returns the first name found, so an ID present in two tables resolves to the earlier
			// one. Story, guardian, exploration and sealed-book rows aren't searched, and a miss
			// gives an empty string.
			for (int i = 0; i < m_diaryMission.Count; ++i)
			{
				for (int j = 0; j < m_diaryMission[i].Length; j++)
				{
					if (m_diaryMission[i][j].ID == id.RawValue)
					{
						return m_diaryMission[i][j].MissionName;
					}
				}
			}

			for (int i = 0; i < m_timeLimitMissionInfos.Count; ++i)
			{
				if (m_timeLimitMissionInfos[i].ID == id.RawValue)
				{
					return m_timeLimitMissionInfos[i].MissionName;
				}
			}

			for (int i = 0; i < m_questBookMissionInfos.Count; ++i)
			{
				if (m_questBookMissionInfos[i].ID == id.RawValue)
				{
					return m_questBookMissionInfos[i].MissionName;
				}
			}

			for (int i = 0; i < m_hidddenMissionInfos.Count; ++i)
			{
				if (m_hidddenMissionInfos[i].ID == id.RawValue)
				{
					return m_hidddenMissionInfos[i].MissionName;
				}
			}

			return string.Empty;
		}

		public static void Clear()
		{
			// Empties the loaded tables before a reload. Sync data, story-mode conditions, clear
			// counters, the quest category maximum and the shop require levels are left as they
			// are, so condition keys from before stay in place and require levels can only go
			// lower on reload.
			m_diaryMission.Clear();
			m_timeLimitMissionInfos.Clear();
			m_questBookMissionInfos.Clear();
			m_titleList.Clear();
			m_royalRankList.Clear();
			m_storyModeMissionInfos.Clear();
			m_hidddenMissionInfos.Clear();
			m_growthPackageMissionInfos.Clear();
			m_sealedBookTableInfos.Clear();
			m_guardianMissionTableInfos.Clear();
			m_explorationInfos.Clear();
			m_guardianPreviousMissionTableInfos.Clear();
			m_guardianPrevious2MissionTableInfos.Clear();
		}

		/// <summary>퀘스트 정보(클라이언트)</summary>
		public static readonly MissionSyncData INVALID_MISSION_SYNC_DATA = new MissionSyncData()
		{
			CurrentID = MissionTableID.Invalid,
			MissionStatus = MissionStatusType.MISSION_STATUS_TYPE_INVALID,
			RootKey = new MissionInfoKey() { ID = MissionTableID.Invalid },
		};

		/// <summary>일일임무</summary>
		private static List<MissionDiaryInfo[]> m_diaryMission = new List<MissionDiaryInfo[]>();

		/// <summary>타임리미트 임무</summary>
		private static readonly List<MissionTimeLimitInfo> m_timeLimitMissionInfos = new List<MissionTimeLimitInfo>();

		/// <summary>퀘스트 북</summary>
		private static readonly List<MissionQuestBookInfo> m_questBookMissionInfos = new List<MissionQuestBookInfo>();

		/// <summary>타이틀</summary>
		private static List<TitleInfo> m_titleList = new List<TitleInfo>();

		/// <summary>왕실계급 정보</summary>
		private static Dictionary<int, RoyalRankInfo> m_royalRankList = new Dictionary<int, RoyalRankInfo>();

		/// <summary>스토리모드 임무</summary>
		private static readonly List<MissionStoryModeInfo> m_storyModeMissionInfos = new List<MissionStoryModeInfo>();

		/// <summary>히든미션 임무</summary>
		private static readonly List<HiddenMissionInfo> m_hidddenMissionInfos = new List<HiddenMissionInfo>();

		/// <summary>
		/// Exploration rows from LoadExploration in file order; the getters filter them per map.
		/// </summary>
		private static readonly List<MissionExplorationInfo> m_explorationInfos = new List<MissionExplorationInfo>();

		/// <summary>
		/// Growth package rows grouped by Category_Type; MakeCategoryList keeps any two rows of one
		/// type from sharing a Condition.
		/// </summary>
		private static Dictionary<GrowthPackageType, List<MissionGrowthPackageInfo>> m_growthPackageMissionInfos = new Dictionary<GrowthPackageType, List<MissionGrowthPackageInfo>>();

		/// <summary>
		/// Sealed-book rows with at least one socket, in file order.
		/// </summary>
		private static readonly List<SealedBookTableInfo> m_sealedBookTableInfos = new List<SealedBookTableInfo>();

		/// <summary>
		/// The main guardian list: GetGurdianInfo, GetGuardianMissionInfos and the guardian clear
		/// count read it, and it is the NewUser source for reward lookups.
		/// </summary>
		private static readonly List<GuardianMissionTableInfo> m_guardianMissionTableInfos = new List<GuardianMissionTableInfo>();

		/// <summary>
		/// Guardian rows from the previous table, used as the StageClear source for reward lookups.
		/// </summary>
		private static readonly List<GuardianMissionTableInfo> m_guardianPreviousMissionTableInfos = new List<GuardianMissionTableInfo>();

		/// <summary>
		/// Guardian rows from the second previous table, used as the Default source for reward
		/// lookups.
		/// </summary>
		private static readonly List<GuardianMissionTableInfo> m_guardianPrevious2MissionTableInfos = new List<GuardianMissionTableInfo>();

		/// <summary>모든 퀘스트에 대한에 대한 정보</summary>
		private static Dictionary<MissionInfoKey, MissionSyncData> m_missionSyncDatas = new Dictionary<MissionInfoKey, MissionSyncData>();

		/// <summary>퀘스트 카운트 정보</summary>
		private static int[] m_missionTimeLimitClearInfos = new int[9];

		/// <summary>퀘스트 카운트 정보</summary>
		private static int[] m_diaryClearInfos = new int[4];

		/// <summary>퀘스트 카운트 정보</summary>
		private static int[] m_missionGuardianClearInfos = new int[1];

		/// <summary>변경사항이 있는지.</summary>
		private static bool m_dirtyFlag = false;

		/// <summary>퀘스트 북 몇개의 카테고리로 나누어지는지 결정한다.</summary>
		private static int m_questCategoryCount = -1;

		/// <summary>
		/// Keyed by the condition table's Type column, with the first row per key kept; Clear
		/// doesn't empty it.
		/// </summary>
		private static Dictionary<string, MissionStoryModeConditionInfo> m_storyModeConditionInfos = new Dictionary<string, MissionStoryModeConditionInfo>();
	}
}
