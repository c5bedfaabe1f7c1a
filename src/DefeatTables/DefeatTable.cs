/*
 * Lookup tables that convert a requested defeat type into the one a target actually receives,
 * depending on the attack priority. The base class holds a jagged array with one row per priority
 * (Normal, Skill, Special and Rare, in that order). Get reads the entry at the defeat type's
 * integer value within that row. Each subclass fills all four rows of eight entries for one kind
 * of target in its constructor. The Avoid priority never reaches the table, and lookups outside a
 * row are logged and treated as None.
 */
using System;
using ServerLibrary.Packets;
using Assets.Script.Engine;

namespace DefeatTables
{
    public abstract class DefeatTable
    {
        /// <summary>
        /// Number of rows every subclass must allocate, matching the four priorities that
        /// AttackPriorityIndex maps to 0 through 3.
        /// </summary>
        protected const int AttackPriorityCount = 4;
        /// <summary>
        /// Rows are indexed by AttackPriorityIndex, columns by the integer value of the requested
        /// DefeatType. The base constructor leaves this null, so each subclass assigns it in its
        /// own constructor.
        /// </summary>
        protected DefeatType[][] m_judgeResult;

        protected DefeatTable()
        {
        }

        /// <summary>
        /// Maps a priority to its row. Any value outside the four listed throws, and Get does not
        /// catch that because it only handles IndexOutOfRangeException; Avoid is filtered out by
        /// Get before this is reached.
        /// </summary>
        private int AttackPriorityIndex(AttackTable.AttackPriority attackPriority)
        {
            switch (attackPriority)
            {
                case AttackTable.AttackPriority.Normal:
                    return 0;
                case AttackTable.AttackPriority.Skill:
                    return 1;
                case AttackTable.AttackPriority.Special:
                    return 2;
                case AttackTable.AttackPriority.Rare:
                    return 3;
                default:
                    throw new ArgumentOutOfRangeException("attackPriority");
            }
        }
        
        public DefeatType Get(AttackTable.AttackPriority attackPriority, DefeatType defeatType)
        {
            // An avoided attack produces no defeat on any target kind, without touching the table.
            if (attackPriority == AttackTable.AttackPriority.Avoid)
                return DefeatType.None;

            try
            {
                // Example: ToSemiBossMonster with Skill and a defeat type whose integer value is 2
                // reads row 1, column 2, giving Knockdown.
                return this.m_judgeResult[AttackPriorityIndex(attackPriority)][(int)defeatType];
            }
            catch (IndexOutOfRangeException e)
            {
                UnityEngine.Debug.LogWarning(e.ToString());
                return DefeatType.None;
            }
        }
    }   

    /// <summary>
    /// Semi-boss targets: every priority maps column 0 to Defeat, columns 4 and 5 keep Freeze and
    /// Stun, and columns 6 and 7 fall back to Defeat.
    /// </summary>
    public class ToSemiBossMonster : DefeatTable
    {
        public ToSemiBossMonster()
        {
            this.m_judgeResult = new DefeatType[AttackPriorityCount][];

            // Normal attacks cap knock effects at Knockback: columns 1 to 3 all give Knockback, so
            // a requested Knockdown is softened.
            DefeatType[] NormalResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.Defeat, DefeatType.Knockback, DefeatType.Knockback,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.Knockback, DefeatType.Freeze, DefeatType.Stun,
                //  Airborne,         Special_Special
                DefeatType.Defeat, DefeatType.Defeat
            };

