/*
 * Turns option data into display text. GetOptionGroupCategory folds the numbered OptionGroup
 * members into one category per family. GetDesc builds an option's name line. Buff options take
 * their text from OptionBuffTable, and every other type takes a UI string chosen by the enum's
 * numeric value. In both cases the text is prefixed by a bracketed note listing the combat modes
 * the option is limited to. GetValue formats the option's amount according to its type: signed
 * percentages from the raw int, plus-prefixed floats, or localized templates. Both public methods
 * can end their result with a newline so that results can be joined into one multi-line text.
 */
using ServerLibrary.Packets;

namespace Assets.Script.Engine.Option
{
    /// <summary>
    /// Coarse groups that GetOptionGroupCategory maps OptionGroup values onto. Active is not
    /// returned by that method.
    /// </summary>
    public enum OptionGroupCategory
    {
        None,
        Normal,
        Skill,
        Groggy,
        Avoid,
        Guard,
        Counter,
        Etc,
        Active,
    }

    public static class OptionTypeHelper
    {
        /// <summary>
        /// Each numbered member of a family maps to that family's category. For example, Skill7
        /// gives Skill and Guard3 gives Guard. OptionGroup.None gives None.
        /// </summary>
        public static OptionGroupCategory GetOptionGroupCategory(OptionGroup optionGroup)
        {
            switch (optionGroup)
            {
                case OptionGroup.None:
                    return OptionGroupCategory.None;
                case OptionGroup.Normal1:
                case OptionGroup.Normal2:
                case OptionGroup.Normal3:
                case OptionGroup.Normal4:
                case OptionGroup.Normal5:
                    return OptionGroupCategory.Normal;
                case OptionGroup.Skill1:
                case OptionGroup.Skill2:
                case OptionGroup.Skill3:
                case OptionGroup.Skill4:
                case OptionGroup.Skill5:
                case OptionGroup.Skill6:
                case OptionGroup.Skill7:
                case OptionGroup.Skill8:
                case OptionGroup.Skill9:
                case OptionGroup.Skill10:
                    return OptionGroupCategory.Skill;
                case OptionGroup.Groggy1:
                case OptionGroup.Groggy2:
                case OptionGroup.Groggy3:
                case OptionGroup.Groggy4:
                case OptionGroup.Groggy5:
                    return OptionGroupCategory.Groggy;
                case OptionGroup.Avoid1:
                case OptionGroup.Avoid2:
                case OptionGroup.Avoid3:
                case OptionGroup.Avoid4:
                case OptionGroup.Avoid5:
                    return OptionGroupCategory.Avoid;
                case OptionGroup.Guard1:
                case OptionGroup.Guard2:
                case OptionGroup.Guard3:
                case OptionGroup.Guard4:
                case OptionGroup.Guard5:
                    return OptionGroupCategory.Guard;
                case OptionGroup.Counter1:
                case OptionGroup.Counter2:
                case OptionGroup.Counter3:
                case OptionGroup.Counter4:
                case OptionGroup.Counter5:
                    return OptionGroupCategory.Counter;
                case OptionGroup.Etc1:
                case OptionGroup.Etc2:
                case OptionGroup.Etc3:
                case OptionGroup.Etc4:
                case OptionGroup.Etc5:
                case OptionGroup.Etc6:
                case OptionGroup.Etc7:
                case OptionGroup.Etc8:
                case OptionGroup.Etc9:
                case OptionGroup.Etc10:
                    return OptionGroupCategory.Etc;
                // Any OptionGroup member not listed above falls back to None instead of throwing.
                default:
                    return OptionGroupCategory.None;
            }
        }

