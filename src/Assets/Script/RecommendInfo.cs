/*
 * Holds one row of map recommendation data, read from the named CSV columns, and turns it into
 * percent adjustments for a creature's offence and defence. AdjustMapRecommandGap compares the
 * creature's level and final stats with the recommended values. It then calls GetHurdlePercent
 * once for offence and once for defence. Each result adds a level-gap part to a stat-gap part,
 * filters them by RevisionType and clamps the sum. Offence is capped at 100 while defence has no
 * upper cap.
 */
using System.Text;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;


namespace Assets.Script
{
    public class RecommendInfo
    {
        /// <summary>
        /// A level gap counts only when it is more than this many levels away from RecommendLevel,
        /// in either direction.
        /// </summary>
        private const int IgnoreLevelGap = 10;
        /// <summary>
        /// Every column is read as an int, except Revision_Type, which is read as an enum, and
        /// Creature_Level. Creature_Level is read with SafeGetInt and a fallback of -1.
        /// </summary>
        public RecommendInfo(int recommandLevel, CSVRow row)
        {
            RecommendLevel = recommandLevel;
            RecommendOffence = row.GetInt(_Recommend_Attack);
            RecommendDeffence = row.GetInt(_Recommend_Defence);
            LevelGapOffenceMan = row.GetInt(_Level_Attack);
            LevelGapDefenceMan = row.GetInt(_Level_Defence);
            MinRevision = row.GetInt(_Min_Revision);
            MinRevision2 = row.GetInt(_Min_Revision2);
            OffenceGapMan = row.GetInt(_Revision_Attack);
            DefenceGapMan = row.GetInt(_Revision_Defence);
            RevisionType = row.GetEnum<RevisionType>(_Revision_Type);
            LimitDefence = row.GetInt(_Limit_Defence);
            CreatureLevel = new Level(row.SafeGetInt(_Creature_Level, -1));
        }

        public int RecommendLevel { get; private set; }
        public int RecommendOffence { get; private set; }
        public int RecommendDeffence { get; private set; }
        public int LevelGapOffenceMan { get; private set; }
        public int LevelGapDefenceMan { get; private set; }
        public int MinRevision { get; private set; }
        public int MinRevision2 { get; private set; }
        public int OffenceGapMan { get; private set; }
        public int DefenceGapMan { get; private set; }
        public RevisionType RevisionType { get; private set; }
        public int LimitDefence { get; private set; }
        public Level CreatureLevel { get; private set; }

        private const string _Recommend_Attack = "Recommend_Attack";
        private const string _Recommend_Defence = "Recommend_Defence";
        private const string _Level_Attack = "Level_Attack";
        private const string _Level_Defence = "Level_Defence";
        private const string _Min_Revision = "Min_Revision";
        private const string _Min_Revision2 = "Min_Revision2";
        private const string _Revision_Attack = "Revision_Attack";
        private const string _Revision_Defence = "Revision_Defence";
        private const string _Revision_Type = "Revision_Type";
        private const string _Limit_Defence = "Limit_Defence";
        private const string _Creature_Level = "Creature_Level";

        /// <summary>
        /// Builds a new array on every call. It lists the same eleven column names the constructor
        /// reads.
        /// </summary>
        public static string[] ColumnNames
        {
            get
            {
                return new[]
                       {
                           _Recommend_Attack,
                           _Recommend_Defence,
                           _Level_Attack,
                           _Level_Defence,
                           _Min_Revision,
                           _Min_Revision2,
                           _Revision_Attack,
                           _Revision_Defence,
                           _Revision_Type,
                           _Limit_Defence,
                           _Creature_Level,
                       };
            }
        }

