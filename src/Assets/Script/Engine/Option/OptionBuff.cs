/*
 * Holds one immutable buff option: the buff type, its level and chance as raw integers, the event
 * that triggers it with an extra integer parameter, the targeting data and a description. The
 * computed properties turn the raw level and probability into smaller units by integer division.
 * OptionBuffContainer compares Condition and ConditionExtend against incoming events, and for
 * matches it passes the other fields to BuffApplyer together with the result of
 * IsLaunched_ForEachClient.
 */
using ServerLibrary.Packets;
namespace Assets.Script.Engine.Option
{
    public class OptionBuff
    {
        public readonly BuffTypeID TypeID;
        /// <summary>
        /// Raw level value. Level divides it by 10000 and LevelPercent divides it by 100, so 25000
        /// gives Level 2 and LevelPercent 250.
        /// </summary>
        public readonly int LevelPerTT;
        public readonly int ProbabilityPerTT;
        public readonly ApplyCondition Condition;
        /// <summary>
        /// Extra parameter for Condition. OptionBuffContainer requires it to equal the event's
        /// value for the six skill conditions, and uses it as the divisor for ComboX.
        /// </summary>
        public readonly int ConditionExtend;
        public readonly BuffTarget Target;
        public readonly BuffTargetMask TargetMasks;
        public readonly float Range;
        public readonly string Desc;

        public OptionBuff(BuffTypeID typeID, int levelPerTT, int probabilityPerTT, ApplyCondition condition, int conditionExtend, BuffTarget target, BuffTargetMask targetMasks, float range, string desc)
        {
            TypeID = typeID;
            LevelPerTT = levelPerTT;
            ProbabilityPerTT = probabilityPerTT;
            Condition = condition;
            ConditionExtend = conditionExtend;
            Target = target;
            TargetMasks = targetMasks;
            Range = range;
            Desc = desc;
        }

        /// <summary>
        /// Returns true only for Start and Passive. OptionBuffContainer passes this result as the
        /// last argument of every BuffApplyer call it makes.
        /// </summary>
        public static bool IsLaunched_ForEachClient(ApplyCondition applyCondition)
        {
            switch (applyCondition)
            {
                case ApplyCondition.Start:
                case ApplyCondition.Passive:
                    return true;
                default:
                    return false;
            }
        }

        public int ProbabilityPercent
        {
            // Integer division truncates, so 2550 gives 25 and any value from 0 to 99 gives 0.
            get { return ProbabilityPerTT / 100; }
        }

        public int LevelPercent
        {
            get { return LevelPerTT / 100; }
        }

        public int Level
        {
            // Truncates like the percent properties, so 9999 gives level 0 and 19999 gives level
            // 1.
            get { return LevelPerTT / 10000; }
        }

        public string GetDesc()
        {
            return Desc;
        }

        public enum ApplyCondition
        {
            Start,
            Attack,
            Defeat,
            CommandSkillCoolTimeFull,
            Kill,
            Die,
            Hp70,
            Hp50,
            Hp30,
            Hp10,
            CriticalAttack,
            CriticalDefeat,
            AttackWithFlameSeal,
            AttackWithElectricSeal,
            AttackWithFrostSeal,
            AttackWithPoisoningSeal,
            KillSemiBoss,
            AttackToBoss,
            DefeatFromBoss,
            Hp20,
            FatalInjury,
            UseSkill1,
            UseSkill2,
            UseCounter,
            AttackToRaidBoss,
            DefeatFromRaidBoss,
            SkillStart,
            SkillEnd,
            OnSkill,
            SkillStartCategory,
            SkillEndCategory,
            OnSkillCategory,
            Massacre,
            Defenseless,
            MinAttackDamage,
            MaxAttackDamage,
            AllSkillCooling,
            AllSkillCharge,
            Skill1CoolTimeFull,
            Skill2CoolTimeFull,
            Passive,
            GroggyDownDefeat,
            GroggyDefeat,
            ComboX,
            Combo60,
            CommandSkillCoolTimeNotFull,
            Skill1CoolTimeNotFull,
            Skill2CoolTimeNotFull,
        }

        public enum ApplyConditionExtend
        {
            Skill1,
            Skill2,
            Counter1,
            Etc,
            Etc1,
            Etc2,
            Groggy,
            Groggy1,
            Groggy2,
            BossGroggySuccess,
            BossGroggyFail
        }
    }
}
