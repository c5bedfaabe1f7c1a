/// <summary>
/// A guardian mission's state (MissionTable.GetGuardianQuestStateMissionStatusType): not taken yet
/// (0, also what the list starts with), in progress (1), done with its reward waiting (2),
/// rewarded (3), failed or expired (4).
/// </summary>
public enum GuardianMissionClearQuestStateType
{
	CAN_ACCEPT = 0,
	IN_PROGRESS = 1,
	QUEST_COMPLETE = 2,
	NOT_ACEEPTABLE = 3,
	FAIL = 4,
}
