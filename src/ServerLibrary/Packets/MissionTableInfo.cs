/*
 * Defines plain record classes for several mission-related tables, each filled by a constructor
 * that copies its arguments field by field. Per-player progress sits in NowCount and a quest-state
 * field, which the constructors don't set. The SyncWith methods copy these values from a
 * MissionSyncData and return the same object, so the call can be used as an expression. Hidden,
 * story-mode and exploration records build a MissionInfoKey with their own MissionType, while the
 * growth-package record passes such a key to MissionTable to fetch its sync data. Story-mode
 * records also parse their condition text during construction.
 */
using Assets.Script.Common;
using System;
using System.Collections.Generic;

namespace ServerLibrary.Packets
{
	/// <summary>
	/// Built from six constructor arguments. RepeatCount and nowCount start at 0 and TitleState at
	/// -1, and nothing in this class changes them afterwards.
	/// </summary>
	public class TitleInfo
	{
		public TitleInfo(int index, int tableID, string iconURL, string name, string desc, int optionID)
		{
			Index = index;
			// The tableID argument is stored under the name DiaryTableID.
			DiaryTableID = tableID;
			IconURL = iconURL;
			Name = name;
			Desc = desc;
			OptionID = optionID;
		}

		public int Index;
		public int DiaryTableID;
		public string IconURL;
		public string Name;
		public string Desc;
		public int OptionID;
		public int RepeatCount;
		public int TitleState = -1;
		public int nowCount;
	}

	public class RoyalRankInfo
	{
		/// <summary>
		/// Leaves every string null and Rank and NextLevelExp at 0, sets OptionID to -1, and keeps
		/// the -1 initializers of RoyalRankState and AirSupport.
		/// </summary>
		public RoyalRankInfo()
		{
			OptionID = -1;
		}

		public RoyalRankInfo(int rank, 
		                     string iconURL, 
		                     string name, 
		                     int nextRankExp, 
		                     int airSupport, 
		                     int optionID, 
		                     string skillTitle1, 
		                     string skillURL1, 
		                     string skillDesc1, 
		                     string skillTitle2, 
		                     string skillURL2, 
		                     string skillDesc2)
		{
			Rank = rank;
			IconURL = iconURL;
			Name = name;
			// The nextRankExp argument lands in NextLevelExp.
			NextLevelExp = nextRankExp;
			OptionID = optionID;
			Skill1Title = skillTitle1;
			Skill1URL = skillURL1;
			Skill1Desc = skillDesc1;
			Skill2Title = skillTitle2;
			Skill2URL = skillURL2;
			Skill2Desc = skillDesc2;
			// Field initializers run before this body, so airSupport replaces the -1. Only the
			// parameterless constructor keeps that -1, and RoyalRankState stays -1 under both
			// constructors.
			AirSupport = airSupport;
		}

		public int Rank;
		public string IconURL;
		public string Name;
		public int NextLevelExp;
		public int OptionID;
		public string Skill1Title;
		public string Skill1URL;
		public string Skill1Desc;
		public string Skill2Title;
		public string Skill2URL;
		public string Skill2Desc;
		public int RoyalRankState = -1;
		public int AirSupport = -1;
	}

	public class MissionDiaryInfo
	{
		/// <summary>
		/// Leaves every field at its type default except QuestState, which its initializer sets to
		/// -1.
		/// </summary>
		public MissionDiaryInfo()
		{
		}

		public MissionDiaryInfo(int id, 
		                        string iconURL, 
		                        MissionDiaryCategory category, 
		                        string missionName, 
		                        string missionDesc, 
		                        int repeatCount, 
		                        RewardType rewardType, 
		                        int rewardValue, 
		                        int requireID, 
		                        int nextMissionID, 
		                        bool infiniteRepeat, 
		                        int groupID,
								int rewardRoyalRankEXP)
		{
			ID = id;
			IconURL = iconURL;
			Category = category;
			MissionName = missionName;
			MissionDesc = missionDesc;
			RepeatCount = repeatCount;
			RewardType = rewardType;
			RewardValue = rewardValue;
			// The requireID argument is stored as RequireRegionID.
			RequireRegionID = requireID;
			NextMissionID = nextMissionID;
			InfiniteRepeat = infiniteRepeat;
			GroupID = groupID;
			RewardRoyalRankExp = rewardRoyalRankEXP;
		}