        /// <summary>
        /// intValue is read only for the Buff type, where it is the OptionBuffTable ID. applyGame
        /// is a combat-type bit set, all bits set by default, and is passed straight to
        /// GetApplyGameDesc.
        /// </summary>
        public static string GetDesc(this OptionType optionType, int intValue, bool lineChange = true, uint applyGame = uint.MaxValue)
        {
            var suffix = string.Empty;
            // When lineChange is set, every non-None result ends in "\n".
            if (lineChange)
                suffix = "\n";
            // None returns an empty string even when lineChange is set, so no blank line is
            // produced.
            if (optionType == OptionType.None)
                return string.Empty;
            if (optionType == OptionType.Buff)
            {
                // For buff options the integer value is wrapped as a table ID. The description
                // comes from the buff row, not from UIStringDatas.
                OptionBuffTableID id = new OptionBuffTableID(intValue);
                var buffOption = OptionBuffTable.GetOptionBuff(id);
                // A missing buff ID is logged. The call still returns the combat-mode prefix and
                // the newline, which yields a line with no description text.
                if (buffOption == null)
                {
                    UnityEngine.Debug.LogErrorFormat("OptionBuff ID {0} Not Exsit.", id.ToString());
                    return GetApplyGameDesc(applyGame) + suffix;
                }
                return GetApplyGameDesc(applyGame) + buffOption.GetDesc() + suffix;
            }
            // The cast adds 1 and then subtracts 1, so the StringData member chosen is the one
            // with the same numeric value as optionType. StringData must therefore keep each
            // option's text at the same numeric position as the matching OptionType member.
            return GetApplyGameDesc(applyGame) + UIStringDatas.GetStringData((UIStringDatas.StringData)(1 + (int)optionType - 1)) + suffix;
        }

        /// <summary>
        /// Returns an empty string when every combat type is on. Otherwise it lists the labels of
        /// the modes that are set, separated by '/', and closes the list with the ApplyGameSuffix
        /// text inside square brackets. For example, with the Normal and Coop bits set, the result
        /// is the ForNormalStage text, a slash, the ForRaid text, then the suffix, all in brackets.
        /// </summary>
        private static string GetApplyGameDesc(uint applyGame)
        {
            string result = string.Empty;
            // This check comes first, so the default all-bits value of GetDesc should take this
            // early exit, assuming the Util check treats every bit set as all modes on.
            if (Util.AllCombatTypeIsOn(applyGame))
                return result;
            if (Util.CombatTypeIsOn(applyGame, CombatType.Normal))
                AppendApplyGameDesc(ref result, UIStringDatas.GetStringData(UIStringDatas.StringData.ForNormalStage));
            // Coop and EliteRaid share the raid label. If both bits are set, the label is still
            // added only once.
            if (Util.CombatTypeIsOn(applyGame, CombatType.Coop) || Util.CombatTypeIsOn(applyGame, CombatType.EliteRaid))
                AppendApplyGameDesc(ref result, UIStringDatas.GetStringData(UIStringDatas.StringData.ForRaid));
            // PvPLeague and FreeForAll share one PvP label, added once under the same rule.
            if (Util.CombatTypeIsOn(applyGame, CombatType.PvPLeague) || Util.CombatTypeIsOn(applyGame, CombatType.FreeForAll))
                AppendApplyGameDesc(ref result, UIStringDatas.GetStringData(UIStringDatas.StringData.ForPvpLeague));
            // If none of the checked mode bits is set, result stays empty and the output is just
            // the suffix in brackets.
            return string.Format("[{0}{1}]", result, UIStringDatas.GetStringData(UIStringDatas.StringData.ApplyGameSuffix));
        }

        /// <summary>
        /// Adds the '/' separator only when str already holds text, so the first label has no
        /// leading slash.
        /// </summary>
        private static void AppendApplyGameDesc(ref string str, string applyGameString)
        {
            if (!string.IsNullOrEmpty(str))
                str += '/';
            str += applyGameString;
        }

