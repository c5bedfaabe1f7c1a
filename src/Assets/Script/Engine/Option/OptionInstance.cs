/*
 * Ties one OptionTableInfo row to a creature and manages the lifetime of its four option slots and
 * its effects. The constructor applies the init options at once and keeps their handles in
 * GeneralOptionHandles. Start applies the start options into AttackOptionHandles and attaches the
 * row's general and class effects, and End disposes those handles and destroys the effects.
 * m_started turns a repeated Start or End into a no-op, and Dispose clears the init handles before
 * calling End. RefreshMaxLevelHitAndDealMasks separately merges the row's hit and deal masks into
 * caller-owned dictionaries.
 */
using System.Collections.Generic;
using Assets.Script.Engine.Effect;
using UnityEngine;

namespace Assets.Script.Engine.Option
{
    class OptionInstance
    {
        private readonly CreatureScript m_creature;
        private readonly OptionTableInfo m_info;
        private IEffectHandle m_effectHandle;
        private IEffectHandle m_effectHandleForClass;
        private bool m_started;

        /// <summary>
        /// Init-option handles live from construction until Dispose; the start-option handles below
        /// live from Start until End.
        /// </summary>
        private readonly List<IAttachValueHandle> GeneralOptionHandles = new List<IAttachValueHandle>();
        private readonly List<IAttachValueHandle> AttackOptionHandles = new List<IAttachValueHandle>();


        public OptionInstance(CreatureScript creature, OptionTableInfo info)
        {
            m_creature = creature;
            m_info = info;

            // Init options apply here, before any Start, so one-shot actions such as healing or
            // engine flags happen as soon as the instance is built, even if it is never started.
            ApplyInitOptions();
        }

        public void Dispose()
        {
            // Init handles are cleared first, then End removes start handles and effects if still
            // started. Disposing a never-started instance only clears the init handles.
            ClearInitOptions();
            End();
        }

        public void Start()
        {
            if (m_started)
            {
                return;
            }
            m_started = true;

            // The class effect is picked from the weapon equipped at this call, so it changes only
            // after an End and another Start.
            ApplyStartOptions();
            CreateEffect();
            CreateEffectForClass();
        }

        public void End()
        {
            if (!m_started)
            {
                return;
            }
            m_started = false;

            ClearStartOptions();
            DeleteEffect();
            DeleteEffectForClass();
        }

        public void HideEffect(bool hide)
        {
            if (m_effectHandle != null)
            {
                m_effectHandle.Hide(hide);
            }

            if (m_effectHandleForClass != null)
            {
                m_effectHandleForClass.Hide(hide);
            }
        }

        private void ApplyStartOptions()
        {
            // The four slots are applied in order; a null slot, or a type the start switch does
            // not handle, adds nothing to the list.
            var handle = ApplyStartOptionWithLog(m_info.OptionValue1);
            if (handle != null)
            {
                AttackOptionHandles.Add(handle);
            }

            handle = ApplyStartOptionWithLog(m_info.OptionValue2);
            if (handle != null)
            {
                AttackOptionHandles.Add(handle);
            }

            handle = ApplyStartOptionWithLog(m_info.OptionValue3);
            if (handle != null)
            {
                AttackOptionHandles.Add(handle);
            }

            handle = ApplyStartOptionWithLog(m_info.OptionValue4);
            if (handle != null)
            {
                AttackOptionHandles.Add(handle);
            }
        }

        private void ApplyInitOptions()
        {
            // Init cases that act once and return null leave no handle here, so Dispose cannot
            // reverse them.
            var handle = ApplyInitOption(m_info.OptionValue1);
            if (handle != null)
            {
                GeneralOptionHandles.Add(handle);
            }

            handle = ApplyInitOption(m_info.OptionValue2);
            if (handle != null)
            {
                GeneralOptionHandles.Add(handle);
            }

            handle = ApplyInitOption(m_info.OptionValue3);
            if (handle != null)
            {
                GeneralOptionHandles.Add(handle);
            }

            handle = ApplyInitOption(m_info.OptionValue4);
            if (handle != null)
            {
                GeneralOptionHandles.Add(handle);
            }
        }

        private void ClearStartOptions()
        {
            for (int i = 0; i < AttackOptionHandles.Count; i++)
            {
                // Every handle is disposed before the list is cleared, so a later Start begins
                // with an empty list.
                AttackOptionHandles[i].Dispose();
            }
            AttackOptionHandles.Clear();
        }

        private void ClearInitOptions()
        {
            for (int i = 0; i < GeneralOptionHandles.Count; i++)
            {
                GeneralOptionHandles[i].Dispose();
            }
            GeneralOptionHandles.Clear();
        }