		public int ID;
		public string IconURL;
		public MissionDiaryCategory Category;
		public string MissionName;
		public string MissionDesc;
		/// <summary>
		/// Neither constructor sets this, so it starts at 0.
		/// </summary>
		public int NowCount;
		public int RepeatCount;
		public RewardType RewardType;
		public int RewardValue;
		public int RequireRegionID;
		public int NextMissionID;
		public bool InfiniteRepeat;
		public int GroupID;
		public int RewardRoyalRankExp;
		public int QuestState = -1;
	}

	public class MissionTimeLimitInfo
	{
		/// <summary>
		/// Copies eleven arguments. NowCount starts at 0 and QuestState at -1, and nothing in this
		/// class writes either field later.
		/// </summary>
		public MissionTimeLimitInfo(int id, 
		                            string iconURL, 
		                            MissionTimeLimitType timeLimitType, 
		                            string missionName, 
		                            string missionDesc, 
		                            string condition, 
		                            string conditionType, 
		                            int repeatCount, 
		                            RewardType rewardType, 
		                            int rewardValue, 
		                            bool uiMove)
		{
			ID = id;
			IconURL = iconURL;
			TimeLimitType = timeLimitType;
			MissionName = missionName;
			MissionDesc = missionDesc;
			Condition = condition;
			ConditionType = conditionType;
			RepeatCount = repeatCount;
			RewardType = rewardType;
			RewardValue = rewardValue;
			UIMove = uiMove;
		}

		public int ID;
		public string IconURL;
		public MissionTimeLimitType TimeLimitType;
		public string MissionName;
		public string MissionDesc;
		/// <summary>
		/// Condition and ConditionType are kept as raw strings, and nothing in this class parses
		/// them.
		/// </summary>
		public string Condition;
		public string ConditionType;
		public int NowCount;
		public int RepeatCount;
		public RewardType RewardType;
		public int RewardValue;
		public bool UIMove;
		public int QuestState = -1;
	}

	public class HiddenMissionInfo
	{
		/// <summary>
		/// Holds no progress fields and has no SyncWith. Its only link to sync data is the key it
		/// can build.
		/// </summary>
		public HiddenMissionInfo(int id, string missionName, int repeatCount, RewardType rewardType, int reward, string npc, string npcName, string rewardText)
		{
			ID = id;
			MissionName = missionName;
			RepeatCount = repeatCount;
			RewardType = rewardType;
			Reward = reward;
			Npc = npc;
			NpcName = npcName;
			RewardText = rewardText;
		}

		public int ID;
		public string MissionName;
		public int RepeatCount;
		public RewardType RewardType;
		public int Reward;
		public string Npc;
		public string NpcName;
		public string RewardText;

		/// <summary>
		/// Pairs MISSION_TYPE_HIDDEN with ID, so a hidden mission and a story-mode mission with the
		/// same numeric ID still get different keys.
		/// </summary>
		public MissionInfoKey GenerateMissionInfoKey()
		{
			return new MissionInfoKey()
			{
				MissionType = MissionType.MISSION_TYPE_HIDDEN,
				ID = new MissionTableID(ID),
			};
		}
	}
	
	public class MissionGrowthPackageInfo
	{
		/// <summary>
		/// Every field is readonly, so the values set here cannot change after construction.
		/// </summary>
		public MissionGrowthPackageInfo(int mainMissionID, int ID_, GrowthPackageType GrowthPackageType_, 
		                                string MissionName_, GrowthPackageConditionType GrowthPackageConditionType_, 
		                                int Condition_, int Reward_, int Next_Mission_ID_)
		{
			MainMissionID = mainMissionID;
			ID = ID_;
			GrowthPackageType = GrowthPackageType_;
			MissionName = MissionName_;
			GrowthPackageConditionType = GrowthPackageConditionType_;
			Condition = Condition_;
			Reward = Reward_;
			Next_Mission_ID = Next_Mission_ID_;
		}
		
