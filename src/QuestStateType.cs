/// <summary>
/// A mission's state as the mission lists keep it (MissionTable.GetQuestStateFromMissionStatusType):
/// not taken yet (-1), in progress (0), done with its reward waiting (1), rewarded and no longer
/// to be taken (2), failed or expired (3). The dialogs compare QuestState with these numbers.
/// </summary>
public enum QuestStateType
{
	CAN_ACCEPT = -1,
	IN_PROGRESS = 0,
	QUEST_COMPLETE = 1,
	NOT_ACEEPTABLE = 2,
	FAIL = 3,
}
