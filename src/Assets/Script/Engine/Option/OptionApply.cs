
/*
 * Turns one OptionValue into a change on a creature, choosing by its Type. ApplyStartOption covers
 * the stat options: each appends the option's IntValue or FloatValue to a stat on creature.Stat,
 * or attaches an option buff, and returns the resulting IAttachValueHandle. ApplyInitOption covers
 * cooltime changes, which also return a handle and refresh the local cooltime display. It also
 * covers one-shot actions such as healing or setting engine flags, which return null. ApplyOption
 * tries the first and falls back to the second, relying on each switch returning null for types it
 * does not handle.
 */
namespace Assets.Script.Engine.Option
{
    /// <summary>
    /// Holds no state, and nothing here removes a change again; a caller that wants to undo one has
    /// to keep the returned handle, as OptionInstance does in its handle lists.
    /// </summary>
    public static class OptionApply
    {
        /// <summary>
        /// Returns the handle from whichever switch recognises the type. A null result does not
        /// mean nothing happened: a one-shot init option such as CureHP or Auto_Skill acts and
        /// still returns null. A Type of None, or one neither switch lists, passes through both
        /// switches and returns null with no effect.
        /// </summary>
        public static IAttachValueHandle ApplyOption(CreatureScript creature, OptionValue optionValue)
        {
            // Start options are tried first. When the start switch returns null, which it does for
            // None and for every type it does not list, the init switch gets its chance.
            var handle = ApplyStartOption(creature, optionValue);

            if (handle == null)
            {
                handle = ApplyInitOption(creature, optionValue);
            }

            return handle;
        }