		public readonly int ID;
		public readonly GrowthPackageType GrowthPackageType;
		public readonly string MissionName;
		public readonly GrowthPackageConditionType GrowthPackageConditionType;
		public readonly int Condition;
		public readonly int Reward;
		public readonly int Next_Mission_ID;
		public readonly int MainMissionID;
		
		/// <summary>
		/// Builds a MISSION_TYPE_GROWTH_PACKAGE key from ID and returns whatever bool and sync data
		/// MissionTable.GetSyncDataForMissionKey yields for it. No state of this object changes.
		/// </summary>
		public bool GetSyncData(out MissionSyncData syncData)
		{
			var key = new MissionInfoKey()
			{
				MissionType = MissionType.MISSION_TYPE_GROWTH_PACKAGE,
				ID = new MissionTableID(ID),
			};

			return MissionTable.GetSyncDataForMissionKey(key, out syncData);
		}
	}
	public class MissionQuestBookInfo
	{
		/// <summary>
		/// Copies twenty-one arguments. NowCount starts at 0 and QuestState at -1.
		/// </summary>
		public MissionQuestBookInfo(int id, 
		                            int category, 
		                            string questBookCategory, 
		                            string missionName, 
		                            string missionDesc, 
		                            MissionStoryModeConditionInfo conditionInfo, 
		                            int repeatCount, 
		                            RewardType rewardType, 
		                            int rewardValue, 
		                            int requireRegionID, 
		                            int nextMissionID, 
		                            bool infiniteRepeat, 
		                            int uiMove, 
		                            int groupID, 
		                            int nextGroupID, 
		                            string npcID, 
		                            string npcName, 
		                            string npcSubText, 
		                            string npcText, 
		                            string groupName,
									string rewardText)
		{
			ID = id;
			// The category argument becomes WorldMapCategoryID.
			WorldMapCategoryID = category;
			QuestBookCategory = questBookCategory;
			MissionName = missionName;
			MissionDesc = missionDesc;
			// MissionStoryModeConditionInfo is a struct, so the record holds its own copy of the
			// key and value.
			ConditionInfo = conditionInfo;
			RepeatCount = repeatCount;
			RewardType = rewardType;
			RewardValue = rewardValue;
			RequireRegionID = requireRegionID;
			NextMissionID = nextMissionID;
			InfiniteRepeat = infiniteRepeat;
			UIMove = uiMove;
			GroupID = groupID;
			NextGroupID = nextGroupID;
			NpcID = npcID;
			NpcName = npcName;
			NpcSubText = npcSubText;
			NpcText = npcText;
			// Replaces the string.Empty initializer, so passing a null groupName leaves GroupName
			// null.
			GroupName = groupName;
			RewardText = rewardText;
		}

		public int ID;
		public int WorldMapCategoryID;
		public string QuestBookCategory;
		public string MissionName;
		public string MissionDesc;
		public MissionStoryModeConditionInfo ConditionInfo;
		public int NowCount;
		public int RepeatCount;
		public RewardType RewardType;
		public int RewardValue;
		public int RequireRegionID;
		public int NextMissionID;
		public bool InfiniteRepeat;
		/// <summary>
		/// Stored as an int here, whereas MissionTimeLimitInfo keeps UIMove as a bool.
		/// </summary>
		public int UIMove;
		public int GroupID;
		public int NextGroupID;
		public string NpcID;
		public string NpcName;
		public string NpcSubText;
		public string NpcText;
		public string GroupName = string.Empty;
		public int QuestState = -1;
		public string RewardText;
	}

