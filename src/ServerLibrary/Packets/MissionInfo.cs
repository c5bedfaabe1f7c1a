/*
 * Mission progress entry typed with OldMissionType from Assets.Script.Common, not with this
 * namespace's MissionType.
 */
using Assets.Script.Common;

namespace ServerLibrary.Packets
{
    public struct MissionInfo
    {
        public int MissionTableID;
        public OldMissionType MissionType;
        public int MissionCount;
        public bool RewardRespons;
        public bool MissionComplete;
    }
}
