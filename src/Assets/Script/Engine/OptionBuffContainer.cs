/*
 * Keeps one creature's buff options under handles and forwards them to BuffApplyer when game
 * events occur. Callers report an ApplyCondition, with an optional extend value, through
 * ApplyFrom, ApplyFromOnly, ApplyTo or Apply. Each method scans all stored options, selects the
 * matching ones and passes their fields along with the owning creature. When completeCombinate is
 * set, each batch is wrapped in a BuffApplyer.CombinateStart and CombinateEnd pair.
 * Start-condition options have their own handling: after StartApply, adding one with
 * completeCombinate rebuilds every Start option of its buff type, and removing any option rebuilds
 * the remaining Start options of that type. The steal methods pass the type and target of matching
 * options to BuffApplyer.ForceStealFrom.
 */
using System.Collections.Generic;
using Assets.Script.Engine.Option;

namespace Assets.Script.Engine
{
    public class OptionBuffContainer
    {
        private readonly CreatureScript m_mySelf;
        /// <summary>
        /// True from construction until StartApply runs. While it is true, AddBuffOption does not
        /// rebuild Start buffs.
        /// </summary>
        private bool m_ignoreStartBuff;
        /// <summary>
        /// Each entry is keyed by the Handle that AddBuffOption creates. Dictionary enumeration
        /// order is unspecified, so the order in which options are applied is unspecified too.
        /// </summary>
        private readonly Dictionary<Handle, OptionBuff> m_buffOptions = new Dictionary<Handle, OptionBuff>();

        public OptionBuffContainer(CreatureScript myself)
        {
            m_mySelf = myself;
            m_ignoreStartBuff = true;
        }

        /// <summary>
        /// Clears the ignore flag first, so later adds can rebuild Start buffs. fromOnly chooses
        /// between the two apply paths. Either way, every Start option fires in one combined batch
        /// with seed damage 0.
        /// </summary>
        public void StartApply(bool fromOnly)
        {
            m_ignoreStartBuff = false;
            if (fromOnly)
                ApplyFromOnly(OptionBuff.ApplyCondition.Start, 0, true);
            else
                ApplyFrom(OptionBuff.ApplyCondition.Start, 0, true);
        }