	/// <summary>
	/// Pairs a condition key string with an int value. The constants are the key strings, and
	/// MissionStoryModeInfo treats the last three as special conditions.
	/// </summary>
	public struct MissionStoryModeConditionInfo
	{
		public const string KEY_MISSION_CLEAR = "Mission_Clear";
		public const string KEY_CLEAR_FREEFORALL_ID_HISTORY = "Clear_FreeForAll_ID_History";
		public const string KEY_CLEAR_STORY_IN_CATEGORY_HISTORY = "ClearStoryInCategoryHistory";
		public const string KEY_USE_TICKET = "Use_Ticket";
		public const string KEY_USE_TICKET_HISTORY = "Use_Ticket_History";
		public const string KEY_STAGE_JOIN_HISTORY = "Stage_Join_History";

		public string Key;
		public int Value;

		public MissionStoryModeConditionInfo(string key, int value)
		{
			Key = key;
			Value = value;
		}
	}

	public class MissionStoryModeInfo
	{
		/// <summary>
		/// How Condition_ is read depends on ConditionInfo.Key, and at most one of Condition and
		/// ConditionSpecial is set. The other keeps its default value, 0 or None.
		/// </summary>
		public MissionStoryModeInfo(int ID_, MissionStoryModeCategory Sub_Type_, MissionStoryModeConditionInfo Condition_Type_,
		                            string Condition_, int Repeat_Count_, RewardType Reward_Type_, int Reward_, int Require_Region_ID_,
		                            int Next_Mission_ID_, bool Infinite_Repeat_)
		{
			ID = ID_;
			Sub_Type = Sub_Type_;
			ConditionInfo = Condition_Type_;
			if (IsConditionSpecial(ConditionInfo))
			{
				try
				{
					// Enum.Parse is case-sensitive here and accepts member names or numeric text,
					// so "GuildBattle" gives GuildBattle and "1" gives InfinityTower. An unknown
					// name or null throws and lands in the catch.
					ConditionSpecial = (MissionStoryModeConditionSpecial)Enum.Parse(typeof(MissionStoryModeConditionSpecial), Condition_);
				}
				catch
				{
					// Only a warning is logged, and construction continues with ConditionSpecial
					// at None and Condition at 0.
					UnityEngine.Debug.LogWarning("Unknown Condition: " + Condition_);
				}
			}
			else
			{
				// int.Parse throws on non-numeric or null text, and nothing here catches that, so
				// the constructor fails for such input.
				Condition = int.Parse(Condition_);
			}
			Repeat_Count = Repeat_Count_;
			Reward_Type = Reward_Type_;
			Reward = Reward_;
			Require_Region_ID = Require_Region_ID_;
			Next_Mission_ID = Next_Mission_ID_;
			Infinite_Repeat = Infinite_Repeat_;
		}

		public readonly int ID;
		public readonly MissionStoryModeCategory Sub_Type;
		public readonly MissionStoryModeConditionInfo ConditionInfo;
		public readonly int Condition;
		public readonly MissionStoryModeConditionSpecial ConditionSpecial;
		public readonly int Repeat_Count;
		public readonly RewardType Reward_Type;
		public readonly int Reward;
		public readonly int Require_Region_ID;
		public readonly int Next_Mission_ID;
		public readonly bool Infinite_Repeat;
		/// <summary>
		/// Fixed to MISSION_TYPE_STORY_MODE for every instance.
		/// </summary>
		public readonly MissionType missionType = MissionType.MISSION_TYPE_STORY_MODE;

		public int NowCount;
		/// <summary>
		/// Has no -1 initializer, unlike the diary, time-limit and quest-book records, so it reads
		/// 0 until SyncWith sets it.
		/// </summary>
		public int QuestState;

		/// <summary>
		/// None is the enum default, so ConditionSpecial holds it whenever the condition is not
		/// special or fails to parse.
		/// </summary>
		public enum MissionStoryModeConditionSpecial
		{
			None,
			InfinityTower,
			GuildBattle,
		}

