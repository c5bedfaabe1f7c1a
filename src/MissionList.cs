/// <summary>
/// Tabs of the mission diary dialog by position: Trial is the kingdom stone tab, the fourth.
/// </summary>
public enum MissionList
{
    Trial = 3,
}
