/*
 * Mission grouping enums: diary categories where Normal and MISSION_DIARY_TYPE_DAILY alias Diary
 * at 0, a story mode category, and time limit kinds ending with None at 9.
 */
namespace Assets.Script.Common
{
    public enum MissionDiaryCategory
    {
        Diary,
        Title,
        MISSION_DIARY_TYPE_NONE,
        // Other names callers use for the diary category.
        Normal = Diary,
        MISSION_DIARY_TYPE_DAILY = Diary,
    }

    public enum MissionStoryModeCategory
    {
        StoryMode,
    }

    public enum MissionTimeLimitType
    {
        Daily,
        Weekly,
        Monthly,
        Event,
        GuildDiary,
        GuildCoop,
        GuildWeekly,
        Jermi_Event,
        Jermi_Event_Total,
        None,
    }
}