		/// <summary>
		/// Compares Key by string equality against three constants. A null Key matches none of them
		/// and so takes the int.Parse path.
		/// </summary>
		private static bool IsConditionSpecial(MissionStoryModeConditionInfo type)
		{
			if (type.Key == MissionStoryModeConditionInfo.KEY_USE_TICKET
			    || type.Key == MissionStoryModeConditionInfo.KEY_USE_TICKET_HISTORY
			    || type.Key == MissionStoryModeConditionInfo.KEY_STAGE_JOIN_HISTORY)
				return true;
			return false;
		}

		public MissionInfoKey GenerateMissionInfoKey()
		{
			return new MissionInfoKey()
			{
				MissionType = MissionType.MISSION_TYPE_STORY_MODE,
				ID = new MissionTableID(ID),
			};
		}

		/// <summary>
		/// Copies the raw repeat count into NowCount and maps MissionStatus to QuestState through
		/// MissionTable.GetQuestStateFromMissionStatusType.
		/// </summary>
		public MissionStoryModeInfo SyncWith(MissionSyncData syncData)
		{
			NowCount = syncData.RepeatCount.RawValue;
			QuestState = MissionTable.GetQuestStateFromMissionStatusType(syncData.MissionStatus);
			return this;
		}
	}

	public class MissionExplorationInfo
	{
		/// <summary>
		/// Copies thirteen arguments as given. Condition_Type and Condition stay unparsed strings,
		/// and NowCount and QuestState start at 0.
		/// </summary>
		public MissionExplorationInfo(int id, 
		                              int mapID, 
		                              int s_level, 
		                              Exploration_SubType explorationSubType, 
		                              Exploration_CategoryType explorationCategoryType, 
		                              string missionName, 
		                              string missionDesc, 
		                              string condition_Type, 
		                              string condition, 
		                              int repeat_Count, 
		                              RewardType rewradType, 
		                              int reward, 
		                              string icon_URL)
		{
			ID = id;
			MapID = mapID;
			S_Level = s_level;
			ExplorationSubType = explorationSubType;
			ExplorationCategoryType = explorationCategoryType;
			MissionName = missionName;
			MissionDesc = missionDesc;
			Condition_Type = condition_Type;
			Condition = condition;
			Repeat_Count = repeat_Count;
			Reward_Type = rewradType;
			Reward = reward;
			Icon_URL = icon_URL;
		}

		public int ID;
		public int MapID;
		public int S_Level;
		public Exploration_SubType ExplorationSubType;
		public Exploration_CategoryType ExplorationCategoryType;
		public string MissionName;
		public string MissionDesc;
		public string Condition_Type;
		public string Condition;
		public int Repeat_Count;
		public RewardType Reward_Type;
		public int Reward;
		public string Icon_URL;

		public int NowCount;
		public int QuestState;

		/// <summary>
		/// Uses MISSION_Type_EXPLORATION, so this key differs from story-mode and hidden keys that
		/// share the same ID.
		/// </summary>
		public MissionInfoKey GenerateMissionInfoKey()
		{
			return new MissionInfoKey()
			{
				MissionType = MissionType.MISSION_Type_EXPLORATION,
				ID = new MissionTableID(ID),
			};
		}

		/// <summary>
		/// Follows the same steps as the story-mode SyncWith: the raw count goes into NowCount and
		/// the status, mapped through MissionTable, goes into QuestState.
		/// </summary>
		public MissionExplorationInfo SyncWith(MissionSyncData syncData)
		{
			NowCount = syncData.RepeatCount.RawValue;
			QuestState = MissionTable.GetQuestStateFromMissionStatusType(syncData.MissionStatus);
			return this;
		}
	}

	public class SealedBookTableInfo
	{
		/// <summary>
		/// socketTypes is an array, so the record keeps a reference to the caller's array, and
		/// later changes to that array show through SocketTypes.
		/// </summary>
		public SealedBookTableInfo(int id, 
		                           string name, 
		                           string image_normal, 
		                           string image_equip, 
		                           string image_unseal, 
		                           string condition_type, 
		                           string condition, 
		                           int repeat_count, 
		                           string mission_desc,
								   int socketCount,
								   int[] socketTypes,
		                           int unsealUniqueID,
		                           string desc)
		{
			ID = id;
			Name = name;
			Image_Normal = image_normal;
			Image_Equip = image_equip;
			Image_Unseal = image_unseal;
			Condition_Type = condition_type;
			Condition = condition;
			Repeat_Count = repeat_count;
			Mission_Desc = mission_desc;
			SocketCount = socketCount;
			SocketTypes = socketTypes;
			UnsealUniqueID = unsealUniqueID;
			Desc = desc;
		}

