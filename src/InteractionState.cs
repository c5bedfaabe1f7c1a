/// <summary>
/// An event mission's QuestState as its reward button shows it, in the numbers of
/// QuestStateType: not open (-1, kept out of the list), under way (0), done with its reward
/// waiting (1), rewarded (2), closed (3).
/// </summary>
public enum InteractionState
{
	Lock = -1,
	Ready = 0,
	Complete = 1,
	Reward = 2,
	QuestState_Clear = 3,
}