        /// <summary>
        /// Applies a stat option by appending the option's value to one stat on creature.Stat and
        /// returns the handle of that append. OptionType.Buff instead wraps the creature and a buff
        /// table id in an AttachOptionBuffHandle. The current stat value is never read here, so two
        /// options of the same type append twice, each with its own handle.
        /// </summary>
        public static IAttachValueHandle ApplyStartOption(CreatureScript creature, OptionValue optionValue)
        {
            var stat = creature.Stat;

            // Both value fields are read for every type, but each case uses only one of them, so a
            // table entry must fill the field its case reads. Percentage types read IntValue and
            // most flat amounts read FloatValue. The elemental values and ChangeStickToMulti read
            // IntValue through AddIntAppend.
            OptionType type = optionValue.Type;
            float fValue = optionValue.FloatValue;
            int iValue = optionValue.IntValue;

            switch (type)
            {
                // None appends nothing. Returning null here also sends ApplyOption on to
                // ApplyInitOption, which has no case for None and returns null too.
                case OptionType.None: { return null; }

                // Flat offence goes through AddFloatAppend with FloatValue, while the _Percent
                // variant below scales the same TotalOffence through AddManPercent with IntValue.
                // TotalDefence and TotalMaxHp use the same flat/percent pairing.
                case OptionType.IncOffence: { return stat.TotalOffence.AddFloatAppend(fValue); }
                case OptionType.IncOffence_Percent: { return stat.TotalOffence.AddManPercent(iValue); }
                // Most percentage options pass IntValue unchanged to AddRawAppend on a stat of
                // their own. The offence, defence, max HP and speed percentages instead use
                // AddManPercent on the total or speed stat itself.
                case OptionType.IncCriticalHit_Percent: { return stat.CriticalHitPercent.AddRawAppend(iValue); }
                case OptionType.IncCriticalNormarAttack_Percent: { return stat.IncCriticalNormalAttackPercent.AddRawAppend(iValue); }
                case OptionType.IncCriticalDamage_Percent: { return stat.IncCriticalDamagePercent.AddRawAppend(iValue); }
                case OptionType.IncCriticalResist_Percent: { return stat.CriticalResistPercent.AddRawAppend(iValue); }
                case OptionType.IncOffenceToBoss_Percent: { return stat.IncOffenceToBossPercent.AddRawAppend(iValue); }
                case OptionType.IncOffenceToRaid_Percent: { return stat.IncOffenceToRaidPercent.AddRawAppend(iValue); }
                case OptionType.IncDefence: { return stat.TotalDefence.AddFloatAppend(fValue); }
                case OptionType.IncDefence_Percent: { return stat.TotalDefence.AddManPercent(iValue); }
                case OptionType.DecDamage_Percent: { return stat.DecDamagePercent.AddRawAppend(iValue); }
                case OptionType.DecShortDamage_Percent: { return stat.DecShortDamagePercent.AddRawAppend(iValue); }
                case OptionType.DecLongDamage_Percent: { return stat.DecLongDamagePercent.AddRawAppend(iValue); }
                case OptionType.ComboKillExtraExpPercent: { return stat.ComboKillExtraExpPercent.AddRawAppend(iValue); }
                case OptionType.MassacreExtraExpPercent: { return stat.MassacreExtraExpPercent.AddRawAppend(iValue); }
                case OptionType.SmashExtraGoldPercent: { return stat.SmashExtraGoldPercent.AddRawAppend(iValue); }
                case OptionType.AnnihilateExtraGoldPercent: { return stat.AnnihilateExtraGoldPercent.AddRawAppend(iValue); }
                case OptionType.IncDefenceToBoss_Percent: { return stat.IncDefenceToBossPercent.AddRawAppend(iValue); }
                case OptionType.IncDefenceToRaid_Percent: { return stat.IncDefenceToRaidPercent.AddRawAppend(iValue); }
                case OptionType.IncMaxHp: { return stat.TotalMaxHp.AddFloatAppend(fValue); }
                case OptionType.IncMaxHp_Percent: { return stat.TotalMaxHp.AddManPercent(iValue); }
                case OptionType.IncHpPerSec: { return stat.IncHpPerSec.AddFloatAppend(fValue); }
                case OptionType.IncHpPerSec_Percent: { return stat.IncHpPerSecPercent.AddRawAppend(iValue); }
                case OptionType.IncHpOnHit: { return stat.IncHpPerHit.AddFloatAppend(fValue); }
                case OptionType.IncHpOnHit_Percent: { return stat.IncHpPerHitPercent.AddRawAppend(iValue); }
                case OptionType.IncHpOnHitDamage_Percent: { return stat.IncHpPerHitDamagePercent.AddRawAppend(iValue); }
                case OptionType.IncHpOnCounter_Percent: { return stat.IncHpPerCounterPercent.AddRawAppend(iValue); }
                case OptionType.IncHpOnKill_Percent: { return stat.IncHpPerKillPercent.AddRawAppend(iValue); }
                case OptionType.IncHpOnGroggyHit_Percent: { return stat.IncHpPerGroggyHitPercent.AddRawAppend(iValue); }
                case OptionType.IncSkillDamage_Percent: { return stat.IncSkillDamagePercent.AddRawAppend(iValue); }
                case OptionType.IncSkill1Damage_Percent: { return stat.IncSkill1DamagePercent.AddRawAppend(iValue); }
                case OptionType.IncSkill2Damage_Percent: { return stat.IncSkill2DamagePercent.AddRawAppend(iValue); }
                case OptionType.IncGroggyDamage_Percent: { return stat.IncGroggyDamagePercent.AddRawAppend(iValue); }
                case OptionType.IncCounterDamage_Percent: { return stat.IncCounterDamagePercent.AddRawAppend(iValue); }
                case OptionType.IncEtcDamage_Percent: { return stat.IncEtcDamagePercent.AddRawAppend(iValue); }
                case OptionType.IncAttackSpeed_Percent: { return stat.AttackSpeed.AddManPercent(iValue); }
                case OptionType.IncMoveSpeed_Percent: { return stat.MoveSpeed.AddManPercent(iValue); }
                case OptionType.IncEtcSpeed_Percent: { return stat.EtcSpeed.AddManPercent(iValue); }
                case OptionType.DecPoisonTime_Percent: { return stat.PoisonDecreaseTimePercent.AddRawAppend(iValue); }
                case OptionType.DecFrostTime_Percent: { return stat.FrostDecreaseTimePercent.AddRawAppend(iValue); }
                case OptionType.DecFreezeTime_Percent: { return stat.FreezeDecreaseTimePercent.AddRawAppend(iValue); }
                case OptionType.DecFlameTime_Percent: { return stat.FlameDecreaseTimePercent.AddRawAppend(iValue); }
                case OptionType.DecStoneTime_Percent: { return stat.StoneDecreaseTimePercent.AddRawAppend(iValue); }
                case OptionType.DecElectricTime_Percent: { return stat.ElectricDecreaseTimePercent.AddRawAppend(iValue); }
                case OptionType.DecCurseTime_Percent: { return stat.CurseDecreaseTimePercent.AddRawAppend(iValue); }
                case OptionType.DecAllBuffTime_Percent: { return stat.AllDebuffDecreaseTimePercent.AddRawAppend(iValue); }
                case OptionType.IncGroggyTime_Percent: { return stat.IncGroggyTimePercent.AddRawAppend(iValue); }
                case OptionType.IncGroggyDownTime_Percent: { return stat.IncGroggyDownTimePercent.AddRawAppend(iValue); }
                case OptionType.ReviveChance_Percent: { return stat.ReviveChancePercent.AddRawAppend(iValue); }
                case OptionType.ReviveRecovery_Percent: { return stat.ReviveRecoveryPercent.AddRawAppend(iValue); }
                case OptionType.Reflect_Percent: { return  stat.ReflectPercent.AddRawAppend(iValue); }
                case OptionType.ReflectShort_Percent: { return stat.ReflectShortPercent.AddRawAppend(iValue); }
                case OptionType.ReflectLong_Percent: { return stat.ReflectLongPercent.AddRawAppend(iValue); }
                case OptionType.Avoid_Percent: { return stat.AvoidPercent.AddRawAppend(iValue); }
                case OptionType.AvoidLong_Percent: { return stat.AvoidLongPercent.AddRawAppend(iValue); }
                case OptionType.AvoidShort_Percent: { return stat.AvoidShortPercent.AddRawAppend(iValue); }
                case OptionType.IncGold_Percent: { return stat.IncGoldPercent.AddRawAppend(iValue); }
                case OptionType.IncExp_Percent: { return stat.IncExpPercent.AddRawAppend(iValue); }

                // Buff is the one start case that does not touch a stat. IntValue is taken as an
                // OptionBuffTableID, and the new AttachOptionBuffHandle built from the creature
                // and that id is returned as the handle for the caller to keep.
                case OptionType.Buff:
                    {
                        var id = new OptionBuffTableID(iValue);
                        return new AttachOptionBuffHandle(creature, id);
                    }

                case OptionType.ReduceCommandSkillCooltimeOnHit_Percent: { return stat.ReduceCommandSkillCooltimeOnHitPercent.AddRawAppend(iValue); }
                case OptionType.IncGroggy_Percent: { return stat.IncGroggyPercent.AddRawAppend(iValue); }
                case OptionType.IncGroggyDown_Percent: { return stat.IncGroggyDownPercent.AddRawAppend(iValue); }
                case OptionType.IncKnockdownTime: { return stat.IncKnockdownTime.AddFloatAppend(fValue); }
                case OptionType.IncUsableHpPotionCount: { return stat.IncUsableHpPotionCount.AddFloatAppend(fValue); }
                case OptionType.IncUsableSpecialPotionCount: { return stat.IncUsableSpecialPotionCount.AddFloatAppend(fValue); }
                case OptionType.DebuffImmun_Percent: { return stat.DebuffImmunPercent.AddRawAppend(iValue); }
                case OptionType.PoisoningDebuffImmun_Percent: { return stat.PoisoningDebuffImmunPercent.AddRawAppend(iValue); }
                case OptionType.FlameDebuffImmun_Percent: { return stat.FlameDebuffImmunPercent.AddRawAppend(iValue); }
                case OptionType.StoneDebuffImmun_Percent: { return stat.StoneDebuffImmunPercent.AddRawAppend(iValue); }
                case OptionType.FrostDebuffImmun_Percent: { return stat.FrostDebuffImmunPercent.AddRawAppend(iValue); }
                case OptionType.FreezingDebuffImmun_Percent: { return stat.FreezingDebuffImmunPercent.AddRawAppend(iValue); }
                case OptionType.ElecticDebuffImmun_Percent: { return stat.ElectricDebuffImmunPercent.AddRawAppend(iValue); }
                case OptionType.CurseDebuffImmun_Percent: { return stat.CurseDebuffImmunPercent.AddRawAppend(iValue); }
                // Kill-based cooltime reductions are only recorded as flat FloatValue amounts on
                // their stats. Unlike the cooltime options in ApplyInitOption, this does not touch
                // the cooltime manager.
                case OptionType.ReduceSkillCoolTimeOnKill: { return stat.ReduceSkillCoolTimePerKill.AddFloatAppend(fValue); }
                case OptionType.ReduceCommandSkillCoolTimeOnKill: { return stat.ReduceCommandSkillCoolTimePerKill.AddFloatAppend(fValue); }
                case OptionType.ReduceSkillCoolTimeOnKillSemiBoss: { return stat.ReduceSkillCoolTimePerKillSemiBoss.AddFloatAppend(fValue); }
                case OptionType.IncSupportSoldierOffence_Percent: { return stat.IncSupportSoldierOffencePercent.AddRawAppend(iValue); }
                case OptionType.IncSupportSoldierDefence_Percent: { return stat.IncSupportSoldierDefencePercent.AddRawAppend(iValue); }
                case OptionType.IncSupportSoldierMaxHp_Percent: { return stat.IncSupportSoldierMaxHpPercent.AddRawAppend(iValue); }
                case OptionType.IncSupportSoldierAttackSpeed_Percent: { return stat.IncSupportSoldierAttackSpeedPercent.AddRawAppend(iValue); }
                case OptionType.GoldToHp_Percent: { return stat.GoldToHpPercent.AddRawAppend(iValue); }
                case OptionType.SemiBossKillExtraGoldProbability_Percent: { return stat.SemiBossKillExtraGoldProbabilityPercent.AddRawAppend(iValue); }
                case OptionType.IncAppearRidable_Percent: { return stat.IncAppearRidablePercent.AddRawAppend(iValue); }
                case OptionType.ReduceAggro_Percent: { return stat.ReduceAggroPercent.AddRawAppend(iValue); }
                case OptionType.KnockdownStandImmediate_Percent: { return stat.KnockdownStandImmediatePercent.AddRawAppend(iValue); }
                case OptionType.BossAttackDamageReductionProbability_Percent: { return stat.BossAttackDamageReductionProbabilityPercent.AddRawAppend(iValue); }
                case OptionType.IncDamage_Percent: { return stat.IncDamagePercent.AddRawAppend(iValue); }
                case OptionType.IncShortDamage_Percent: { return stat.IncShortDamagePercent.AddRawAppend(iValue); }
                case OptionType.IncLongDamage_Percent: { return stat.IncLongDamagePercent.AddRawAppend(iValue); }
                case OptionType.DecCriticalDamage_Percent: { return stat.DecCriticalDamagePercent.AddRawAppend(iValue); }
                case OptionType.IncAttackStability_Percent: { return stat.AttackStabilityPercent.AddRawAppend(iValue); }
                // Inc and Dec attack stability share AttackStabilityPercent, and the Dec case
                // appends the negated IntValue. A Dec option with IntValue 15 appends -15, so
                // alongside an Inc option of 20 the stat holds two appends, 20 and -15.
                case OptionType.DecAttackStability_Percent: { return stat.AttackStabilityPercent.AddRawAppend(-iValue); }
                case OptionType.IncDealRadius: { return stat.AdditionalDealRadius.AddFloatAppend(fValue); }
                case OptionType.IncHitRate_Percent: { return stat.IncHitRatePercent.AddRawAppend(iValue); }
                case OptionType.PotionBoost_Percent: { return stat.PotionBoostPercent.AddRawAppend(iValue); }
                case OptionType.PotionIncHpPerSec: { return stat.PotionIncHpPerSec.AddFloatAppend(fValue); }
                case OptionType.PotionIncHpPerSec_Percent: { return stat.PotionIncHpPerSecPercent.AddRawAppend(iValue); }
                case OptionType.IncComboDuration: { return stat.IncComboDuration.AddFloatAppend(fValue); }
                case OptionType.GroggyCancel_Percent: { return stat.GroggyCancelPercent.AddRawAppend(iValue); }
                // ChangeStickToMulti and the flat elemental values below use AddIntAppend with
                // IntValue, not FloatValue, so their table entries must fill IntValue.
                case OptionType.ChangeStickToMulti: { return stat.ChangeStickToMulti.AddIntAppend(iValue); }
                case OptionType.IncSpecialRune_Percent: { return stat.IncSpecialRunePercent.AddRawAppend(iValue); }
                case OptionType.IncFireElementalValue_Percent: { return stat.IncFireElementalValuePercent.AddRawAppend(iValue); }
                case OptionType.IncWaterElementalValue_Percent: { return stat.IncWaterElementalValuePercent.AddRawAppend(iValue); }
                case OptionType.IncWoodElementalValue_Percent: { return stat.IncWoodElementalValuePercent.AddRawAppend(iValue); }
                case OptionType.IncAllElementalValue_Percent: { return stat.IncAllElementalValuePercent.AddRawAppend(iValue); }
                case OptionType.IncFireElementalValue: { return stat.IncFireElementalValue.AddIntAppend(iValue); }
                case OptionType.IncWaterElementalValue: { return stat.IncWaterElementalValue.AddIntAppend(iValue); }
                case OptionType.IncWoodElementalValue: { return stat.IncWoodElementalValue.AddIntAppend(iValue); }
                // The all-element amount is a stat of its own; this method does not spread it onto
                // the fire, water and wood stats.
                case OptionType.IncAllElementalValue: { return stat.IncAllElementalValue.AddIntAppend(iValue); }
            }

            // Every type not listed above ends here with null, including all types ApplyInitOption
            // handles. That null is the signal ApplyOption uses to try ApplyInitOption.
            return null;
        }