        /// <summary>
        /// The case that matches the type decides whether floatValue or intValue is printed, so
        /// callers must supply the value that case reads. lineChange works as in GetDesc.
        /// </summary>
        public static string GetValue(this OptionType optionType, float floatValue, int intValue, bool lineChange)
        {
            var suffix = string.Empty;
            if (lineChange)
                suffix = "\n";
            switch (optionType)
            {
                case OptionType.None:
                    return string.Empty;
                case OptionType.IncMaxHp_Percent:
                case OptionType.IncHpPerSec_Percent:
                case OptionType.IncHpOnHit_Percent:
                case OptionType.IncHpOnHitDamage_Percent:
                case OptionType.IncHpOnCounter_Percent:
                case OptionType.IncHpOnKill_Percent:
                case OptionType.IncHpOnGroggyHit_Percent:
                case OptionType.GoldToHp_Percent:
                case OptionType.IncAttackSpeed_Percent:
                case OptionType.IncMoveSpeed_Percent:
                case OptionType.IncEtcSpeed_Percent:
                case OptionType.IncOffence_Percent:
                case OptionType.IncOffenceToBoss_Percent:
                case OptionType.IncOffenceToRaid_Percent:
                case OptionType.IncDefence_Percent:
                case OptionType.IncDefenceToBoss_Percent:
                case OptionType.IncDefenceToRaid_Percent:
                case OptionType.IncDamage_Percent:
                case OptionType.IncShortDamage_Percent:
                case OptionType.IncLongDamage_Percent:
                case OptionType.IncCriticalDamage_Percent:
                case OptionType.IncSkillDamage_Percent:
                case OptionType.IncAttackStability_Percent:
                case OptionType.IncCriticalHit_Percent:
                case OptionType.IncCriticalResist_Percent:
                case OptionType.BossAttackDamageReductionProbability_Percent:
                case OptionType.ReviveChance_Percent:
                case OptionType.ReviveRecovery_Percent:
                case OptionType.Reflect_Percent:
                case OptionType.ReflectShort_Percent:
                case OptionType.ReflectLong_Percent:
                case OptionType.Avoid_Percent:
                case OptionType.AvoidShort_Percent:
                case OptionType.AvoidLong_Percent:
                case OptionType.IncGold_Percent:
                case OptionType.IncExp_Percent:
                case OptionType.ComboKillExtraExpPercent:
                case OptionType.MassacreExtraExpPercent:
                case OptionType.SmashExtraGoldPercent:
                case OptionType.AnnihilateExtraGoldPercent:
                case OptionType.SemiBossKillExtraGoldProbability_Percent:
                case OptionType.DebuffImmun_Percent:
                case OptionType.PoisoningDebuffImmun_Percent:
                case OptionType.FlameDebuffImmun_Percent:
                case OptionType.StoneDebuffImmun_Percent:
                case OptionType.FrostDebuffImmun_Percent:
                case OptionType.FreezingDebuffImmun_Percent:
                case OptionType.ElecticDebuffImmun_Percent:
                case OptionType.CurseDebuffImmun_Percent:
                case OptionType.IncGroggyTime_Percent:
                case OptionType.IncGroggyDownTime_Percent:
                case OptionType.IncGroggy_Percent:
                case OptionType.KnockdownStandImmediate_Percent:
                case OptionType.IncSupportSoldierOffence_Percent:
                case OptionType.IncSupportSoldierDefence_Percent:
                case OptionType.IncSupportSoldierMaxHp_Percent:
                case OptionType.IncSupportSoldierAttackSpeed_Percent:
                case OptionType.IncAppearRidable_Percent:
                case OptionType.IncHitRate_Percent:
                case OptionType.PotionBoost_Percent:
                case OptionType.PotionIncHpPerSec_Percent:
                case OptionType.PotionCureHP_Percent:
                case OptionType.GroggyCancel_Percent:
                case OptionType.IncSpecialRune_Percent:
                case OptionType.IncCriticalNormarAttack_Percent:
                case OptionType.IncCounterDamage_Percent:
                case OptionType.IncEtcDamage_Percent:
                case OptionType.IncFireElementalValue_Percent:
                case OptionType.IncWaterElementalValue_Percent:
                case OptionType.IncWoodElementalValue_Percent:
                case OptionType.IncAllElementalValue_Percent:
                    // The sign character comes from intValue. The number is the raw value
                    // converted by ValueBlock.RawToFloat and formatted with "0.##", which keeps at
                    // most two decimals and drops trailing zeros.
                    var strPercent =
                        intValue < 0
                            ? "-{0}%"
                            : "+{0}%";
                    return string.Format(strPercent, ValueBlock.RawToFloat(intValue).ToString("0.##")) + suffix;
                // Reduction types use exactly the same format as the increase group above. A
                // positive raw value is shown with a plus, so the reduction meaning has to come
                // from the description text.
                case OptionType.DecDamage_Percent:
                case OptionType.DecShortDamage_Percent:
                case OptionType.DecLongDamage_Percent:
                case OptionType.DecCriticalDamage_Percent:
                case OptionType.DecAttackStability_Percent:
                case OptionType.DecCooltime_Percent:
                case OptionType.DecSkill1Cooltime_Percent:
                case OptionType.DecSkill2Cooltime_Percent:
                case OptionType.DecCommandSkillCooltime_Percent:
                case OptionType.ReduceCommandSkillCooltimeOnHit_Percent:
                case OptionType.DecPoisonTime_Percent:
                case OptionType.DecFrostTime_Percent:
                case OptionType.DecFreezeTime_Percent:
                case OptionType.DecFlameTime_Percent:
                case OptionType.DecStoneTime_Percent:
                case OptionType.DecElectricTime_Percent:
                case OptionType.DecCurseTime_Percent:
                case OptionType.DecAllBuffTime_Percent:
                case OptionType.ReduceAggro_Percent:
                    var strNegativePercent =
                        intValue < 0
                            ? "-{0}%"
                            : "+{0}%";
                    return string.Format(strNegativePercent, ValueBlock.RawToFloat(intValue).ToString("0.##")) + suffix;
                // Flat types print floatValue with a leading plus and default float formatting, so
                // 12.5 shows as "+12.5". intValue is not read here.
                case OptionType.IncMaxHp:
                case OptionType.IncHpPerSec:
                case OptionType.IncHpOnHit:
                case OptionType.IncOffence:
                case OptionType.IncDefence:
                case OptionType.IncUsableHpPotionCount:
                case OptionType.AddCombatTime:
                case OptionType.IncUsableSpecialPotionCount:
                case OptionType.IncDealRadius:
                case OptionType.DecCommandSkillCooltime:
                case OptionType.PotionIncHpPerSec:
                case OptionType.IncComboDuration:
                case OptionType.ChangeStickToMulti:
                case OptionType.IncFireElementalValue:
                case OptionType.IncWaterElementalValue:
                case OptionType.IncWoodElementalValue:
                case OptionType.IncAllElementalValue:
                    return string.Format("+{0}", floatValue) + suffix;
                // floatValue fills argument 0 of the localized PlusTimeSecNotice template.
                case OptionType.ReduceSkillCoolTimeOnKill:
                case OptionType.ReduceSkillCoolTimeOnKillSemiBoss:
                case OptionType.ReduceCommandSkillCoolTimeOnKill:
                    return string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.PlusTimeSecNotice), floatValue) + suffix;
                // These types pass intValue, not floatValue, to the ChangeFormText template.
                case OptionType.ChangeSkill1CoolTime:
                case OptionType.ChangeSkill2CoolTime:
                case OptionType.ChangeCommandSkillCoolTime:
                case OptionType.ChangeSkill1MaxStreakCount:
                case OptionType.ChangeSkill2MaxStreakCount:
                case OptionType.ChangeCommandSkillMaxStreakCount:
                    return string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ChangeFormText), intValue) + suffix;

                // A buff's value is already part of its GetDesc text, so this returns empty,
                // without the newline even when lineChange is set.
                case OptionType.Buff:
                    return string.Empty;

                // Auto_Skill shows no value but still returns the newline when lineChange is set,
                // so line counts stay aligned with GetDesc.
                case OptionType.Auto_Skill:
                    return suffix;

                // A type not handled above produces visible "Undefined : " text with the enum name
                // and no newline, instead of throwing.
                default:
                    return "Undefined : " + optionType;
            }
        }
    }
}
