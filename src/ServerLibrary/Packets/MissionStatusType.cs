/*
 * Mission status codes 0 to 4. INVALID is 0, so an unset field or default value reads as invalid.
 */
namespace ServerLibrary.Packets
{
    public enum MissionStatusType
    {
        MISSION_STATUS_TYPE_INVALID = 0,
        MISSION_STATUS_TYPE_IN_PROGRESS = 1,
        MISSION_STATUS_TYPE_REPEAT_COMPLETE = 2,
        MISSION_STATUS_TYPE_REWARD_COMPLETE = 3,
        MISSION_STATUS_TYPE_EXPIRED = 4
    }
}