        /// <summary>
        /// Handles cooltime options and one-shot actions. Cooltime cases append to a stat or to a
        /// skill's TotalCoolTime, refresh the local player's cooltime display and return the
        /// handle. The remaining cases act at once on the creature or on Engine.Instance and return
        /// null, so no handle a caller holds can undo them.
        /// </summary>
        public static IAttachValueHandle ApplyInitOption(CreatureScript creature, OptionValue optionValue)
        {
            var stat = creature.Stat;

            OptionType type = optionValue.Type;
            float fValue = optionValue.FloatValue;
            int iValue = optionValue.IntValue;

            switch (type)
            {
                // The cases through DecCooltime_Percent append to a stat on creature.Stat and
                // refresh with no button argument, the Skill1 and Skill2 ones included. The cases
                // that change a skill's own TotalCoolTime pass the matching CombatButtonType
                // instead.
                case OptionType.IncCooltimeSec:
                    {
                        // The append runs first, so the refresh below happens only after the stat
                        // has already changed.
                        var handle = stat.IncCoolTimeSec.AddIntAppend(iValue);
                        // Only the local player's creature refreshes, and only when it has a
                        // CooltimeManager. For any other creature the stat still changes and the
                        // handle is still returned.
                        if (creature.IsMySelf && creature.CooltimeManager != null)
                        {
                            creature.CooltimeManager.RefreshCoolAndCoolingTime();
                        }
                        return handle;
                    }
                case OptionType.IncSkill1CooltimeSec:
                    {
                        var handle = stat.IncSkill1CoolTimeSec.AddIntAppend(iValue);
                        if (creature.IsMySelf && creature.CooltimeManager != null)
                        {
                            creature.CooltimeManager.RefreshCoolAndCoolingTime();
                        }
                        return handle;
                    }
                case OptionType.IncSkill2CooltimeSec:
                    {
                        var handle = stat.IncSkill2CoolTimeSec.AddIntAppend(iValue);
                        if (creature.IsMySelf && creature.CooltimeManager != null)
                        {
                            creature.CooltimeManager.RefreshCoolAndCoolingTime();
                        }
                        return handle;
                    }
                case OptionType.IncCommandSkillCooltimeSec:
                    {
                        var handle = stat.IncCommandSkillCoolTimeSec.AddIntAppend(iValue);
                        if (creature.IsMySelf && creature.CooltimeManager != null)
                        {
                            creature.CooltimeManager.RefreshCoolAndCoolingTime();
                        }
                        return handle;
                    }
                case OptionType.DecCooltime_Percent:
                    {
                        var handle = stat.DecCooltimePercent.AddRawAppend(iValue);
                        if (creature.IsMySelf && creature.CooltimeManager != null)
                        {
                            creature.CooltimeManager.RefreshCoolAndCoolingTime();
                        }
                        return handle;
                    }
                case OptionType.DecSkill1Cooltime_Percent:
                    {
                        // Per-skill percentage decreases scale that skill's TotalCoolTime through
                        // AddManPercent with the negated IntValue, so IntValue 20 is passed as
                        // -20. The stat on creature.Stat is left untouched.
                        var handle = creature.CoolTime.Skill1.TotalCoolTime.AddManPercent(-iValue);
                        if (creature.IsMySelf && creature.CooltimeManager != null)
                        {
                            // Refreshes only the Skill1 button, since only that skill's
                            // TotalCoolTime changed.
                            creature.CooltimeManager.RefreshCoolAndCoolingTime(CombatButtonType.Skill1);
                        }
                        return handle;
                    }
                case OptionType.DecSkill2Cooltime_Percent:
                    {
                        var handle = creature.CoolTime.Skill2.TotalCoolTime.AddManPercent(-iValue);
                        if (creature.IsMySelf && creature.CooltimeManager != null)
                        {
                            creature.CooltimeManager.RefreshCoolAndCoolingTime(CombatButtonType.Skill2);
                        }
                        return handle;
                    }
                case OptionType.DecCommandSkillCooltime_Percent:
                    {
                        var handle = creature.CoolTime.CommandSkill.TotalCoolTime.AddManPercent(-iValue);
                        if (creature.IsMySelf && creature.CooltimeManager != null)
                        {
                            creature.CooltimeManager.RefreshCoolAndCoolingTime(CombatButtonType.Command);
                        }
                        return handle;
                    }
                case OptionType.DecCommandSkillCooltime:
                    {
                        // The flat command-skill decrease appends the negated FloatValue; for
                        // example, 1.5 becomes an append of -1.5 on the command skill's
                        // TotalCoolTime.
                        var handle = creature.CoolTime.CommandSkill.TotalCoolTime.AddFloatAppend(-fValue);
                        if (creature.IsMySelf && creature.CooltimeManager != null)
                        {
                            creature.CooltimeManager.RefreshCoolAndCoolingTime(CombatButtonType.Command);
                        }
                        return handle;
                    }

                case OptionType.ChangeSkill1CoolTime:
                    {
                        // The Change*CoolTime cases use StackFloatBase with FloatValue rather than
                        // an append. They still return its handle and refresh just the matching
                        // button.
                        var handle = creature.CoolTime.Skill1.TotalCoolTime.StackFloatBase(fValue);
                        if (creature.IsMySelf && creature.CooltimeManager != null)
                        {
                            creature.CooltimeManager.RefreshCoolAndCoolingTime(CombatButtonType.Skill1);
                        }
                        return handle;
                    }
                case OptionType.ChangeSkill2CoolTime:
                    {
                        var handle = creature.CoolTime.Skill2.TotalCoolTime.StackFloatBase(fValue);
                        if (creature.IsMySelf && creature.CooltimeManager != null)
                        {
                            creature.CooltimeManager.RefreshCoolAndCoolingTime(CombatButtonType.Skill2);
                        }
                        return handle;
                    }
                case OptionType.ChangeCommandSkillCoolTime:
                    {
                        var handle = creature.CoolTime.CommandSkill.TotalCoolTime.StackFloatBase(fValue);
                        if (creature.IsMySelf && creature.CooltimeManager != null)
                        {
                            creature.CooltimeManager.RefreshCoolAndCoolingTime(CombatButtonType.Command);
                        }
                        return handle;
                    }

                case OptionType.ChangeSkill1MaxStreakCount:
                    {
                        // Max streak counts are assigned directly and return null. No handle
                        // records the old count, so disposing the caller's handles leaves the
                        // count at IntValue, and a later option of the same type overwrites it.
                        creature.CoolTime.Skill1.MaxStreakCount = iValue;
                        return null;
                    }
                case OptionType.ChangeSkill2MaxStreakCount:
                    {
                        creature.CoolTime.Skill2.MaxStreakCount = iValue;
                        return null;
                    }
                case OptionType.ChangeCommandSkillMaxStreakCount:
                    {
                        creature.CoolTime.CommandSkill.MaxStreakCount = iValue;
                        return null;
                    }
                case OptionType.Auto_Skill:
                    {
                        // Auto_Skill acts only for the local player's creature. It turns on the
                        // engine-wide IsAutoSkill flag and, when a combat HUD scene is set,
                        // updates that scene's auto button; with no scene set, only the flag
                        // changes.
                        if (creature.IsMySelf)
                        {
                            Engine.Instance.IsAutoSkill = true;

                            if (Engine.Instance.UIContainer.CombatHUDScene != null)
                            {
                                Engine.Instance.UIContainer.CombatHUDScene.ActivateAutoButtonState();
                            }
                        }
                        return null;
                    }
                case OptionType.Infinity_Jump:
                    {
                        // Not gated on IsMySelf, so applying this to any creature overwrites the
                        // engine-wide value. The stored value is IntValue minus one: IntValue 3
                        // stores 2, IntValue 1 stores 0, and IntValue 0 would store -1.
                        Engine.Instance.IsInfinityJump = (iValue - 1); // 1부터 시작하지만 count라서 결국 0부터 시작
                        return null;
                    }
                case OptionType.AddCombatTime:
                    {
                        if (creature.IsMySelf)
                        {
                            // This adds rather than assigns, so each application on the local
                            // player increases the engine's AddCombatTime by FloatValue again;
                            // nothing here subtracts it.
                            Engine.Instance.AddCombatTime += fValue;
                        }
                        return null;
                    }
                case OptionType.CureHP:
                    {
                        // Healing is gated by IsUnderMyControl rather than IsMySelf, so it runs
                        // for any creature this client controls, with IntValue as the amount.
                        if (creature.IsUnderMyControl)
                        {
                            creature.CureHpAndSendPacket(iValue, true);
                        }
                        return null;
                    }
                case OptionType.CureHP_Percent:
                    {
                        if (creature.IsUnderMyControl)
                        {
                            creature.CureHpPerTTAndSendPacket(iValue, true);
                        }
                        return null;
                    }
                case OptionType.PotionCureHP:
                    {
                        if (creature.IsUnderMyControl)
                        {
                            // Potion heals add a boost to IntValue before healing: the extra part
                            // is CommonMath.ManPercentValue of IntValue at the creature's current
                            // PotionBoostPercent.Raw. That stat is built up by the
                            // PotionBoost_Percent start option, so the boost depends on which
                            // start options are active when this runs.
                            creature.CureHpAndSendPacket(iValue + CommonMath.ManPercentValue(iValue, creature.Stat.PotionBoostPercent.Raw), true);
                        }
                        return null;
                    }
                case OptionType.PotionCureHP_Percent:
                    {
                        if (creature.IsUnderMyControl)
                        {
                            creature.CureHpPerTTAndSendPacket(iValue + CommonMath.ManPercentValue(iValue, creature.Stat.PotionBoostPercent.Raw), true);
                        }
                        return null;
                    }
                case OptionType.GateAttackable:
                    {
                        // Sets the flag and returns null; no case here clears IsGateAttackable
                        // again.
                        creature.IsGateAttackable = true;
                        return null;
                    }
            }

            // Unlisted types, including every start-option type, return null with no effect.
            return null;
        }
    }
}