            // From Skill upward the semi-boss rows are identical: column 1 gives Knockback, and
            // columns 2 and 3 give Knockdown.
            DefeatType[] SkillResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.Defeat, DefeatType.Knockback, DefeatType.Knockdown,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.Knockdown, DefeatType.Freeze, DefeatType.Stun,
                //  Airborne,         Special_Special
                DefeatType.Defeat, DefeatType.Defeat
            };
            DefeatType[] SpecialResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.Defeat, DefeatType.Knockback, DefeatType.Knockdown,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.Knockdown, DefeatType.Freeze, DefeatType.Stun,
                //  Airborne,         Special_Special
                DefeatType.Defeat, DefeatType.Defeat
            };

            DefeatType[] SpecialSpecialResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.Defeat, DefeatType.Knockback, DefeatType.Knockdown,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.Knockdown, DefeatType.Freeze, DefeatType.Stun,
                //  Airborne,         Special_Special
                DefeatType.Defeat, DefeatType.Defeat
            };

            this.m_judgeResult[0] = NormalResult;
            this.m_judgeResult[1] = SkillResult;
            this.m_judgeResult[2] = SpecialResult;
            // Row 3 is the one AttackPriorityIndex assigns to Rare.
            this.m_judgeResult[3] = SpecialSpecialResult;
        }
    }

    /// <summary>
    /// Boss targets resist most effects at low priority. Normal attacks yield only Stun (column 5),
    /// Skill attacks turn columns 1 to 4 into Defeat plus Stun at column 5, and only the Special
    /// and Rare rows allow Knockback and Knockdown.
    /// </summary>
    public class ToBossMonster : DefeatTable
    {
        public ToBossMonster()
        {
            this.m_judgeResult = new DefeatType[AttackPriorityCount][];

            DefeatType[] NormalResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.None, DefeatType.None, DefeatType.Stun,
                //  Airborne,         Special_Special
                DefeatType.None, DefeatType.None
            };

            // Columns 0, 6 and 7 stay None at Skill priority, so only the Special and Rare rows
            // give Defeat for them.
            DefeatType[] SkillResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.None, DefeatType.Defeat, DefeatType.Defeat,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.Defeat, DefeatType.Defeat, DefeatType.Stun,
                //  Airborne,         Special_Special
                DefeatType.None, DefeatType.None
            };

            // Unlike the semi-boss rows, column 4 gives Defeat rather than Freeze here, so this
            // table never freezes a boss.
            DefeatType[] SpecialResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.Defeat, DefeatType.Knockback, DefeatType.Knockdown,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.Knockdown, DefeatType.Defeat, DefeatType.Stun,
                //  Airborne,         Special_Special
                DefeatType.Defeat, DefeatType.Defeat
            };

            DefeatType[] SpecialSpecialResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.Defeat, DefeatType.Knockback, DefeatType.Knockdown,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.Knockdown, DefeatType.Defeat, DefeatType.Stun,
                //  Airborne,         Special_Special
                DefeatType.Defeat, DefeatType.Defeat
            };


            this.m_judgeResult[0] = NormalResult;
            this.m_judgeResult[1] = SkillResult;
            this.m_judgeResult[2] = SpecialResult;
            this.m_judgeResult[3] = SpecialSpecialResult;
        }
    }
    /// <summary>
    /// Raid targets: all four rows hold only None, so Get returns None for every in-range lookup
    /// whatever the priority.
    /// </summary>
    public class ToRaidMonster : DefeatTable
    {
        public ToRaidMonster()
        {
            this.m_judgeResult = new DefeatType[AttackPriorityCount][];

            DefeatType[] NormalResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Airborne,         Special_Special
                DefeatType.None, DefeatType.None
            };

            DefeatType[] SkillResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Airborne,         Special_Special
                DefeatType.None, DefeatType.None
            };

            DefeatType[] SpecialResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Airborne,         Special_Special
                DefeatType.None, DefeatType.None
            };

            DefeatType[] SpecialSpecialResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Airborne,         Special_Special
                DefeatType.None, DefeatType.None
            };


            this.m_judgeResult[0] = NormalResult;
            this.m_judgeResult[1] = SkillResult;
            this.m_judgeResult[2] = SpecialResult;
            this.m_judgeResult[3] = SpecialSpecialResult;
        }
    }
    /// <summary>
    /// Chapter-boss targets: the four rows are identical and only column 5 yields Stun; every other
    /// column yields None regardless of priority.
    /// </summary>
    public class ToChapterBossMonster : DefeatTable
    {
        public ToChapterBossMonster()
        {
            this.m_judgeResult = new DefeatType[AttackPriorityCount][];

            DefeatType[] NormalResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.None, DefeatType.None, DefeatType.Stun,
                //  Airborne,         Special_Special
                DefeatType.None, DefeatType.None
            };

            DefeatType[] SkillResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.None, DefeatType.None, DefeatType.Stun,
                //  Airborne,         Special_Special
                DefeatType.None, DefeatType.None
            };

            DefeatType[] SpecialResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.None, DefeatType.None, DefeatType.Stun,
                //  Airborne,         Special_Special
                DefeatType.None, DefeatType.None
            };

            DefeatType[] SpecialSpecialResult =
            {
                //  None,             Defeat,               Knockback,
                DefeatType.None, DefeatType.None, DefeatType.None,
                //  Knockdown,        Freeze,               Stun,
                DefeatType.None, DefeatType.None, DefeatType.Stun,
                //  Airborne,         Special_Special
                DefeatType.None, DefeatType.None
            };


            this.m_judgeResult[0] = NormalResult;
            this.m_judgeResult[1] = SkillResult;
            this.m_judgeResult[2] = SpecialResult;
            this.m_judgeResult[3] = SpecialSpecialResult;
        }
    }
}
