/// <summary>
/// A quest book mission's state as its renderer reads QuestState (the numbers of QuestStateType):
/// not playable yet (-1), in progress (0), cleared with its reward waiting (1), rewarded (2),
/// closed for good (3).
/// </summary>
public enum MissionState
{
	MISSION_IMPOSSIBLE = -1,
	MISSION_ON_PROGRESS = 0,
	MISSION_CLEAR = 1,
	MISSION_END = 2,
	MISSION_CLOSE = 3,
}