        private void CreateEffect()
        {
            // Any earlier effect is destroyed first, so repeated calls never leave two effects
            // attached. An Invalid EffectID then leaves none.
            DeleteEffect();

            if (m_info.EffectID == EffectTableID.Invalid)
            {
                return;
            }

            Assets.Script.Engine.Effect.EffectAttachInfo info = new Assets.Script.Engine.Effect.EffectAttachInfo(m_info.EffectID);
            info.Important = true;
            m_effectHandle = m_creature.AttachEffect(info);
        }

        private void DeleteEffect()
        {
            if (m_effectHandle == null)
            {
                return;
            }

            m_effectHandle.Destroy(false);
            // Nulling the handle after Destroy makes repeated calls from End or CreateEffect do
            // nothing.
            m_effectHandle = null;
        }

        private void CreateEffectForClass()
        {
            DeleteEffectForClass();

            var effectId = GetEffectIdForClass();

            if (effectId == EffectTableID.Invalid)
            {
                return;
            }

            Assets.Script.Engine.Effect.EffectAttachInfo info = new Assets.Script.Engine.Effect.EffectAttachInfo(effectId);
            info.Important = true;
            m_effectHandleForClass = m_creature.AttachEffect(info);
        }

        private EffectTableID GetEffectIdForClass()
        {
            var equippedWeaponEffectType = m_creature.GetEquippedWeaponEffectType();

            // Weapon effect type 0 selects the plain per-class column and type 1 the _1 column.
            // Soldier maps to Class0, Magician 1, Archer 2, Lancer 3, Players 4 and Priest 5, so
            // an Archer with type 1 gets EffectID_Class2_1. Any other type, or an unlisted class,
            // falls through to Invalid and no class effect is attached.
            if (equippedWeaponEffectType == 0)
            {
                switch ((ClassType)m_creature.ClassID)
                {
                    case ClassType.Soldier:
                        return m_info.EffectID_Class0;
                    case ClassType.Magician:
                        return m_info.EffectID_Class1;
                    case ClassType.Archer:
                        return m_info.EffectID_Class2;
                    case ClassType.Lancer:
                        return m_info.EffectID_Class3;
                    case ClassType.Players:

                        return m_info.EffectID_Class4;
                    case ClassType.Priest:
                        return m_info.EffectID_Class5;
                }
            }
            if (equippedWeaponEffectType == 1)
            {
                switch ((ClassType)m_creature.ClassID)
                {
                    case ClassType.Soldier:
                        return m_info.EffectID_Class0_1;
                    case ClassType.Magician:
                        return m_info.EffectID_Class1_1;
                    case ClassType.Archer:
                        return m_info.EffectID_Class2_1;
                    case ClassType.Lancer:
                        return m_info.EffectID_Class3_1;
                    case ClassType.Players:

                        return m_info.EffectID_Class4_1;
                    case ClassType.Priest:
                        return m_info.EffectID_Class5_1;
                }
            }

            return EffectTableID.Invalid;
        }

        private void DeleteEffectForClass()
        {
            if (m_effectHandleForClass == null)
            {
                return;
            }

            m_effectHandleForClass.Destroy(false);
            m_effectHandleForClass = null;
        }

        private IAttachValueHandle ApplyStartOptionWithLog(OptionValue optionValue)
        {
            // A null slot is skipped and yields no handle.
            if (optionValue == null)
            {
                return null;
            }

            var handle = ApplyStartOption(optionValue);
            return handle;
        }

        private IAttachValueHandle ApplyStartOption(OptionValue optionValue)
        {
            return OptionApply.ApplyStartOption(m_creature, optionValue);
        }

        private IAttachValueHandle ApplyInitOption(OptionValue optionValue)
        {
            return OptionApply.ApplyInitOption(m_creature, optionValue);
        }

        /// <summary>
        /// Passing the same dictionaries for several instances in turn leaves each mask Index
        /// mapped to the highest-Level mask seen across all of them.
        /// </summary>
        public void RefreshMaxLevelHitAndDealMasks(Dictionary<int, AttackTable.Mask> maxLevelHitMasks, Dictionary<int, AttackTable.Mask> maxLevelDealMasks)
        {
            RefreshMaxLevelMasks(m_info.HitMasks, maxLevelHitMasks);
            RefreshMaxLevelMasks(m_info.DealMasks, maxLevelDealMasks);
        }

        private static void RefreshMaxLevelMasks(AttackTable.Mask[] masks, Dictionary<int, AttackTable.Mask> maxLevelMasks)
        {
            for (int i = 0; i < masks.Length; i++)
            {
                var mask = masks[i];
                AttackTable.Mask max;
                // A new Index is added as is. An existing one is replaced only by a strictly
                // higher Level: a stored Level 2 is replaced by Level 3 but kept when another
                // Level 2 arrives.
                if (!maxLevelMasks.TryGetValue(mask.Index, out max))
                {
                    maxLevelMasks.Add(mask.Index, mask);
                }
                else
                {
                    if (mask.Level > max.Level)
                    {
                        maxLevelMasks[mask.Index] = mask;
                    }
                }
            }
        }
    }
}
