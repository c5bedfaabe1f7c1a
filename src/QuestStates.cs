/// <summary>
/// The quest states the quest book compares with a mission's QuestState: done and waiting for its
/// reward, and rewarded.
/// </summary>
public enum QuestStates
{
	Complete = 2,
	Reward = 3,
}