        /// <summary>
        /// levelGap is the creature's level minus RecommendLevel. With a recommendation of 30,
        /// level 45 gives a gap of 15, which counts; level 38 gives 8, which is ignored.
        /// limitDefence is passed through unchanged from the row.
        /// </summary>
        public void AdjustMapRecommandGap(CreatureStat stat, out int offencePercent, out int defnecePercent, out int limitDefence)
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine("--------------- Adjusting Map Hurdle ------------");
            strBuilder.AppendLine("Revision Type : " + RevisionType);
            strBuilder.AppendLine("Recommend Level : " + RecommendLevel);
            strBuilder.AppendLine("Creature Level : " + stat.Level.RawValue);
            strBuilder.AppendLine("Ignore Level Gap : " + IgnoreLevelGap);
            strBuilder.AppendLine("Level Offence : " + LevelGapOffenceMan);
            strBuilder.AppendLine("Level Deffence : " + LevelGapDefenceMan);
            strBuilder.AppendLine("Recommend Offence : " + RecommendOffence);
            strBuilder.AppendLine("Recommend Deffence : " + RecommendDeffence);
            strBuilder.AppendLine("Limit Deffence : " + LimitDefence);
            strBuilder.AppendLine("MinRevision : " + MinRevision);
            strBuilder.AppendLine("MinRevision2 : " + MinRevision2);
            strBuilder.AppendLine("Revision_Attack : " + OffenceGapMan);
            strBuilder.AppendLine("Revision_Defence : " + DefenceGapMan);

            strBuilder.AppendLine("- Original Offence : " + stat.FinalOffenceValue);
            strBuilder.AppendLine("- Original Defence : " + stat.FinalDefenceValue);
            int levelGap = stat.Level.RawValue - RecommendLevel;
            // Exactly ±10 still counts as ignored, because both comparisons are strict.
            bool isValidLevelGap = levelGap > IgnoreLevelGap || levelGap < -IgnoreLevelGap;

            offencePercent = GetHurdlePercent(isValidLevelGap, levelGap, LevelGapOffenceMan, stat.FinalOffenceValue, RecommendOffence, OffenceGapMan, true);
            defnecePercent = GetHurdlePercent(isValidLevelGap, levelGap, LevelGapDefenceMan, stat.FinalDefenceValue, RecommendDeffence, DefenceGapMan, false);
            limitDefence = LimitDefence;
        }

        /// <summary>
        /// Returns 0 when recommendValue is 0, which also avoids the division below. Level part:
        /// levelGap·levelGapMan/100, so a gap of 15 with a factor of 200 gives 30. Stat part: the
        /// gap in hundredths of a percent. For example final 1200 against recommended 1000 gives
        /// 2000, and with MinRevision2 at 500 the excess (2000-500)·1000/10000 gives 150. With
        /// valueGapMan 50 that adds 75. Integer division truncates toward zero at each step.
        /// </summary>
        private int GetHurdlePercent(bool isValidLevelGap, int levelGap, int levelGapMan, int finalValue, int recommendValue, int valueGapMan, bool setLimit)
        {
            if (recommendValue == 0) return 0;

            int effectPercent = 0;
            if (levelGapMan > 0 && isValidLevelGap)
                effectPercent = levelGap * levelGapMan / 100;

            int valueEffectPercent = 0;
            int valueGap = (finalValue - recommendValue);
            // The stat gap is scaled by 10000, so 10000 means the final value is twice the
            // recommended value.
            int valueGapPercent = valueGap * 10000 / recommendValue;

            // limit recommend avg is minrevision
            if (valueGapMan > 0)
            {
                // MinRevision2 is the dead zone above the recommendation and MinRevision the dead
                // zone below it. Inside that band the stat part stays 0.
                if (valueGapPercent > MinRevision2)
                {
                    valueGap = (valueGapPercent - MinRevision2) * recommendValue / 10000;
                    valueEffectPercent = valueGap * valueGapMan / 100;
                }
                else if (valueGapPercent < -MinRevision)
                {
                    valueGap = (valueGapPercent + MinRevision) * recommendValue / 10000;
                    valueEffectPercent = valueGap * valueGapMan / 100;
                }
            }

            // Increase drops negative parts and Reduce drops positive parts. Any other
            // RevisionType keeps both signs.
            switch (RevisionType)
            {
                case RevisionType.Increase:
                    effectPercent = Mathf.Max(effectPercent, 0);
                    valueEffectPercent = Mathf.Max(valueEffectPercent, 0);
                    break;
                case RevisionType.Reduce:
                    effectPercent = Mathf.Min(effectPercent, 0);
                    valueEffectPercent = Mathf.Min(valueEffectPercent, 0);
                    break;
            }

            int hurdlePercent = effectPercent + valueEffectPercent;
            // The sum never goes below -90. It is capped at 100 only when setLimit is true, which
            // is the offence call.
            if (hurdlePercent < -90)
            {
                hurdlePercent = -90;
            }
            if (setLimit)
            {
                if (hurdlePercent > 100)
                {
                    hurdlePercent = 100;
                }
            }
            return hurdlePercent;
        }
    }
}