		public int ID;
		public string Name;
		public string Image_Normal;
		public string Image_Equip;
		public string Image_Unseal;
		public string Condition_Type;
		public string Condition;
		public int Repeat_Count;
		public string Mission_Desc;
		public int SocketCount;
		public int[] SocketTypes;
		public int UnsealUniqueID;
		public string Desc;

		public int NowCount;
		/// <summary>
		/// Keeps the MissionStatusType itself rather than an int quest state.
		/// </summary>
		public MissionStatusType State;

		/// <summary>
		/// Sets NowCount from the raw repeat count and State straight from MissionStatus, with no
		/// mapping.
		/// </summary>
		public SealedBookTableInfo SyncWith(MissionSyncData syncData)
		{
			NowCount = syncData.RepeatCount.RawValue;
			State = syncData.MissionStatus;
			return this;
		}
	}
	
	public class GuardianMissionTableInfo
	{
		/// <summary>
		/// Reward_Type and Reward keep references to the caller's lists. RewardCount is stored as
		/// passed, independent of the list lengths.
		/// </summary>
		public GuardianMissionTableInfo(int id,
		                                GuardianMission_Type guardianMissionType,
		                                string typeText,
		                                int group,
		                                string missionName,
		                                string missionDesc,
		                                string helpDesc,
		                                string aimDesc,
		                                string condition_Type,
		                                string condition,
		                                int repeat_Count,
		                                int next_ID,
		                                int next_G_ID,
		                                int unlock_Group_ID,
		                                int rewardCount,
		                                List<RewardType> rewradType,
		                                List<int> reward,
		                                AutoMoveType autoMoveType,
		                                int autoMoveID,
		                                int mapLevel,
		                                int categoryID)
		{
			ID = id;
			GuardianMissionType = guardianMissionType;
			TypeText = typeText;
			Group = group;
			MissionName = missionName;
			MissionDesc = missionDesc;
			HelpDesc = helpDesc;
			AimDesc = aimDesc;
			Condition_Type = condition_Type;
			Condition = condition;
			Repeat_Count = repeat_Count;
			Next_ID = next_ID;
			Next_G_ID = next_G_ID;
			Unlock_Group_ID = unlock_Group_ID;
			RewardCount = rewardCount;
			Reward_Type = rewradType;
			Reward = reward;
			AutoMoveType = autoMoveType;
			AutoMoveID = autoMoveID;
			MapLevel = mapLevel;
			// The categoryID argument is stored in CategortID.
			CategortID = categoryID;
		}

		public int ID;
		public GuardianMission_Type GuardianMissionType;
		public string TypeText;
		public int Group;
		public string MissionName;
		public string MissionDesc;
		public string HelpDesc;
		public string AimDesc;
		public string Condition_Type;
		public string Condition;
		public int Repeat_Count;
		public int Next_ID;
		public int Next_G_ID;
		public int Unlock_Group_ID;
		public int RewardCount;
		public List<RewardType> Reward_Type;
		public List<int> Reward;
		public AutoMoveType AutoMoveType;
		public int AutoMoveID;
		public int MapLevel;
		public int CategortID;

		public int NowCount;
		public int QuestState;

		/// <summary>
		/// Writes the numeric value of MissionStatus into QuestState. The story-mode and
		/// exploration records instead map the status through MissionTable.
		/// </summary>
		public GuardianMissionTableInfo SyncWith(MissionSyncData syncData)
		{
			NowCount = syncData.RepeatCount.RawValue;
			QuestState = (int)syncData.MissionStatus;
			return this;
		}
	}
}