        /// <summary>
        /// Uses the same matching as ApplyFrom. For skill conditions the extend must match exactly,
        /// and for ComboX the extend must be a multiple of the stored value.
        /// </summary>
        public bool IsExist(OptionBuff.ApplyCondition condition, int conditionExtend = -1)
        {
            foreach (OptionBuff optionBuff in m_buffOptions.Values)
            {
                if (CheckCondition(optionBuff, condition, conditionExtend))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For each matching option, passes its fields, the owner and seedDamage. The final
        /// argument is true only when condition is Start or Passive.
        /// </summary>
        public void ApplyFrom(OptionBuff.ApplyCondition condition, int seedDamage, bool completeCombinate = false, int conditionExtend = -1)
        {
            // CombinateStart and CombinateEnd run under the same flag, so within one call they are
            // either both issued or both skipped.
            if (completeCombinate)
                BuffApplyer.CombinateStart();
            foreach (OptionBuff optionBuff in m_buffOptions.Values)
            {
                if (CheckCondition(optionBuff, condition, conditionExtend))
                {
                    BuffApplyer.ApplyFrom(
                        optionBuff.TypeID,
                        optionBuff.LevelPerTT,
                        optionBuff.ProbabilityPerTT,
                        optionBuff.Target,
                        optionBuff.TargetMasks,
                        optionBuff.Range,
                        m_mySelf,
                        seedDamage,
                        OptionBuff.IsLaunched_ForEachClient(condition)
                    );
                }
            }
            if (completeCombinate)
                BuffApplyer.CombinateEnd();
        }

        /// <summary>
        /// Selects options exactly as ApplyFrom does, but forwards them to
        /// BuffApplyer.ApplyFromOnly.
        /// </summary>
        public void ApplyFromOnly(OptionBuff.ApplyCondition condition, int seedDamage, bool completeCombinate = false, int conditionExtend = -1)
        {
            if (completeCombinate)
                BuffApplyer.CombinateStart();
            foreach (OptionBuff optionBuff in m_buffOptions.Values)
            {
                if (CheckCondition(optionBuff, condition, conditionExtend))
                {
                    BuffApplyer.ApplyFromOnly(
                       optionBuff.TypeID,
                       optionBuff.LevelPerTT,
                       optionBuff.ProbabilityPerTT,
                       optionBuff.Target,
                       optionBuff.TargetMasks,
                       optionBuff.Range,
                       m_mySelf,
                       seedDamage,
                       OptionBuff.IsLaunched_ForEachClient(condition)
                   );
                }
            }
            if (completeCombinate)
                BuffApplyer.CombinateEnd();
        }

        /// <summary>
        /// The stored condition must equal the reported one. After that, the six skill conditions
        /// also need ConditionExtend to equal conditionExtend, ComboX uses the multiple rule below,
        /// and every other condition matches on its type alone.
        /// </summary>
        private bool CheckCondition(OptionBuff optionBuff, OptionBuff.ApplyCondition condition, int conditionExtend)
        {
            if (optionBuff.Condition != condition)
                return false;

            switch (optionBuff.Condition)
            {
                case OptionBuff.ApplyCondition.SkillStart:
                case OptionBuff.ApplyCondition.SkillEnd:
                case OptionBuff.ApplyCondition.OnSkill:
                case OptionBuff.ApplyCondition.SkillStartCategory:
                case OptionBuff.ApplyCondition.SkillEndCategory:
                case OptionBuff.ApplyCondition.OnSkillCategory:
                    return optionBuff.ConditionExtend == conditionExtend;
                case OptionBuff.ApplyCondition.ComboX:
                    // For example, a stored value of 10 matches combo counts 30 and 60 but not 25.
                    // The default -1 gives -1 % 10 = -1, which never matches. A stored value of 0
                    // makes the modulo throw DivideByZeroException.
                    return conditionExtend % optionBuff.ConditionExtend == 0;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Unlike ApplyFrom, this matches on Condition alone, ignores ConditionExtend and passes no
        /// Range. It adds the owner's raw IncSpecialRunePercent to the probability. For example,
        /// ProbabilityPerTT 3000 with a raw stat of 500 passes 3500.
        /// </summary>
        public void ApplyTo(OptionBuff.ApplyCondition condition, CreatureScript other, int seedDamage, bool completeCombinate = false)
        {
            if (completeCombinate)
                BuffApplyer.CombinateStart();
            foreach (OptionBuff optionBuff in m_buffOptions.Values)
            {
                if (optionBuff.Condition == condition)
                {
                    var runeSpecialPercentValue = 0;
                    // Only buff type values of 400 or less receive the bonus. Larger IDs use the
                    // plain stored probability.
                    if (optionBuff.TypeID.m_value <= 400)
                        runeSpecialPercentValue = (int)m_mySelf.Stat.IncSpecialRunePercent.Raw;
                    BuffApplyer.ApplyTo(
                        optionBuff.TypeID,
                        optionBuff.LevelPerTT,
                        optionBuff.ProbabilityPerTT + runeSpecialPercentValue,
                        optionBuff.Target,
                        optionBuff.TargetMasks,
                        m_mySelf,
                        other,
                        seedDamage,
                        OptionBuff.IsLaunched_ForEachClient(condition)
                    );
                }
            }
            if (completeCombinate)
                BuffApplyer.CombinateEnd();
        }

        /// <summary>
        /// Matches on Condition alone, like ApplyTo, but passes Range and adds no rune bonus to the
        /// probability.
        /// </summary>
        public void Apply(OptionBuff.ApplyCondition condition, CreatureScript other, int seedDamage, bool completeCombinate = false)
        {
            if (completeCombinate)
                BuffApplyer.CombinateStart();
            foreach (OptionBuff optionBuff in m_buffOptions.Values)
            {
                if (optionBuff.Condition == condition)
                {
                    BuffApplyer.Apply(
                        optionBuff.TypeID,
                        optionBuff.LevelPerTT,
                        optionBuff.ProbabilityPerTT,
                        optionBuff.Target,
                        optionBuff.TargetMasks,
                        optionBuff.Range,
                        m_mySelf,
                        other,
                        seedDamage,
                        OptionBuff.IsLaunched_ForEachClient(condition)
                    );
                }
            }
            if (completeCombinate)
                BuffApplyer.CombinateEnd();
        }

        /// <summary>
        /// Any option whose condition appears in the list is passed on. An empty list matches
        /// nothing.
        /// </summary>
        public void StealBuffFrom(params OptionBuff.ApplyCondition[] conditions)
        {
            foreach (OptionBuff optionBuff in m_buffOptions.Values)
            {
                if (ContainsCondition(conditions, optionBuff.Condition))
                {
                    BuffApplyer.ForceStealFrom(optionBuff.TypeID, optionBuff.Target, m_mySelf);
                }
            }
        }

        public void StealBuffExceptForAutoMata(params OptionBuff.ApplyCondition[] conditions)
        {
            foreach (OptionBuff optionBuff in m_buffOptions.Values)
            {
                if (ContainsCondition(conditions, optionBuff.Condition))
                {
                    // Looks up the buff's data in the engine's buff table. Buffs flagged
                    // DoNotStealFromHpAutoMata are skipped.
                    BuffData buffData = Engine.Instance.DataManager.m_buffTable.GetBuffData(optionBuff.TypeID);
                    if (buffData.DoNotStealFromHpAutoMata)
                        continue;
                    BuffApplyer.ForceStealFrom(optionBuff.TypeID, optionBuff.Target, m_mySelf);
                }
            }
        }

        /// <summary>
        /// Requires both the condition and the extend value to match exactly. ComboX gets no
        /// multiple rule here.
        /// </summary>
        public void StealBuffFrom(OptionBuff.ApplyCondition condition, int extend)
        {
            foreach (OptionBuff optionBuff in m_buffOptions.Values)
            {
                if (ContainsCondition(condition, extend, optionBuff.Condition, optionBuff.ConditionExtend))
                {
                    BuffApplyer.ForceStealFrom(optionBuff.TypeID, optionBuff.Target, m_mySelf);
                }
            }
        }

        private bool ContainsCondition(OptionBuff.ApplyCondition[] conditions, OptionBuff.ApplyCondition checkCondition)
        {
            for (int i = 0; i < conditions.Length; ++i)
            {
                if (conditions[i] == checkCondition)
                    return true;
            }
            return false;
        }

        private bool ContainsCondition(OptionBuff.ApplyCondition condition, int extend, OptionBuff.ApplyCondition checkCondition, int checkExtend)
        {
            return condition == checkCondition && extend == checkExtend;
        }

        /// <summary>
        /// The option is stored before the rebuild, so ApplyStartConditionBuffs includes it with
        /// the other Start options of its type. Without completeCombinate, or before StartApply,
        /// this call does not apply the option.
        /// </summary>
        public Handle AddBuffOption(OptionBuff buffOption, bool completeCombinate = false)
        {
            Handle handle = new Handle();
            m_buffOptions.Add(handle, buffOption);

            if (completeCombinate && !m_ignoreStartBuff)
                ApplyStartConditionBuffs(buffOption);

            return handle;
        }

        public void RemoveBuffOption(Handle handle)
        {
            OptionBuff buffOption;
            if (m_buffOptions.TryGetValue(handle, out buffOption))
            {
                // The creature loses its active buff of this type whatever the removed option's
                // condition was. If another Start option of the same type remains, that type's
                // Start buffs are rebuilt from the remaining options.
                m_mySelf.BuffManager.RemoveBuff(buffOption.TypeID);
                m_buffOptions.Remove(handle);

                foreach (var remaining in m_buffOptions.Values)
                {
                    if (remaining.Condition == OptionBuff.ApplyCondition.Start
                        && remaining.TypeID == buffOption.TypeID)
                    {
                        ApplyStartConditionBuffs(remaining);
                        // One rebuild is enough, because ApplyStartConditionBuffs already
                        // reapplies every remaining Start option of that type.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for options that are not Start options. Otherwise it removes the creature's
        /// current buff of that type, then reapplies every stored Start option of that type in its
        /// own combined batch with seed damage 0. The type is thus rebuilt from the stored options
        /// alone.
        /// </summary>
        private void ApplyStartConditionBuffs(OptionBuff buffOption)
        {
            if (buffOption.Condition != OptionBuff.ApplyCondition.Start)
                return;

            m_mySelf.BuffManager.RemoveBuff(buffOption.TypeID);
            BuffApplyer.CombinateStart();
            foreach (var optionBuff in m_buffOptions.Values)
            {
                if (optionBuff.Condition == OptionBuff.ApplyCondition.Start
                    && optionBuff.TypeID == buffOption.TypeID)
                {
                    BuffApplyer.ApplyFrom(
                        optionBuff.TypeID,
                        optionBuff.LevelPerTT,
                        optionBuff.ProbabilityPerTT,
                        optionBuff.Target,
                        optionBuff.TargetMasks,
                        optionBuff.Range,
                        m_mySelf,
                        0,
                        OptionBuff.IsLaunched_ForEachClient(OptionBuff.ApplyCondition.Start)
                    );
                }
            }
            BuffApplyer.CombinateEnd();
        }
    }
}
