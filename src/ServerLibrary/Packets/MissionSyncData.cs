/*
 * Sync record that links a root mission key to its current mission, repeat count and status.
 */
namespace ServerLibrary.Packets
{
	public struct MissionSyncData
    {
        public MissionInfoKey RootKey;
        public MissionTableID CurrentID;
        public MissionRepeatCount RepeatCount;
        public MissionStatusType MissionStatus;
    }
}
