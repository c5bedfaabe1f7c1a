/*
 * Mission families with explicit codes 0 to 9, where TIME_LIMIT is 0 and therefore the default.
 * Every member has an explicit value, so reordering them changes no number.
 */
namespace ServerLibrary.Packets
{
    public enum MissionType
    {
        MISSION_TYPE_TIME_LIMIT = 0,

        MISSION_TYPE_QUEST_BOOK = 1,
        MISSION_TYPE_DIARY = 2,
        MISSION_TYPE_STORY_MODE = 3,
        MISSION_TYPE_HIDDEN = 4,
        MISSION_TYPE_GROWTH_PACKAGE = 5,
        MISSION_Type_OPENSHOP = 6,
        MISSION_Type_EXPLORATION = 7,
        MISSION_TYPE_SEALEDBOOK = 8,
        MISSION_TYPE_GUARDIAN = 9
    }
}
