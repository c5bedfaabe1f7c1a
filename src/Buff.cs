/*
 * Runs one buff instance on a creature. The constructor clamps the level and captures the origin's
 * offence, then Init reports the buff through the add callback and applies area, maintain, toggle
 * and start actions plus visuals. The owner calls Update each frame: it ends the buff when a
 * configured origin dies, fires periodic timing actions, counts down the life time and raises the
 * prepare-to-timeover callback once. End removes visuals, maintain handles and toggles, then
 * reports removal, and it does this at most once. Each area action becomes a short-lived trigger
 * object that hits the owner and nearby non-enemy creatures after a delay and can spread the buff
 * one generation further.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script.Engine.Effect;
using Assets.Script.Engine.Option;
using UnityEngine;

public class Buff
{
    /// <summary>
    /// Helper object for one area action. Init stores the buff context and starts a delayed
    /// coroutine. The coroutine applies the action to the owner, opens a trigger sphere for other
    /// creatures, and then lets LateUpdate destroy the object shortly after.
    /// </summary>
    private class BuffAreaComponent : MonoBehaviour
    {
        // Constants
        const int InfiniteDestroyClockCount = int.MaxValue;
        /// <summary>
        /// Set when the action fires. LateUpdate brings it to 1 in that frame and to 0 in the next,
        /// so the trigger sphere gets one more frame of physics callbacks before Destroy.
        /// </summary>
        const int NextFrameDestroyClockCount = 2;

        public BuffAreaComponent()
            : base()
        {
        }

        // Reserved
        public void Awake()
        {
            gameObject.layer = LayerMask.NameToLayer("Deal");

            // The sphere starts disabled so nothing triggers during the delay. It is enabled only
            // when the action fires and the area has a positive radius.
            m_sphereCollider = gameObject.AddComponent<SphereCollider>();
            m_sphereCollider.isTrigger = true;
            m_sphereCollider.enabled = false;
        }

        // override
        public void Init(CreatureScript buffOwner, CreatureScript buffOrigin, BuffAreaAction areaData, BuffTypeID buffTypeID, int buffLevel, int buffGeneration, int seedDamage, int originOffence)
        {
            m_buffOwner = buffOwner;
            m_buffOrigin = buffOrigin;
            // Position is taken from the owner here and again when the delay ends, because the
            // owner may move in between.
            transform.position = buffOwner.Position;
            m_areaData = areaData;
            m_buffTypeID = buffTypeID;
            m_buffLevel = buffLevel;
            m_buffGeneration = buffGeneration;
            m_seedDamage = seedDamage;
            m_originOffence = originOffence;

            m_destroyClock = InfiniteDestroyClockCount;

            StartCoroutine(DoActionAfterDelay());
        }

        /// <summary>
        /// Waits Delay seconds, re-reads the owner's position, applies the action to the owner
        /// first and then opens the sphere. If the owner is gone by then, it stops early.
        /// </summary>
        IEnumerator DoActionAfterDelay()
        {
            yield return new WaitForSeconds(m_areaData.Delay);

            if (Util.IsNull(m_buffOwner))
            {
                yield break;
            }

            // Destruction is armed only once the action actually fires.
            m_destroyClock = NextFrameDestroyClockCount;
            transform.position = m_buffOwner.Position;

            // Collider
            if (m_areaData.Radius > 0.0f)
            {
                m_sphereCollider.radius = m_areaData.Radius;
                m_sphereCollider.enabled = true;
            }

            // Action
            DoAction(m_buffOwner);

            // A dead owner gets no effect, but the damage above was already applied.
            if (!m_buffOwner.IsDead)
            {
                // Effect
                CreateEffect();
            }
        }

        /// <summary>
        /// Handles other creatures entering the sphere. It ignores CharacterController colliders,
        /// objects without a CreatureScript, the owner itself (already hit directly by the
        /// coroutine) and enemies of the owner. It acts only on the client that controls the owner.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            var character = other as CharacterController;
            if (character != null)
            {
                return;
            }
            if (Util.IsNull(m_buffOwner))
            {
                return;
            }
            if (m_buffOwner.IsUnderMyControl == false)
            {
                return;
            }
            var targetCreature = other.gameObject.GetComponent<CreatureScript>();
            if (targetCreature == null)
            {
                return;
            }
            if (object.ReferenceEquals(m_buffOwner, targetCreature))
            {
                return;
            }
            if (m_buffOwner.IsEnemy(targetCreature))
            {
                return;
            }

            DoAction(targetCreature);
        }

        /// <summary>
        /// Types other than Explosion and ExplosionFixed do nothing. Both damage paths repeat the
        /// owner-control check and also require the target to be controlled on this client, so a
        /// hit lands only where both owner and target are local.
        /// </summary>
        void DoAction(CreatureScript targetCreature)
        {
            if (Util.IsNull(m_buffOwner))
            {
                return;
            }
            if (m_buffOwner.IsUnderMyControl == false)
            {
                return;
            }

            switch (m_areaData.Type)
            {
                case BuffAreaActionType.Explosion:
                    DamageToTargetCreature(targetCreature);
                    break;

                case BuffAreaActionType.ExplosionFixed:
                    FixedDamageToTargetCreature(targetCreature);
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Links the area effect to the origin's transform while the origin exists, and to the
        /// owner's own transform otherwise.
        /// </summary>
        void CreateEffect()
        {
            if (Util.IsNull(m_buffOwner))
            {
                return;
            }

            var effect = EffectAttachInfo.Create(m_areaData.Effect, m_areaData.EffectPath);
            if (effect == null)
            {
                return;
            }

            if (Util.IsNull(m_buffOrigin))
            {
                effect.OtherTransform = m_buffOwner.Transform;
            }
            else
            {
                effect.OtherTransform = m_buffOrigin.Transform;
            }

            m_buffOwner.AttachEffect(effect);
        }
        /// <summary>
        /// Applies Value as flat damage, truncated to int and passed as a negative cure: a Value of
        /// 150.7 takes 150 HP. No damage roll is made, so the log always shows a non-critical hit
        /// credited to the origin. Afterwards it tries to spread the buff.
        /// </summary>
        void FixedDamageToTargetCreature(CreatureScript targetCreature)
        {
            if (Util.IsNull(m_buffOwner))
            {
                return;
            }
            if (Util.IsNull(targetCreature))
            {
                return;
            }
            if (targetCreature.IsUnderMyControl == false)
            {
                return;
            }
            if (targetCreature.IsDead)
            {
                return;
            }

            int damage = (int)m_areaData.Value;

            targetCreature.CureHpAndSendPacket(-damage, true);

            Util.ShowDamageLog(m_buffOrigin,
                               targetCreature,
                               AttackTable.AttackPriority.Normal,
                               false,
                               damage,
                               /*criticalHit*/false,
                               DefeatType.None);

            ApplyBuffToTargetCreature(targetCreature);
        }
        /// <summary>
        /// Sends Value through the target's OnDamaged with the origin as attacker. The log shows
        /// the damage and critical flag that OnDamaged returns, not the raw Value. Afterwards it
        /// tries to spread the buff.
        /// </summary>
        void DamageToTargetCreature(CreatureScript targetCreature)
        {
            if (Util.IsNull(m_buffOwner))
            {
                return;
            }
            if (Util.IsNull(targetCreature))
            {
                return;
            }
            if (targetCreature.IsUnderMyControl == false)
            {
                return;
            }
            if (targetCreature.IsDead)
            {
                return;
            }

            bool criticalHit;
            int damage = targetCreature.OnDamaged(/*attacker*/m_buffOrigin,
                                                  (int)m_areaData.Value,
                                                  /*critical%*/100.0f,
                                                  AttackTable.AttackPriority.Normal,
                                                  DefeatType.None,
                                                  /*groggyType*/GroggyType.None,
                                                  /*protraction*/0,
                                                  /*rebound*/false,
                                                  /*reboundEnd*/false,
                                                  /*projectile*/false,
                                                  /*criticalHit*/out criticalHit,
                                                  /*impact*/false,
                                                  /*impactRatio*/0.0f,
                                                  /*impactSpeed*/0.0f,
                                                  false,
                                                  /*dragPower*/true,
                                                  /*checkToot*/false,
                                                  /*checkPolymorph*/true,
                                                  /*weaken*/1.0f,
                                                  /*skipNoDamageLog*/false);

            Util.ShowDamageLog(m_buffOrigin,
                               targetCreature,
                               AttackTable.AttackPriority.Normal,
                               false,
                               damage,
                               criticalHit,
                               DefeatType.None);

            ApplyBuffToTargetCreature(targetCreature);
        }
        /// <summary>
        /// Spreads the buff to a damaged target at the next generation; with a limit of 2, a
        /// generation-1 area spreads generation 2 and a generation-2 area spreads nothing. The
        /// owner never receives the buff from its own area. This object's spread count is compared
        /// with the global cap using &gt;, so a cap of 3 allows four spreads (counts 0 to 3). The
        /// target must also pass the GetBuffTime check against SpreadInterval and a
        /// SpreadProbability roll.
        /// </summary>
        void ApplyBuffToTargetCreature(CreatureScript targetCreature)
        {
            if (object.ReferenceEquals(m_buffOwner, targetCreature))
            {
                return;
            }
            if (m_buffGeneration >= m_areaData.SpreadLimitGeneration)
            {
                return;
            }
            if (m_buffSpreadCount > Engine.Instance.DataManager.m_buffSpreadCount)
            {
                return;
            }
            if (targetCreature.BuffManager.GetBuffTime(m_buffTypeID) < m_areaData.SpreadInterval)
            {
                return;
            }
            if (Util.RandomSuccess(m_areaData.SpreadProbability) == false)
            {
                return;
            }

            // probabilityPerTT 10000 is passed as a sure application, and a spread is not launched on
            // each client, so a target held by another client is asked of the server.
            targetCreature.BuffManager.ApplyBuff(
                typeID: m_buffTypeID,
                level: m_buffLevel,
                probabilityPerTT: 10000,
                currentGeneration: m_buffGeneration + 1,
                origin: m_buffOwner,
                seedDamage: m_seedDamage,
                isLaunched_ForEachClient: false);

            m_buffSpreadCount++;
        }
        void LateUpdate()
        {
            // One tick per frame, as described at the destroy clock constants.
            m_destroyClock--;
            if (m_destroyClock <= 0)
            {
                Destroy(gameObject);
            }
        }

        // members
        SphereCollider m_sphereCollider;
        /// <summary>
        /// Creature carrying the buff; the area is positioned at it and acts from it.
        /// </summary>
        CreatureScript m_buffOwner;
        /// <summary>
        /// Caster credited as attacker in damage and logs; may be null.
        /// </summary>
        CreatureScript m_buffOrigin;
        BuffAreaAction m_areaData;
        BuffTypeID m_buffTypeID;
        int m_buffLevel;
        int m_buffGeneration;
        /// <summary>
        /// Spreads done by this one area object only, checked against the global cap.
        /// </summary>
        int m_buffSpreadCount;
        int m_seedDamage;
        int m_originOffence;
        int m_destroyClock;
    }

    // Constants
    const float InfiniteRemainTime = -1.0f;
    /// <summary>
    /// Seconds before expiry at which the prepare-to-timeover callback fires.
    /// </summary>
    const float PrepareToTimeoverTime = 3.0f;

    // Properties
    public bool IsEnd { get; private set; }

    public BuffData Data
    {
        get { return m_data; }
    }
    int ClampLevel(int level)
    {
        // Keeps levels in 1..Levels.Length: with 5 levels, 0 becomes 1 and 9 becomes 5.
        return Mathf.Clamp(level, 1, m_data.Levels.Length);
    }
    BuffLevelData CurrentLevelData
    {
        // Looked up on every access from the readonly m_currentLevel, so every phase of the buff
        // reads the same level data.
        get { return m_data.GetLevelData(m_currentLevel); }
    }
    public int CurrentLevel
    {
        get { return m_currentLevel; }
    }
    public int CurrentGeneration
    {
        get { return m_currentGeneration; }
    }
    public int SeedDamage
    {
        get { return m_seedDamage; }
    }

    // Construction
    public Buff(BuffData data,
                int level,
                CreatureScript creature,
                CreatureScript origin,
                Action<Buff, CreatureScript> onAddBuff,
                Action<Buff> onRemoveBuff,
                Action<Buff> onPrepareToTimeover,
                int currentGeneration,
                int seedDamage)
    {
        m_data = data;
        m_creature = creature;
        m_origin = origin;
        m_onRemoveBuff = onRemoveBuff;
        m_onPrepareToTimeover = onPrepareToTimeover;
        m_currentLevel = ClampLevel(level);
        m_currentGeneration = currentGeneration;
        m_seedDamage = seedDamage;
        // The origin's offence is captured once here, so later stat changes on the origin do not
        // affect area objects or OriginOffence ticks. A null origin gives 0.
        if (Util.IsNull(origin))
        {
            m_originOffence = 0;
        }
        else
        {
            m_originOffence = origin.Stat.TotalOffence.Int;
        }

        // Runs last so every field Init reads is already set.
        Init(onAddBuff);
    }
    void Init(Action<Buff, CreatureScript> onAddBuff)
    {
        IsEnd = false;

        // The add callback runs before any action is applied or the life time is computed.
        onAddBuff(this, m_origin);

        m_remainTime = GetRemainTime();
        m_defeatCounting = CurrentLevelData.LimitCountForDefeat;
        m_attackCounting = CurrentLevelData.LimitCountForAttack;
        // Sized to MaintainActions so slot i holds the handle of action i.
        m_maintainHandles = new IAttachValueHandle[CurrentLevelData.MaintainActions.Length];

        // Order is area objects, maintain values, toggles, then start actions; effects and cover
        // material come after.
        CreateAreaGameObjects();
        ApplyMaintainActions();
        TurnOnToggleActions();
        ApplyStartTimingActions();

        // Both clocks start at zero, so the first periodic tick comes after one full interval.
        m_prevTime = m_curTime = 0.0f;

        AddEffect();
        AddCoverMaterial();
    }
    bool CheckImmune(IBuffAction action)
    {
        // Creatures without an immune script receive every action.
        if (m_creature.CreatureImmuneScript == null)
        {
            return false;
        }

        return m_creature.CreatureImmuneScript.Check(action);
    }
    /// <summary>
    /// Start actions fire once at creation with a count of 1, through the same handler as periodic
    /// actions.
    /// </summary>
    void ApplyStartTimingActions()
    {
        if (CurrentLevelData.StartActions == null)
        {
            return;
        }

        foreach (var startAction in CurrentLevelData.StartActions)
        {
            if (m_creature.CreatureImmuneScript != null &&
                CheckImmune(startAction))
            {
                continue;
            }

            ApplyTimingAction(startAction, 1);
        }
    }
    /// <summary>
    /// Creates one GameObject per non-immune area action, named by its index. Each
    /// BuffAreaComponent destroys itself after firing, and the buff keeps no reference to it, so
    /// End does not stop areas that are still waiting.
    /// </summary>
    void CreateAreaGameObjects()
    {
        if (CurrentLevelData.AreaActions == null)
        {
            return;
        }

        for (int i = 0; i < CurrentLevelData.AreaActions.Length; ++i)
        {
            if (m_creature.CreatureImmuneScript != null &&
                CheckImmune(CurrentLevelData.AreaActions[i]))
            {
                continue;
            }

            var areaAction = CurrentLevelData.AreaActions[i];

            GameObject areaGo = new GameObject("Buff_Area" + i);

            var buffComponent = areaGo.AddComponent<BuffAreaComponent>();
            buffComponent.Init(m_creature,
                               m_origin,
                               areaAction,
                               m_data.TypeID,
                               CurrentLevel,
                               CurrentGeneration,
                               m_seedDamage,
                               m_originOffence);
        }
    }
    /// <summary>
    /// Scales LifeTime by 100 plus an attribute-specific percent. Decrease stats are subtracted,
    /// Heal and Haste increase stats are added, and debuffs also subtract
    /// AllDebuffDecreaseTimePercent. Example: a Poisoning debuff with PoisonDecrease 20 and
    /// AllDebuffDecrease 10 gives 100 - 20 - 10 = 70 percent of LifeTime. Unlisted attributes add
    /// 0, and a LifeTime of 0 or less returns the infinite sentinel.
    /// </summary>
    float GetRemainTime()
    {
        float reducedPercent = 0.0f;

        if (CurrentLevelData.LifeTime > 0.0f)
        {
            CreatureStat stat = m_creature.Stat;

            switch (Data.Attribute)
            {
                case BuffAttribute.Poisoning: reducedPercent = -stat.PoisonDecreaseTimePercent.Float; break;
                case BuffAttribute.Flame: reducedPercent = -stat.FlameDecreaseTimePercent.Float; break;
                case BuffAttribute.Stone: reducedPercent = -stat.StoneDecreaseTimePercent.Float; break;

                case BuffAttribute.Frost: reducedPercent = -stat.FrostDecreaseTimePercent.Float; break;
                case BuffAttribute.Freezing: reducedPercent = -stat.FreezeDecreaseTimePercent.Float; break;
                case BuffAttribute.Electric: reducedPercent = -stat.ElectricDecreaseTimePercent.Float; break;

                case BuffAttribute.Curse: reducedPercent = -stat.CurseDecreaseTimePercent.Float; break;

                case BuffAttribute.Heal: reducedPercent = stat.HealIncreaseTimePercent.Float; break;
                case BuffAttribute.Haste: reducedPercent = stat.HasteIncreaseTimePercent.Float; break;
            }

            if (Data.IsDebuff)
            {
                reducedPercent -= stat.AllDebuffDecreaseTimePercent.Float;
            }

            return CommonMath.PercentValue(CurrentLevelData.LifeTime, 100.0f + reducedPercent);
        }

        return InfiniteRemainTime;
    }
    /// <summary>
    /// A limit of 0 or less disables counting. Otherwise the counter starts at the limit in Init,
    /// so a limit of 3 ends the buff on the third call.
    /// </summary>
    public void CountingDefeat()
    {
        if (IsEnd)
        {
            return;
        }
        if (CurrentLevelData.LimitCountForDefeat <= 0)
        {
            return;
        }

        m_defeatCounting--;
        if (m_defeatCounting <= 0)
        {
            End();
        }
    }
    /// <summary>
    /// Same scheme as CountingDefeat, applied to LimitCountForAttack.
    /// </summary>
    public void CountingAttack()
    {
        if (IsEnd)
        {
            return;
        }
        if (CurrentLevelData.LimitCountForAttack <= 0)
        {
            return;
        }

        m_attackCounting--;
        if (m_attackCounting <= 0)
        {
            End();
        }
    }
    /// <summary>
    /// IsEnd is set before teardown, so any call made while ending returns at once. Teardown runs
    /// visuals, then maintain handles, then toggles. The remove callback comes last, after the
    /// creature's state is restored.
    /// </summary>
    public void End(bool displayTerminiateEffect = true)
    {
        if (IsEnd)
        {
            return;
        }

        IsEnd = true;

        DeleteEffect(displayTerminiateEffect);
        RemoveMaintainActions();
        TurnOffToggleActions();

        m_onRemoveBuff.Invoke(this);
    }
    /// <summary>
    /// ActionFreeze and Stun act only on the controlling client, become a block when the creature
    /// is guarding, and keep no handle. Every other listed type takes a lock and appends its handle
    /// to m_toggleHandles in list order.
    /// </summary>
    void TurnOnToggleActions()
    {
        if (CurrentLevelData.ToggleActions == null)
        {
            return;
        }

        foreach (var toggleAction in CurrentLevelData.ToggleActions)
        {
            // Immune toggles are skipped; handle-based ones push an empty slot so the handle queue
            // still lines up with the toggle list.
            if (CheckImmune(toggleAction))
            {
                if (UsesToggleHandle(toggleAction.Type))
                {
                    m_toggleHandles.Add(null);
                }
                continue;
            }

            switch (toggleAction.Type)
            {
                case BuffToggleActionType.ActionFreeze:
                    if (m_creature.IsUnderMyControl)
                    {
                        if (m_creature.IsGuarding)
                        {
                            //씹히지 않고 호출되도록 RPC패킷 보강
                            m_creature.Blocking(/*stateData*/null, m_creature.RotationY, true);
                        }
                        else
                        {
                            m_creature.FreezeStart(10000.0f, false);
                        }
                    }
                    break;
                case BuffToggleActionType.Invincible:
                    {
                        Handle handle = m_creature.LockInvincible(
                                            float.MaxValue,
                                            /*isBuff*/false);
                        m_toggleHandles.Add(handle);
                    }
                    break;
                case BuffToggleActionType.Debuff_Immunity:
                    {
                        // Existing debuffs are cleared before the immunity lock is taken.
                        m_creature.BuffManager.RemoveAllDebuff();
                        Handle handle = m_creature.BuffManager.LockDebuffImmunity();
                        m_toggleHandles.Add(handle);
                    }
                    break;
                case BuffToggleActionType.Confusion:
                    {
                        Handle handle = m_creature.LockConfusionMyTeam();
                        m_toggleHandles.Add(handle);
                    }
                    break;
                case BuffToggleActionType.Stun:
                    if (m_creature.IsUnderMyControl)
                    {
                        if (m_creature.IsGuarding)
                        {
                            //씹히지 않고 호출되도록 RPC패킷 보강
                            m_creature.Blocking(/*stateData*/null, m_creature.RotationY, true);
                        }
                        else
                        {
                            m_creature.StunStart(/*stunEffect*/true, /*WithKnockback*/false, /*lifeTime*/-1.0f);
                        }
                    }
                    break;
                case BuffToggleActionType.IgnoreFalling:
                    {
                        Handle handle = m_creature.LockIgnoreFalling();
                        m_toggleHandles.Add(handle);
                    }
                    break;
                case BuffToggleActionType.NoSkillInvincible:
                    {
                        Handle handle = m_creature.LockNoSkillInvincible();
                        m_toggleHandles.Add(handle);
                    }
                    break;
                case BuffToggleActionType.Immortal:
                    {
                        Handle handle = m_creature.LockImmortal();
                        m_toggleHandles.Add(handle);
                    }
                    break;
                case BuffToggleActionType.AbsoluteInvincible:
                    {
                        Handle handle = m_creature.LockAbsoluteInvincible();
                        m_toggleHandles.Add(handle);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Walks the same list in the same order, so each PopToggleHandle returns the handle appended
    /// for that entry. ActionFreeze and Stun pop nothing, matching TurnOnToggleActions. Reordering
    /// either switch, or adding a handle type without updating UsesToggleHandle, would give unlocks
    /// the wrong handle.
    /// </summary>
    void TurnOffToggleActions()
    {
        if (CurrentLevelData.ToggleActions == null)
        {
            return;
        }

        foreach (var toggleAction in CurrentLevelData.ToggleActions)
        {
            switch (toggleAction.Type)
            {
                case BuffToggleActionType.ActionFreeze:
                    {
                        if (m_creature.IsUnderMyControl)
                        {
                            m_creature.FreezeEnd();
                        }
                    }
                    break;
                case BuffToggleActionType.Invincible:
                    {
                        m_creature.UnlockInvincible(PopToggleHandle());
                    }
                    break;
                case BuffToggleActionType.Debuff_Immunity:
                    {
                        m_creature.BuffManager.UnLockDebuffImmunity(PopToggleHandle());
                    }
                    break;
                case BuffToggleActionType.Confusion:
                    {
                        m_creature.UnLockConfusionMyTeam(PopToggleHandle());
                    }
                    break;
                case BuffToggleActionType.Stun:
                    if (m_creature.IsUnderMyControl)
                    {
                        m_creature.StunEnd();
                    }
                    break;
                case BuffToggleActionType.IgnoreFalling:
                    {
                        m_creature.UnlockIgnoreFalling(PopToggleHandle());
                    }
                    break;
                case BuffToggleActionType.NoSkillInvincible:
                    {
                        m_creature.UnlockNoSkillInvincible(PopToggleHandle());
                    }
                    break;
                case BuffToggleActionType.Immortal:
                    {
                        m_creature.UnlockImmortal(PopToggleHandle());
                    }
                    break;
                case BuffToggleActionType.AbsoluteInvincible:
                    {
                        m_creature.UnlockAbsoluteInvincible(PopToggleHandle());
                    }
                    break;
            }
        }
    }
    private static bool UsesToggleHandle(BuffToggleActionType type)
    {
        // Must list exactly the types that append a handle in TurnOnToggleActions, so immune
        // entries reserve a slot only where TurnOffToggleActions will pop one.
        switch (type)
        {
            case BuffToggleActionType.Invincible:
            case BuffToggleActionType.Debuff_Immunity:
            case BuffToggleActionType.Confusion:
            case BuffToggleActionType.IgnoreFalling:
            case BuffToggleActionType.NoSkillInvincible:
            case BuffToggleActionType.Immortal:
            case BuffToggleActionType.AbsoluteInvincible:
                return true;
            default:
                return false;
        }
    }
    /// <summary>
    /// Returns null when the queue is empty or the slot is empty, for example when that toggle was
    /// skipped as immune.
    /// </summary>
    private Handle PopToggleHandle()
    {
        if (m_toggleHandles.Count == 0)
        {
            return null;
        }

        // Takes the oldest entry first, matching list order.
        var handle = m_toggleHandles[0];

        m_toggleHandles.RemoveAt(0);

        return handle;
    }
    void ApplyMaintainActions()
    {
        if (CurrentLevelData.MaintainActions == null)
        {
            return;
        }

        // Immune actions leave their slot null, and RemoveMaintainActions skips null slots.
        for (int i = 0; i < CurrentLevelData.MaintainActions.Length; ++i)
        {
            if (m_creature.CreatureImmuneScript != null &&
                CheckImmune(CurrentLevelData.MaintainActions[i]))
            {
                continue;
            }

            var maintainAction = CurrentLevelData.MaintainActions[i];

            m_maintainHandles[i] = ApplyMaintainActionAndGetHandle(maintainAction);
        }
    }
    /// <summary>
    /// Builds an option from the action type and signed value and applies it to the creature.
    /// Disposing the returned handle is how RemoveMaintainActions takes it off.
    /// </summary>
    IAttachValueHandle ApplyMaintainActionAndGetHandle(BuffMaintainAction maintainAction)
    {
        var targetValue = new OptionValue(maintainAction.Type,
                                          GetMaintainValue(maintainAction));

        return OptionApply.ApplyOption(m_creature, targetValue);
    }
    /// <summary>
    /// Bad actions flip the sign, so a stored 10 becomes -10. Cool-time, max-streak and None types
    /// keep the stored sign even when bad.
    /// </summary>
    double GetMaintainValue(BuffMaintainAction maintainAction)
    {
        if (maintainAction.IsBad == false)
        {
            return maintainAction.Value;
        }

        switch (maintainAction.Type)
        {
            case OptionType.ChangeSkill1CoolTime:
            case OptionType.ChangeSkill2CoolTime:
            case OptionType.ChangeCommandSkillCoolTime:
            case OptionType.ChangeSkill1MaxStreakCount:
            case OptionType.ChangeSkill2MaxStreakCount:
            case OptionType.ChangeCommandSkillMaxStreakCount:
            case OptionType.None:
                return maintainAction.Value;

            default:
                return -maintainAction.Value;
        }
    }

    /// <summary>
    /// Disposes every applied handle and clears the array, so a second call returns early.
    /// </summary>
    void RemoveMaintainActions()
    {
        if (CurrentLevelData.MaintainActions == null)
        {
            return;
        }
        if (m_maintainHandles == null)
        {
            return;
        }

        foreach (var handle in m_maintainHandles)
        {
            if (handle == null)
            {
                continue;
            }

            handle.Dispose();
        }
        m_maintainHandles = null;
    }
    void AddEffect()
    {
        // HidePCEffect suppresses the main effect, the icon effect and the attached audio
        // together.
        if (m_creature.CreatureImmuneScript != null && m_creature.CreatureImmuneScript.HidePCEffect)
        {
            return;
        }

        EffectAttachInfo effectInfo = EffectAttachInfo.Create(CurrentLevelData.Effect, CurrentLevelData.EffectPath);

        if (effectInfo != null)
        {
            // The main effect links to the origin's transform when there is an origin.
            if (!Util.IsNull(m_origin))
            {
                effectInfo.OtherTransform = m_origin.Transform;
            }
            effectInfo.SetLocalCoordTransform(CurrentLevelData.EffectOffset);
            effectInfo.AttachBoneName = CurrentLevelData.EffectAttachBoneName;
            effectInfo.Dettach = CurrentLevelData.EffectDettach;

            m_effectHandle = m_creature.AttachEffect(effectInfo);
        }

        // 그로기 이펙트
        if (CurrentLevelData.IconEffect != null)
        {
            m_iconEffectHandle = Util.CreateGroggyEffect(m_creature, CurrentLevelData.IconEffect);
        }

        if (!Util.IsNull(m_creature))
        {
            // Audio follows the creature's transform; DeleteEffect releases its handle.
            m_audioHandle = EffectCreator.CreateAttachedAudio(CurrentLevelData.AudioID, m_creature.Transform);
        }
    }
    void AddCoverMaterial()
    {
        // Cover material is gated by HideBossEffect, not HidePCEffect.
        if (m_creature.CreatureImmuneScript != null && m_creature.CreatureImmuneScript.HideBossEffect)
        {
            return;
        }

        if (CurrentLevelData.CoverMaterial != null)
        {
            m_coverMaterialHandle = m_creature.AttachCoverMaterial(CurrentLevelData.CoverMaterial, CurrentLevelData.CoverMaterialPriority, false, 0);
        }
    }
    /// <summary>
    /// Handles are always released, even when HidePCEffect is set. That flag only blocks the
    /// terminate effect and terminate sound. The terminate sound plays at the origin, so it is
    /// skipped when the origin is gone.
    /// </summary>
    void DeleteEffect(bool displayTerminiateEffect)
    {
        if (m_effectHandle != null)
        {
            m_effectHandle.Destroy(/*immediately*/false);
            m_effectHandle = null;
        }

        // 그로기 이펙트
        if (m_iconEffectHandle != null)
        {
            m_iconEffectHandle.Destroy(/*immediately*/false);
            m_iconEffectHandle = null;
        }

        if (m_coverMaterialHandle != null)
        {
            m_coverMaterialHandle.Destroy();
            m_coverMaterialHandle = null;
        }

        if (m_audioHandle != null)
        {
            m_audioHandle.DestroyAudioObject();
            m_audioHandle = null;
        }

        if (m_creature.CreatureImmuneScript != null && m_creature.CreatureImmuneScript.HidePCEffect)
        {
            return;
        }

        if (displayTerminiateEffect)
        {
            EffectAttachInfo effectInfo = EffectAttachInfo.Create(
                CurrentLevelData.TerminateEffect,
                CurrentLevelData.TerminateEffectPath);

            if (effectInfo != null)
            {
                if (!Util.IsNull(m_origin))
                {
                    effectInfo.OtherTransform = m_origin.Transform;
                }
                effectInfo.SetLocalCoordTransform(CurrentLevelData.TerminateEffectOffset);
                effectInfo.AttachBoneName = CurrentLevelData.TerminateEffectAttachBoneName;
                effectInfo.Dettach = CurrentLevelData.TerminateEffectDettach;

                m_creature.AttachEffect(effectInfo);
            }
        }

        // 사운드 재생
        if (!Util.IsNull(m_origin))
        {
            EffectCreator.CreateAttachedAudio(CurrentLevelData.TermimateAudioID, m_origin.Transform);
        }
    }
    public void Update(float deltaTime)
    {
        if (IsEnd)
        {
            return;
        }

        // Origin death is checked first, so a buff released this way does no further ticks.
        if (CheckReleaseOriginIsDead())
        {
            return;
        }

        // Timing actions run before the life time counts down, so the ticks of the expiring frame
        // still apply before End.
        UpdateTimingActions(deltaTime);
        UpdateRemainTime(deltaTime);

        CheckPrepareToTimeover();

        // 그로기 이펙트
        if (m_iconEffectHandle != null)
        {
            Util.UpdateGroggyEffect(m_creature, m_iconEffectHandle);
        }
    }
    /// <summary>
    /// 버프 시전자가 종료되었을 때 버프도 종료시킬 것인지 체크하여 호출한다.
    /// </summary>
    /// <returns>버프 시전자 사망 체크 여부</returns>
    private bool CheckReleaseOriginIsDead()
    {
        if (!CurrentLevelData.ReleaseOriginIsDead)
        {
            return false;
        }
        if (Util.IsNull(m_origin) ||
            m_origin.IsDead)
        {
            End();
            return true;
        }

        return false;
    }
    /// <summary>
    /// Fires once per buff when under 3 seconds remain; infinite buffs never fire. Example:
    /// LifeTime 5 with 0.5 s frames leaves 3.0 after the fourth frame, which is not below 3. It
    /// fires on the fifth frame, with 2.5 left.
    /// </summary>
    void CheckPrepareToTimeover()
    {
        // The infinite sentinel is matched by exact equality, so it must never be counted down.
        if (m_remainTime == InfiniteRemainTime)
        {
            return;
        }
        if (m_prepareToTimeoverCalled)
        {
            return;
        }
        if (m_remainTime < PrepareToTimeoverTime)
        {
            m_onPrepareToTimeover.Invoke(this);

            m_prepareToTimeoverCalled = true;
        }
    }
    void UpdateRemainTime(float deltaTime)
    {
        if (m_remainTime == InfiniteRemainTime)
        {
            return;
        }

        // Clamped at zero so the remaining time never goes negative.
        m_remainTime = Mathf.Max(m_remainTime - deltaTime, 0.0f);

        if (m_remainTime <= 0.0f)
        {
            End();
        }
    }
    /// <summary>
    /// For each action, the tick count is how many interval boundaries m_curTime crossed since
    /// m_prevTime, so a long frame yields several ticks at once. Example: interval 1.0, prev 0.8,
    /// cur 2.1 gives 2 - 0 = 2 ticks. While paused the clock does not advance. All actions share
    /// one clock, which is updated only after the loop.
    /// </summary>
    void UpdateTimingActions(float deltaTime)
    {
        if (CurrentLevelData.TimingActions.Length == 0)
        {
            return;
        }
        if (Engine.Instance.IsPaused)
        {
            return;
        }

        m_curTime += deltaTime;

        foreach (var timimgAction in CurrentLevelData.TimingActions)
        {
            float interval = timimgAction.Interval;
            int timingActionCount = UnityEngine.Mathf.FloorToInt(m_curTime / interval) - UnityEngine.Mathf.FloorToInt(m_prevTime / interval);

            if (timingActionCount == 0)
            {
                continue;
            }

            ApplyTimingAction(timimgAction, timingActionCount);
        }

        m_prevTime = m_curTime;
    }
    /// <summary>
    /// Multiplies the per-tick value by the tick count before truncating: HpIncrease 1.5 over 2
    /// ticks heals 3, not 2. Percent variants take that product as a percent of max HP, seed damage
    /// or the captured origin offence, and Dec variants negate the result. ElectricShock ignores
    /// the count and passes Value as the shock time.
    /// </summary>
    void ApplyTimingAction(BuffTimingAction timingAction, int timingActionCount)
    {
        switch (timingAction.Type)
        {
            case BuffTimingActionType.HpIncrease:
                {
                    int hpIncrease = (int)(timingActionCount * timingAction.Value);
                    m_creature.CureHpAndSendPacket(hpIncrease, /*checkOverHeal*/true);
                }
                break;

            case BuffTimingActionType.HpDecrease:
                {
                    int hpDecrease = -(int)(timingActionCount * timingAction.Value);
                    m_creature.CureHpAndSendPacket(hpDecrease, /*checkOverHeal*/true);
                }
                break;

            case BuffTimingActionType.HpIncMaxHpPercent:
                {
                    float eachIncreasePercent = timingActionCount * timingAction.Value;
                    int addedMaxHp = CommonMath.PercentValue(m_creature.Stat.TotalMaxHp.Int, eachIncreasePercent);
                    m_creature.CureHpAndSendPacket(addedMaxHp, /*checkOverHeal*/true);
                }
                break;

            case BuffTimingActionType.HpDecMaxHpPercent:
                {
                    float eachDecreasePercent = timingActionCount * timingAction.Value;
                    int subMaxHp = -CommonMath.PercentValue(m_creature.Stat.TotalMaxHp.Int, eachDecreasePercent);
                    m_creature.CureHpAndSendPacket(subMaxHp, /*checkOverHeal*/true);
                }
                break;

            case BuffTimingActionType.HpIncDamagePercent:
                {
                    float eachIncreasePercent = timingActionCount * timingAction.Value;
                    int addedDamage = CommonMath.PercentValue(m_seedDamage, eachIncreasePercent);
                    m_creature.CureHpAndSendPacket(addedDamage, /*checkOverHeal*/true);
                }
                break;

            case BuffTimingActionType.HpDecDamagePercent:
                {
                    float eachDecreasePercent = timingActionCount * timingAction.Value;
                    int subMaxHp = -CommonMath.PercentValue(m_seedDamage, eachDecreasePercent);
                    m_creature.CureHpAndSendPacket(subMaxHp, /*checkOverHeal*/true);
                }
                break;

            case BuffTimingActionType.HpIncOriginOffencePercent:
                {
                    float eachIncreasePercent = timingActionCount * timingAction.Value;
                    int addedOriginOffence = CommonMath.PercentValue(m_originOffence, eachIncreasePercent);
                    m_creature.CureHpAndSendPacket(addedOriginOffence, /*checkOverHeal*/true);
                }
                break;

            case BuffTimingActionType.HpDecOriginOffencePercent:
                {
                    float eachDecreasePercent = timingActionCount * timingAction.Value;
                    int subMaxHp = -CommonMath.PercentValue(m_originOffence, eachDecreasePercent);
                    m_creature.CureHpAndSendPacket(subMaxHp, /*checkOverHeal*/true);
                }
                break;

            case BuffTimingActionType.ElectricShock:
                {
                    float elecShockTime = timingAction.Value;
                    m_creature.ElectricShock(m_origin, elecShockTime);
                }
                break;
        }
    }

    // Renewable
    public bool IsLastLevel
    {
        // Compares with LevelCount, whereas ClampLevel uses Levels.Length.
        get { return m_currentLevel == m_data.LevelCount; }
    }
    /// <summary>
    /// Writes the level a renewal would give into level and returns whether renewal is allowed. Add
    /// and PlusOne are clamped to the top level: current 4 plus 3 with 5 levels gives 5.
    /// GreaterEqual allows renewal only when the clamped request is at least the current level.
    /// MinusOne and Half need a current level above 1, and Half of 5 gives 2 by integer division.
    /// </summary>
    public bool CanRenewal(ref int level)
    {
        switch (m_data.Renew)
        {
            case BuffRenewType.Add: // 최대 레벨을 초과해도 가능
                level = ClampLevel(m_currentLevel + level);
                return true;
            case BuffRenewType.GreaterEqual: // clamp 레벨을 현재 레벨보다 높을 때 가능
                level = ClampLevel(level);
                return level >= m_currentLevel;
            case BuffRenewType.PlusOne: // 최대 레벨을 초과해도 가능
                level = ClampLevel(m_currentLevel + 1);
                return true;
            case BuffRenewType.MinusOne: // 레벨이 1이면 불가능
                if (m_currentLevel > 1)
                {
                    level = m_currentLevel - 1;
                    return true;
                }
                return false;
            case BuffRenewType.Half: // 레벨이 1이면 불가능
                if (m_currentLevel > 1)
                {
                    level = m_currentLevel / 2;
                    return true;
                }
                return false;
            default:
                return false;
        }
    }
    public float Time
    {
        // This clock advances only while the level has timing actions and the engine is not
        // paused.
        get { return m_curTime; }
    }

    // members
    readonly BuffData m_data;
    readonly int m_currentLevel;
    readonly int m_currentGeneration;
    int m_defeatCounting;
    int m_attackCounting;
    /// <summary>
    /// Seconds left, or InfiniteRemainTime for buffs with no life time.
    /// </summary>
    float m_remainTime;

    /// <summary>
    /// The two clocks bound the window whose interval crossings become timing ticks.
    /// </summary>
    float m_prevTime;
    float m_curTime;
    IEffectHandle m_effectHandle;
    IEffectHandle m_iconEffectHandle;
    AudioObject m_audioHandle;
    ICoverMaterialHandle m_coverMaterialHandle;
    /// <summary>
    /// Index-aligned with MaintainActions; set to null after removal.
    /// </summary>
    IAttachValueHandle[] m_maintainHandles;
    readonly CreatureScript m_creature;
    readonly CreatureScript m_origin;
    readonly System.Action<Buff> m_onRemoveBuff;
    readonly System.Action<Buff> m_onPrepareToTimeover;
    /// <summary>
    /// Latch for the prepare-to-timeover callback.
    /// </summary>
    public bool m_prepareToTimeoverCalled;
    /// <summary>
    /// Queue of lock handles, with null placeholders for immune handle-based toggles.
    /// </summary>
    readonly List<Handle> m_toggleHandles = new List<Handle>();
    readonly int m_seedDamage;
    /// <summary>
    /// Origin offence captured at construction.
    /// </summary>
    readonly int m_originOffence;
}
