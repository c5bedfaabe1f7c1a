/*
 * Inspector flags that decide, by creature type, whether something should be ignored.
 */
using System;

namespace Assets.Script.Engine
{
    [Serializable]
    public class IgnoreTarget
    {
        public bool IgnorePlayer;
        public bool IgnoreFriend;
        public bool IgnoreMonster;
        public bool IgnoreSemiBossMonster;
        public bool IgnoreBossMonster;
        public bool IgnoreStatue;
        public bool IgnoreGoldenToad;

        /// <summary>
        /// With a rider on, IgnorePlayer decides regardless of type. The three boss types share
        /// IgnoreBossMonster, and any type not listed is always ignored.
        /// </summary>
        public bool Ignore(CreatureType type, bool isRiderOn)
        {
            if (isRiderOn)
            {
                return IgnorePlayer;
            }

            switch (type)
            {
                case CreatureType.Player:
                    return IgnorePlayer;
                case CreatureType.Friend:
                    return IgnoreFriend;
                case CreatureType.Monster:
                    return IgnoreMonster;
                case CreatureType.SemiBossMonster:
                    return IgnoreSemiBossMonster;
                case CreatureType.BossMonster:
                case CreatureType.RaidBossMonster:
                case CreatureType.ChapterBossMonster:
                    return IgnoreBossMonster;
                case CreatureType.Statue:
                    return IgnoreStatue;
                case CreatureType.GoldenToad:
                    return IgnoreGoldenToad;
                default:
                    return true;
            }
        }
    }
}
