/*
 * Runs one attack or skill of a creature as a state, from its first hit to its cleanup. The
 * constructor picks a queued priority. Start applies the attack-wide setup (invincibility locks,
 * damage rates, option buffs, camera, effects, waiting-target UI) and starts the first hit. Each
 * Update scales time by attack speed, then steers or pushes the creature by the current hit's
 * control type and advances that hit's DealProcessor. It also decides when the hit ends: EndHit
 * asks the creature's AttackSequencer whether another hit follows and either calls StartHit again
 * or sets Finished. End releases every handle and resets the creature flags that Start and the
 * hits changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine.Effect;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using Assets.Script.Engine.WeaponTrail;
using ServerLibrary.Packets;

namespace CreatureStates
{
    public class AttackState : ICreatureState
    {
        /// <summary>
        /// Limit, in attack-speed-scaled seconds, on how long a WaitEvent hit keeps waiting.
        /// ProcessHit compares m_elapsedWaitEventTime with it, so at an animation speed of 2 the
        /// wait ends after about 15 real seconds.
        /// </summary>
        const float MaxWaitEventTime = 30;

        readonly AttackTable.Attack m_attack;
        readonly AttackType m_attackType;
        readonly CombatButtonType m_buttonType;
        readonly CreatureScript m_creature;
        /// <summary>
        /// May be null. It can be replaced during the attack by SetTarget,
        /// RotateToInterplationTarget, the big-group control types and ContinueNextHit, so code
        /// that reads it each frame must re-check it with Util.IsNull.
        /// </summary>
        ITarget m_target = null;
        /// <summary>
        /// Handle of the warning marker attached to the current target; ShowHideTargetWarningEffect
        /// destroys it before attaching a new one, and End destroys it.
        /// </summary>
        IEffectHandle m_showTargetWarningEffectHandle = null;

        /// <summary>
        /// Rebuilt for every hit by StartHit and updated once per frame by ProcessHit; EndHit
        /// flushes its pending deals only when called with continueNextHit false.
        /// </summary>
        DealProcessor m_deal;
        /// <summary>
        /// Per-hit after-image generator; StartHit disposes all three generators together before
        /// creating new ones, and Update ticks whichever are non-null.
        /// </summary>
        AfterImageGenerator m_afterImageGenerator;
        AfterImageGenerator m_dashAfterImageGenerator;
        AfterImageGenerator m_breakGuardAfterImageGenerator;
        /// <summary>
        /// The hit entry currently playing, taken from m_attack.Hits at the sequencer's HitIndex in
        /// StartHit. Almost every per-frame method reads it, so StartHit must have run (Start does
        /// this) before Update.
        /// </summary>
        AttackTable.Hit m_hit;

        /// <summary>
        /// Dash state: m_dashForAttack and m_dashTimeForAttack arrive through the constructor and
        /// are recomputed in StartHit for creatures under local control; m_isDashingForAttack and
        /// m_remainDashTime count the dash down in ProcessDashForAttack.
        /// </summary>
        bool m_isDashingForAttack;
        bool m_dashForAttack;
        float m_remainDashTime;
        float m_dashTimeForAttack;

        /// <summary>
        /// Once true, Update returns at once and Finished reports the state as done;
        /// ContinueNextHit is the only place that clears it again.
        /// </summary>
        bool m_finished = false;
        /// <summary>
        /// Reported through Priority. The constructor sets a queued value, Start replaces it with
        /// the running value, and ProcessHit lowers it to StateCancelable when the creature allows
        /// cancelling.
        /// </summary>
        StatePriority m_priority;
        /// <summary>
        /// Remaining queued combo hits. StartHit decrements it before each hit, and EndHit keeps
        /// chaining while it is still above zero even if the sequencer says the combo is over.
        /// Example: 2 at construction becomes 1 at the first hit, so one more hit is forced.
        /// </summary>
        int m_comboCount = 0;
        /// <summary>
        /// -1 means a normal attack without a skill slot; CancelCombo only acts in that case.
        /// </summary>
        readonly int m_skillIndex;

        /// <summary>
        /// -1 lets Start begin a fresh sequence with AttackSequencer.AttackStart; any other value
        /// jumps the sequencer directly to that hit.
        /// </summary>
        readonly int m_hitIndex;
        /// <summary>
        /// Scaled time spent in DetachEvent hits. Any value above zero switches Update and End to
        /// the interpolated cooldown from CalculateDetachCooltime.
        /// </summary>
        private float m_detachEventHitElapsedTime = 0;
        private float m_maxDetachTime = 0;
        /// <summary>
        /// (Time, Cooltime) table copied from a hit whose MaxDetachTime is above zero. It is read
        /// only while m_detachEventHitElapsedTime is above zero, which only a DetachEvent hit
        /// raises.
        /// </summary>
        private AttackTable.DetachSkillCooltime[] m_detachSkillCooltimes;

        // sync
        float m_backupInputRotation;
        /// <summary>
        /// Input rotation and move request last reported in an AttackSyncPacket, or taken at Start;
        /// SendAttackSyncPacket compares the live values with them to decide whether to send.
        /// </summary>
        bool m_backupMoveRequested;

        /// <summary>
        /// Set when either the attack-wide or a per-hit camera animation started; End stops an
        /// animation only when this is set and m_camAniHandle exists.
        /// </summary>
        bool m_cameraAnimation;
        private CameraAttachmentForAttack m_cameraAttachment;

        /// <summary>
        /// Both timers advance by the attack-speed-scaled delta. The attack timer drives the
        /// pin-camera window; the hit timer is zeroed in StartHit and drives the HideTimes windows.
        /// </summary>
        float m_attackElapsedTime;
        float m_hitElapsedTime;

        /// <summary>
        /// Hits and kills reported through OnHit for the current hit only; StartHit zeroes both,
        /// and IsHit and the slow triggers read them.
        /// </summary>
        int m_hitCount;
        int m_killCount;
        
        /// <summary>
        /// Seed copied into the current hit's deals when the hit uses one. A creature under local
        /// control derives it in StartHit; otherwise it comes from the constructor or
        /// ContinueNextHit.
        /// </summary>
        int m_randomSeed;

        /// <summary>
        /// Attack-wide invincibility handles, taken in Start and released only in End.
        /// </summary>
        Handle m_invincibleHandle;
        Handle m_absoluteInvincibleHandle;

        /// <summary>
        /// Per-hit invincibility handles, replaced at each StartHit that asks for them and released
        /// in EndHit and End.
        /// </summary>
        Handle m_invincibleHandleHit;
        Handle m_absoluteInvincibleHandleHit;

        /// <summary>
        /// Cleared by StartHit and set by EndHit. When the state ends in the middle of a hit, End
        /// uses it to still report a HitEnd to the sequencer.
        /// </summary>
        bool m_endHitCalled;

        // Push
        Vector3 m_pushToTargetPosition;
        float m_preToTargetDistance;
        /// <summary>
        /// Set by the StopNext options in EndHit; the following EndHit finishes the state before
        /// any other check.
        /// </summary>
        bool m_reserveFinish;
        bool m_normalAttackDontStopToEnd;
        /// <summary>
        /// Not reset by StartHit. The push set-up branches in SetHitRotation and
        /// SetHitRotationOtherCreature assign it; until then it holds the enum's first member,
        /// Pushing.
        /// </summary>
        PushPhase m_pushPhase;

        /// <summary>
        /// Pushing moves toward the destination until closer than m_fixedMinSpacing, Pulling moves
        /// away until farther than it, and Done stops pushing for the rest of the hit.
        /// </summary>
        private enum PushPhase
        {
            Pushing,
            Pulling,
            Done,
        }

        /// <summary>
        /// m_waitOver is set by the timeout or NotifyWaitOver and ends a WaitEvent hit;
        /// m_detachOver is set when MaxDetachTime is reached or by NotifyDetachOver and ends a
        /// DetachEvent hit once MinDetachTime has also passed.
        /// </summary>
        private bool m_waitOver = false;
        private bool m_detachOver = false;
        /// <summary>
        /// Handle from the per-hit camera animation, which End uses to stop it.
        /// </summary>
        private Handle m_camAniHandle;
        private float m_elapsedWaitEventTime;
        /// <summary>
        /// True while the HUD buttons are hidden for a waiting hit, so RevertUIButton restores them
        /// exactly once.
        /// </summary>
        private bool m_uiDirty;

        /// <summary>
        /// One-frame flag set by NextFrameDontStop. Update clears it after ProcessHit, so it only
        /// affects the hit-end decision of the frame that follows the call.
        /// </summary>
        private bool m_nextFrameDontStop;
        private ICoverMaterialHandle m_coverMatHandle;
        private IEffectHandle m_effectHandle;
        /// <summary>
        /// Held only for boss creatures, from Start until End.
        /// </summary>
        private Handle m_alwaysAnimationHandle;
        /// <summary>
        /// Time.unscaledTime of the last rotation-driven sync packet, used to space those packets
        /// at least 0.25 s apart.
        /// </summary>
        private float m_packetSentTime;
        /// <summary>
        /// Seal attribute read at Start. Hits with UseSealAttribute whose SealAttribute differs
        /// from it are skipped in StartHit.
        /// </summary>
        private BuffAttribute m_sealAttribute;
        /// <summary>
        /// Facing at Start, before any hit turns the creature; TeleportAroundTarget adds the hit's
        /// WorldRotation to it.
        /// </summary>
        private float m_startRotateY;
        /// <summary>
        /// True while the hit's ReturnAnimation plays. Once it finishes, the hit ends without
        /// starting another return.
        /// </summary>
        private bool m_isReturning;
        /// <summary>
        /// The hit's MinSpacing, widened by the target's m_adjustMinSpacing for Action-button
        /// attacks. Push, dash and teleport distances are all measured against it.
        /// </summary>
        private float m_fixedMinSpacing;

        /// <summary>
        /// Stores the request and picks the priority used while this state is queued; Start later
        /// replaces it with the matching running priority.
        /// </summary>
        public AttackState(CreatureScript creature, AttackTable.Attack attack, AttackType attackType, CombatButtonType buttonType, int comboCount = 0, ITarget target = null, int skillIndex = -1, int hitIndex = -1, bool dashForAttack = false, float dashTimeForAttack = 0, int randomSeed = -1)
        {
            m_creature = creature;
            m_attack = attack;
            m_attackType = attackType;
            m_buttonType = buttonType;
            m_comboCount = comboCount;
            m_target = target;
            m_skillIndex = skillIndex;
            m_hitIndex = hitIndex;

            m_dashForAttack = dashForAttack;
            m_dashTimeForAttack = dashTimeForAttack;
            m_randomSeed= randomSeed;

            // Maps the table priority to a queued StatePriority. A priority outside these five
            // cases leaves m_priority at its default value.
            switch (m_attack.Priority)
            {
                case AttackTable.AttackPriority.Normal:
                    m_priority = StatePriority.Attack;
                    break;
                case AttackTable.AttackPriority.Skill:
                    m_priority = StatePriority.Skill;
                    break;
                case AttackTable.AttackPriority.Special:
                    m_priority = StatePriority.SpecialSkill;
                    break;
                case AttackTable.AttackPriority.Avoid:
                    m_priority = StatePriority.Avoid;
                    break;
                case AttackTable.AttackPriority.Rare:
                    m_priority = StatePriority.RareSkill;
                    break;
            }
            // The attack type overrides the table. Example: a Normal-priority attack made as a
            // Counter queues at RareSkill rather than Attack.
            switch (m_attackType)
            {
                case AttackType.Counter:
                    m_priority = StatePriority.RareSkill;
                    break;
                case AttackType.TagStrikerSkill:
                    m_priority = StatePriority.TagStrikerSkill;
                    break;
            }
        }

        public AttackTable.Attack AttackInfo
        {
            get
            {
                return m_attack;
            }
        }

        /// <summary>
        /// target이 null이면 Hide 시키는 역할 겸용.
        /// </summary>
        void ShowHideTargetWarningEffect(ITarget target)
        {
            // Without a configured warning effect nothing is shown or destroyed, so an earlier
            // handle is left as it is.
            if (Engine.Instance.DataManager.m_targetWarningEffect == null) return;   

            // Removing the old marker first keeps at most one marker alive when the target changes
            // between hits; passing null only hides it.
            if (m_showTargetWarningEffectHandle != null)
            {
                m_showTargetWarningEffectHandle.Destroy();
                m_showTargetWarningEffectHandle = null;
            }

            // Hits without the flag, or calls without a target, end with no marker shown.
            if (m_hit.ShowTargetWarningEffect == false || Util.IsNull(target))
            {
                return;
            }

            CreatureScript targetCreature = target as CreatureScript;

            // Only targets that are CreatureScript instances can carry the effect; other ITarget
            // kinds are skipped.
            if (targetCreature != null)
            {
                EffectAttachInfo params_ = new EffectAttachInfo(Engine.Instance.DataManager.m_targetWarningEffect);
                params_.Dettach = true;
                params_.SetLocalCoordTransform(Vector3.zero, Quaternion.identity, false);
                m_showTargetWarningEffectHandle = targetCreature.AttachEffect(params_);
            }
        }

        #region ICreatureState members

        public CreatureStateType Type
        {
            get { return CreatureStateType.Attack; }
        }

        public void Start()
        {
            // Taken before StartHit turns the creature, so TeleportAroundTarget measures from the
            // facing the attack began with.
            m_startRotateY = m_creature.RotationY;
            m_sealAttribute = m_creature.GetSealAttribute();

            if (CreatureTypeHelper.IsBoss(m_creature.CreatureType))
            {
                m_alwaysAnimationHandle = m_creature.LockAlwaysAnimation();
            }

            // Resets the flag NormalAttackDontStopToEnd may set, then publishes the attack's
            // settings on the creature for other systems to read while it runs.
            m_normalAttackDontStopToEnd = false;
            m_attackElapsedTime = 0;
            m_creature.IsAttacking = true;
            m_creature.CurrentAttackType = m_attackType;
            m_creature.CurrentCombatButton = m_buttonType;
            m_creature.CurrentSkillIndex = m_skillIndex;
            m_creature.CurrentHitIndex = m_hitIndex;
            m_creature.CurrentOptionGroup = m_attack.OptionGroup;
            m_creature.CurrentAttackNullifyInvincible = m_attack.NullifyTargetInvincible;
            m_creature.CurrentAttackNonInvincibleRadius = m_attack.NonInvincibleAttackRadius;
            // Paired with OptionManager.End in End.
            m_creature.OptionManager.Start(m_attack.OptionGroup);
            StartSkillOptionBuff();
            // Switches from the queued priority to the running one. Counter and TagStrikerSkill
            // keep the same overrides as in the constructor.
            switch (m_attack.Priority)
            {
                case AttackTable.AttackPriority.Normal:
                    m_priority = StatePriority.Attacking;
                    break;
                case AttackTable.AttackPriority.Skill:
                    m_priority = StatePriority.Skilling;
                    break;
                case AttackTable.AttackPriority.Special:
                    m_priority = StatePriority.SpecialSkilling;
                    break;
                case AttackTable.AttackPriority.Avoid:
                    m_priority = StatePriority.Avoiding;
                    break;
                case AttackTable.AttackPriority.Rare:
                    m_priority = StatePriority.RareSkilling;
                    break;
            }
            switch (m_attackType)
            {
                case AttackType.Counter:
                    m_priority = StatePriority.RareSkill;
                    break;
                case AttackType.TagStrikerSkill:
                    m_priority = StatePriority.TagStrikerSkill;
                    break;
            }
            // Only the local player's creature spreads groggy time and updates the combat
            // recorder, so these effects are not repeated for remote copies.
            if (m_creature.IsMySelf)
            {
                if (m_skillIndex == m_creature.ButtonMapping.GroggyDown)
                {
                    // 그로기는 2초간 광역으로 다시 그로기에 걸림.
                    List<CreatureScript> groggyCandidate = TargetFinder.GetGroggyTargets(m_creature, GroggyType.GroggyDown);
                    // Each creature the finder returns gets its groggy-down time raised by 2
                    // seconds.
                    foreach (var item in groggyCandidate)
                    {
                        item.IncreaseGroggyDownTime(2);
                    }                    
                }
                if (m_skillIndex == m_creature.ButtonMapping.AvoidSkill)
                {
                    Engine.Instance.CombatRecorder.IncRollCount();
                }
                if (m_attackType == AttackType.Counter)
                {
                    Engine.Instance.CombatRecorder.IncCounterAttackCount();
                }
            }

            // Cleared first so only the branch matching the current combat type applies. The chain
            // is checked in order, so a PvP type wins over hard mode or elite raid.
            m_creature.DamageRateFromOtherPlayerWhenInvincible = 0;
            // The attack-wide lock is skipped while NoSkillInvincible is locked. It uses
            // float.MaxValue as its duration and lasts until UnlockInvincible in End.
            if (m_attack.Invincible && !m_creature.NoSkillInvincible.IsLocked)
            {
                m_invincibleHandle = m_creature.LockInvincible(float.MaxValue);
            }
            if (m_attack.AbsoluteInvincible)
            {
                m_absoluteInvincibleHandle = m_creature.LockAbsoluteInvincible();
            }
            if (CombatTypeHelper.IsPvpType(Engine.Instance.CombatType))
            {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = m_attack.InvincibleDamageRateWhenPvp;
            }
            else if (Engine.Instance.CombatType == CombatType.GuildBattle)
            {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = m_attack.InvincibleDamageRateWhenGuildBattle;
            }
            else if (Engine.Instance.CombatType == CombatType.GuildWarFare)
            {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = m_attack.InvincibleDamageRateWhenGuildWarFare;
            }
            else if (Engine.Instance.CombatType == CombatType.InfinityTower)
            {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = m_attack.InvincibleDamageRateWhenInfinityTower;
            }
            else if (DealDefineScript.IsHardMode && m_creature.CreatureType == CreatureType.Player)
            {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = Engine.Instance.DataManager.m_invincibleDamageRateInHardMode;
            }
            else if (DealDefineScript.CanDamageInEliteRaid && m_creature.CreatureType == CreatureType.Player)
            {
                m_creature.DamageRateFromOtherPlayerWhenInvincible = Engine.Instance.DataManager.m_invincibleDamageRateInEliteRaid;
            }

            // -1 starts a new sequence for this attack's hits; any other index jumps to that hit
            // without starting a sequence.
            if (m_hitIndex == -1)
            {
                m_creature.AttackSequencer.AttackStart(m_creature.HitMaskCondition, m_attack.Hits, IsNormalAttack, m_attack.KeepComboValidTime);
            }
            else
            {
                m_creature.AttackSequencer.HitIndex = m_hitIndex;
            }
            
            // The camera is set before the first hit so a hit's own camera animation starts after
            // the attack-wide one.
            AdjustAttackCamera();
            StartHit();

            // Taken after StartHit has turned the creature, so the first sync packet is compared
            // against the facing the first hit set.
            m_backupInputRotation = m_creature.InputRotationY;
            m_backupMoveRequested = m_creature.MoveRequested;

            m_creature.OnAttackStart(m_skillIndex, m_buttonType, m_attack.Priority);

            if (m_attack.CoverMaterial != null)
            {
                // The cover material handle is destroyed in End.
                m_coverMatHandle = m_creature.AttachCoverMaterial(m_attack.CoverMaterial, m_attack.CoverMaterialPriority, false);
            }

            // Create may return null when the attack has no effect; the handle kept here is
            // destroyed in End.
            EffectAttachInfo effectInfo = EffectAttachInfo.Create(m_attack.Effect, m_attack.EffectPath);
            if (effectInfo != null)
            {
                m_effectHandle = m_creature.AttachEffect(effectInfo);
            }

            // For a waiting hit the target is registered and told it is being waited on. For the
            // local player the other buttons are hidden and a notice is shown until RevertUIButton
            // undoes it.
            if (m_attack.HasWaitHit && !Util.IsNull(m_target))
            {
                m_creature.WaitingAttackingTarget = m_target;
                m_target.NotifyIamAttackingWaiting(m_creature);

                if (m_creature.IsMySelf)
                {
                    m_uiDirty = true;

                    var combatHud = Engine.Instance.UIContainer.CombatHUDScene;
                    if (combatHud != null)
                    {
                        combatHud.SetButtonVisible(CombatButtonType.Skill1, false);
                        combatHud.SetButtonVisible(CombatButtonType.Skill2, false);
                        combatHud.SetButtonVisible(CombatButtonType.Guard, false);
                        combatHud.SetButtonVisible(CombatButtonType.Command, false);
                        combatHud.SetButtonVisible(CombatButtonType.Action, false);

                        if (Engine.Instance.IsBattleTagType)
                        {
                            combatHud.SetButtonVisible(CombatButtonType.TagStrike, false);
                            combatHud.IsTagGroggy(true);
                        }

                        combatHud.NormalButtonEffectState(true);

                        string noticeMessage = UIStringDatas.GetStringData(UIStringDatas.StringData.GuideAttackButtonNotice);

                        Engine.Instance.UIContainer.CreateNotice(true, noticeMessage,
                            null, string.Empty, NoticeWindow.CloseType.Timer, 7F, 25);
                    }
                }                
            }

            // Both settings last for the whole attack; End resets them to None and false.
            m_creature.BuffAttributeMask = m_attack.BuffAttributeMask;

            m_creature.SkipFpsCamera = m_attack.SkipFpsCamera;
        }

        /// <summary>
        /// Fires option buffs tied to starting this skill, for creatures under local control only.
        /// Button conditions (Skill1, Skill2) and the Counter condition are applied first, then the
        /// start and on-skill conditions for the option group and its category.
        /// </summary>
        private void StartSkillOptionBuff()
        {
            if (!m_creature.IsUnderMyControl)
            {
                return;
            }

            switch (m_buttonType)
            {
                case CombatButtonType.Skill1:
                    m_creature.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.UseSkill1, 0, true);
                    break;
                case CombatButtonType.Skill2:
                    m_creature.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.UseSkill2, 0, true);
                    break;
            }

            switch (m_attackType)
            {
                case AttackType.Counter:
                    m_creature.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.UseCounter, 0, true);
                    break;
            }
            m_creature.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.SkillStart, 0, true, (byte)m_attack.OptionGroup);
            m_creature.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.OnSkill, 0, true, (byte)m_attack.OptionGroup);
            OptionGroupCategory category = OptionTypeHelper.GetOptionGroupCategory(m_attack.OptionGroup);
            m_creature.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.SkillStartCategory, 0, true, (byte)category);
            m_creature.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.OnSkillCategory, 0, true, (byte)category);
        }

        /// <summary>
        /// Counterpart of StartSkillOptionBuff called from End; it applies the skill-end conditions
        /// for the option group and its category, again only under local control.
        /// </summary>
        private void EndSkillOptionBuff()
        {
            if (!m_creature.IsUnderMyControl)
            {
                return;
            }
            m_creature.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.SkillEnd, 0, true, (byte)m_attack.OptionGroup);
            OptionGroupCategory category = OptionTypeHelper.GetOptionGroupCategory(m_attack.OptionGroup);
            m_creature.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.SkillEndCategory, 0, true, (byte)category);
        }

        void AdjustAttackCamera()
        {
            // A camera attachment takes precedence over a camera animation; coop-only attachments
            // are skipped outside Coop and EliteRaid.
            if (!m_creature.CanCameraAttach()) return;

            if (m_attack.UseCameraAttach)
            {
                if (m_attack.CameraAttachCondition == AttackTable.CameraAttachCondition.CombatTypeCoop)
                {
                    if (Engine.Instance.CombatType != CombatType.Coop && Engine.Instance.CombatType != CombatType.EliteRaid) return;
                }
                m_cameraAttachment = new CameraAttachmentForAttack(m_creature);
                m_cameraAttachment.StartAnimation(m_attack.CameraAttachInfo);
            }
            else if(m_attack.UseCameraAnimation && Engine.Instance.SkipSkillCamera == false)
            {
                m_cameraAnimation = true;
                m_creature.SetCameraAnimation(m_attack.CameraAnimation, m_attack.CameraFadeTime, m_attack.CameraFadeTime);
            }
        }

        /// <summary>
        /// Each unlock helper nulls its handle after releasing it, so a second call does nothing;
        /// EndHit and End both call the per-hit ones.
        /// </summary>
        void UnlockInvincibleHit()
        {
            if (m_invincibleHandleHit != null)
            {
                m_creature.UnlockInvincible(m_invincibleHandleHit);
                m_invincibleHandleHit = null;
            }
        }

        void UnlockAbsoluteInvincibleHit()
        {
            if (m_absoluteInvincibleHandleHit != null)
            {
                m_creature.UnlockAbsoluteInvincible(m_absoluteInvincibleHandleHit);
                m_absoluteInvincibleHandleHit = null;
            }
        }

        void UnlockInvincible()
        {
            if (m_invincibleHandle != null)
            {
                m_creature.UnlockInvincible(m_invincibleHandle);
                m_invincibleHandle = null;
            }
        }

        void UnlockAbsoluteInvincible()
        {
            if (m_absoluteInvincibleHandle != null)
            {
                m_creature.UnlockAbsoluteInvincible(m_absoluteInvincibleHandle);
                m_absoluteInvincibleHandle = null;
            }
        }

        public bool IsNormalAttack
        {
            get
            {
                return m_attackType == AttackType.Normal;
            }
        }

        void SendAttackStartPacket()
        {
            // NetID.Invalid is sent when there is no target.
            NetID impactTargetID = Util.IsNull(m_target)
                ? NetID.Invalid
                : m_target.NetID;
            // Carries the sequencer's current hit index, the dash decision, the seed and whether
            // the hit teleports. These match the constructor's hitIndex, dashForAttack,
            // dashTimeForAttack and randomSeed parameters.
            AttackStartPacket packet = new AttackStartPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY, m_creature.MoveRequested, m_attackType, m_skillIndex, m_creature.AttackSequencer.HitIndex,
                impactTargetID, m_dashForAttack, m_dashTimeForAttack,  m_hit.ControlType == AttackTable.ControlType.Teleport, m_randomSeed);
            

            m_creature.SendPacket(packet);
        }

        public void Update()
        {
            if (m_finished) return;

            // Example: AttackSpeed 1.2 with AnimationSpeedRate 0.5 gives speed 0.6, so a 0.016 s
            // frame advances both timers by 0.0096 s.
            m_creature.AnimationSpeed = m_creature.Stat.AttackSpeed.Float * m_attack.AnimationSpeedRate;

            float speed = m_creature.AnimationSpeed;
            float deltaTime = Engine.Instance.DeltaTime * speed;

            m_attackElapsedTime += deltaTime;
            m_hitElapsedTime += deltaTime;

            if (m_afterImageGenerator != null) m_afterImageGenerator.Update();
            if (m_breakGuardAfterImageGenerator != null) m_breakGuardAfterImageGenerator.Update();
            if (m_dashAfterImageGenerator != null) m_dashAfterImageGenerator.Update();

            // Movement runs before ProcessHit, so a hit that ends this frame has already moved;
            // hiding and camera pinning then see the updated timers.
            ProcessControlType(deltaTime);
            ProcessHit(deltaTime);
            ProcessHide();
            ProcessPinCameraTarget();
            ProcessBeamDealBar();

            // Cleared after ProcessHit has used it, which limits NextFrameDontStop to one frame.
            m_nextFrameDontStop = false;

            // While a detach hit has run, the remaining cooldown shown for the button is replaced
            // each frame by the value interpolated from elapsed detach time.
            if (m_creature.CooltimeManager != null && m_detachEventHitElapsedTime > 0)
            {
                m_creature.CooltimeManager.ChangeLeftCoolTime(m_buttonType, CalculateDetachCooltime());
            }
        }

        private void ProcessBeamDealBar()
        {
            var combatHud = Engine.Instance.UIContainer.CombatHUDScene;

            // Once the detach is over the central bar is hidden on every frame until the hit ends.
            if (m_detachOver)
            {
                if (combatHud != null) combatHud.SetCentrallProgressBar(false, 0);
                return;
            }

            if (m_detachOver == false && m_detachEventHitElapsedTime > 0 && m_creature.IsMySelf)
            {
                // The bar shows time left. Example: MaxDetachTime 4 with 1 s elapsed gives 1 - 1/4
                // = 0.75.
                if (combatHud != null) combatHud.SetCentrallProgressBar(true, 1.0f - m_detachEventHitElapsedTime / m_hit.MaxDetachTime);
            }
        }

        private void ProcessPinCameraTarget()
        {
            if (m_attack.PinCameraTarget == false) return;

            // The window is half-open, [start, end), measured on the attack-wide scaled timer.
            bool inRange = m_attack.PinCameraTargetStartTime <= m_attackElapsedTime && m_attack.PinCameraTargetEndTime > m_attackElapsedTime;

            if (inRange)
            {
                // While inside the window the camera follows the "__BOTTOM__" bone at stand
                // height; End returns it to "__ROOT__".
                m_creature.SetCameraTargetBone("__BOTTOM__", m_creature.StandCameraHeight, 0.2F, 0, 0);
            }
        }

        void ProcessHide()
        {
            // Hides the body and shadow while the hit timer is inside any [HideStartTime,
            // HideEndTime) window; otherwise it releases this state's hide request on every frame.
            if (m_hit.HideTimes.Length == 0) return;

            for (int i = 0; i < m_hit.HideTimes.Length; i++)
            {
                var hideTime = m_hit.HideTimes[i];

                if (hideTime.HideStartTime <= m_hitElapsedTime && hideTime.HideEndTime > m_hitElapsedTime)
                {
                    m_creature.Hide(CreatureHide.BodyAndShadow, CreatureHidePriority.ByAttack);
                    return;
                }
            }

            m_creature.Hide(CreatureHide.None, CreatureHidePriority.ByAttack);
        }

        void ProcessDashForAttack(float deltaTime)
        {
            // Clearing m_dashForAttack stops a dash already in progress.
            if(!m_dashForAttack)
            {
                m_isDashingForAttack = false;
            }
            if (!m_isDashingForAttack) return;

            m_remainDashTime -= deltaTime;
            Vector2 dir = CommonMath.RotateToVec2(m_creature.RotationY);
            dir.Normalize();
            // Example: a dash time of 0.5 s at DashSpeed 12 moves the creature 6 units along its
            // facing, in per-frame steps.
            Vector2 delta = dir * m_hit.DashSpeed * deltaTime;
            m_creature.Push(delta);

            if (m_remainDashTime <= 0)
            {
                m_isDashingForAttack = false;
            }
        }

        void ProcessHit(float deltaTime)
        {
            // Counts up for every kind of hit, and StartHit zeroes it, so MaxWaitEventTime is
            // measured per hit.
            m_elapsedWaitEventTime += deltaTime;

            ProcessDashForAttack(deltaTime);

            if (m_deal != null)
            {
                m_deal.Update();
            }

            if (m_elapsedWaitEventTime > MaxWaitEventTime)
            {
                m_waitOver = true;
            }

            // A WaitEvent hit stays here while a waiting target is set. It loops the hit animation
            // until the wait is over, then ends the hit, and it skips all later checks this frame.
            if (m_hit.WaitEvent && m_creature.WaitingAttackingTarget != null)
            {
                if (m_waitOver)
                {
                    EndHit();
                }
                else
                {
                    if (m_creature.IsAnimationOver)
                    {
                        m_creature.PlayAnimation(m_hit.AnimationName, true, 0f, true, 0f, false);
                    }
                }
                return;
            }
            else
            {
                // Checked before this frame's time is added, so the end comes at least one frame
                // after MaxDetachTime is reached. Example: MinDetachTime 1 and MaxDetachTime 3 end
                // on the first frame where 3 s had already passed.
                if (m_detachEventHitElapsedTime >= m_hit.MaxDetachTime && m_hit.DetachEvent) m_detachOver = true;

                if(m_hit.DetachEvent)
                {
                    m_detachEventHitElapsedTime += deltaTime;
                    // NotifyDetachOver can end the detach earlier, but the hit still lasts at
                    // least MinDetachTime.
                    if (m_detachOver && m_detachEventHitElapsedTime >= m_hit.MinDetachTime)
                    {
                        EndHit();
                    }
                    return;
                }
                else
                {
                    // After the return animation the hit ends when the animation is over, or right
                    // away when NextFrameDontStop was called.
                    if (m_isReturning)
                    {
                        if (m_nextFrameDontStop || m_creature.IsAnimationOver)
                        {
                            WhenAnimationTotallyOver();
                        }
                    }
                    else if (m_creature.IsAnimationOver)
                    {
                        // The return animation plays only if no continuation was requested this
                        // frame, the hit has one, and the sequencer's hit index has reached the
                        // remaining combo count; otherwise the hit ends at once.
                        if (!m_nextFrameDontStop && !string.IsNullOrEmpty(m_hit.ReturnAnimation) && m_creature.AttackSequencer.HitIndex >= m_comboCount)
                        {
                            m_isReturning = true;
                            m_creature.PlayAnimation(m_hit.ReturnAnimation, true, 0f, true, 0f, false);
                            // Restarts the combo-check timer so input during the return animation
                            // can still chain.
                            m_creature.AttackSequencer.InitComboCheckRemainTime();
                        }
                        else
                        {
                            WhenAnimationTotallyOver();
                        }
                    }
                }
            }

            // Reached only on the normal path, because waiting and detach hits return earlier.
            if (m_creature.StateCancelable)
            {
                m_priority = StatePriority.StateCancelable;
            }
        }

        void WhenAnimationTotallyOver()
        {
            // Creatures not under local control finish here without looping or reporting the hit
            // end to the sequencer; only locally controlled ones decide whether to loop.
            if (!m_creature.IsUnderMyControl)
            {
                m_finished = true;
            }
            else if (CanLoop())
            {
                StartHit();
            }
            else
            {
                EndHit();
            }
        }

        bool CanLoop()
        {
            // A loop needs the hit's Loop flag and continued skill input. For the local player
            // with a charge-based cooldown, zero charges left also stops it.
            if (m_hit.Loop == false) return false;

            if (m_creature.IsContinueSkill(m_skillIndex) == false) return false;   

            if (m_creature.IsMySelf && m_creature.CooltimeManager.CheckUseCoolTime(m_buttonType) && m_creature.CooltimeManager.GetAvailableCount(m_buttonType) == 0) return false;

            return true;
        }

        void SendAttackSyncPacket()
        {
            // Sends when the move request flips. Otherwise it sends only if more than 0.25 s
            // passed since the last rotation send and the input turned by over 1 degree.
            if (HasToSend == false) return;

            if (m_backupMoveRequested != m_creature.MoveRequested)
            {
                DoSendPacket();
            }
            else if (CheckPacketSentTime() && CheckChangedRotation())
            {
                // Only rotation-driven sends restart the 0.25 s spacing; a move-request change is
                // sent whatever the spacing.
                m_packetSentTime = Time.unscaledTime;
                DoSendPacket();
            }
        }

        bool CheckPacketSentTime()
        {
            return Time.unscaledTime - m_packetSentTime > 0.25F;
        }

        bool CheckChangedRotation()
        {
            float deltaAngle = Mathf.DeltaAngle(m_backupInputRotation, m_creature.InputRotationY);
            return Mathf.Abs(deltaAngle) > 1.0F;
        }

        void DoSendPacket()
        {
            // While the creature is not moving, its actual facing is sent instead of stale input,
            // and stored as the new comparison value.
            float inputRotationY = m_creature.InputRotationY;
            if (!m_creature.MoveRequested)
            {
                inputRotationY = m_creature.RotationY;
            }
            m_backupInputRotation = inputRotationY;
            m_backupMoveRequested = m_creature.MoveRequested;

            AttackSyncPacket packet = new AttackSyncPacket(m_creature.NetID, m_creature.Position, inputRotationY, m_creature.MoveRequested);

            m_creature.SendPacket(packet);
        }

        bool HasToSend
        {
            get
            {
                // Nothing is sent when the engine has no sync target or when another client
                // controls the creature.
                if (Engine.Instance.HasToSync == SyncTo.None) return false;
                if (m_creature.IsUnderMyControl == false) return false;

                return true;
            }
        }

        /// <summary>
        /// Ends the current hit and decides what follows. With continueNextHit false, used by
        /// ContinueNextHit, pending deals are flushed and no next hit is started here.
        /// </summary>
        void EndHit(bool continueNextHit = true)
        {
            if (m_creature.PatternBulletScript != null)
            {
                m_creature.PatternBulletScript.CurrentBulletIndex = 0;
            }

            if (m_deal != null && continueNextHit == false)
                m_deal.FlushDeals();
            if (m_hit.WaitEvent)
            {
                m_creature.WaitingAttackingTarget = null;
            }

            m_endHitCalled = true;

            // The sequencer decides whether the combo may go on; NextFrameDontStop overrides a
            // false answer.
            bool canContinue = m_creature.AttackSequencer.HitEnd(m_hit.StopComboOnEndTime, m_normalAttackDontStopToEnd);

            m_creature.Hide(CreatureHide.None, CreatureHidePriority.ByAttack);
            
            if (m_nextFrameDontStop)
            {
                canContinue = true;
            }

            // Per-hit invincibility ends with the hit, while the attack-wide locks stay until End.
            UnlockInvincibleHit();
            UnlockAbsoluteInvincibleHit();

            m_creature.OnHitEnd(m_skillIndex);
           
            m_creature.CanChangeRaidTarget = true;
               
            // A finish reserved by the previous hit's StopNext option wins over every other rule.
            if (m_reserveFinish)
            {
                m_finished = true;
                return;
            }

            // StopWhen options finish now; StopNext options let one more hit play and finish at
            // its end. Example: StopNextWhenNoHit after a miss still starts the next hit, then
            // that hit's EndHit finishes.
            switch (m_hit.HitEndOption)
            {
                case HitEndOption.StopWhenNoHit:
                    if (IsHit == false)
                    {
                        m_finished = true;
                        return;
                    }
                    break;

                case HitEndOption.StopWhenHit:
                    if (IsHit)
                    {
                        m_finished = true;
                        return;
                    }
                    break;

                case HitEndOption.StopNextWhenNoHit:
                    if (IsHit == false)
                    {
                        m_reserveFinish = true;
                    }
                    break;

                case HitEndOption.StopNextWhenHit:
                    if (IsHit)
                    {
                        m_reserveFinish = true;
                    }
                    break;
            }            

            // The older per-hit flag applies after HitEndOption and can still finish the state.
            if (m_hit.StopWhenNoHit && IsHit == false)
            {
                m_finished = true;
                return;
            }

            // Queued combo hits force continuation. Example: m_comboCount 0 after StartHit's
            // decrement with HitEnd false finishes the state.
            if (m_comboCount > 0 || canContinue)
            {
                if (continueNextHit)
                {
                    StartHit();
                }
            }
            else
            {
                m_finished = true;
            }
        }

        public void End()
        {
            // Releases everything Start and the hits acquired and resets the creature's attack
            // flags. It must run once when the state leaves, whatever way it ended.
            m_creature.CurrentAttackNullifyInvincible = false;
            m_creature.CurrentAttackNonInvincibleRadius = 0;
            if (m_alwaysAnimationHandle != null)
            {
                m_creature.UnLockAlwaysAnimation(m_alwaysAnimationHandle);
                m_alwaysAnimationHandle = null;
            }
            if (m_coverMatHandle != null)
            {
                m_coverMatHandle.Destroy();
                m_coverMatHandle = null;
            }
            if(m_effectHandle !=null)
            {
                m_effectHandle.Destroy();
                m_effectHandle = null;
            }
            UnlockInvincible();
            UnlockInvincibleHit();
            UnlockAbsoluteInvincible();
            UnlockAbsoluteInvincibleHit();
            m_creature.DamageRateFromOtherPlayerWhenInvincible = 0;
            m_creature.AnimationSpeed = 1;
            m_creature.EnableAvoidance(true);
            m_creature.IsAttacking = false;
            m_creature.Hide(CreatureHide.None, CreatureHidePriority.ByAttack);
            // Trails are reset so the next state starts without leftover streaks.
            foreach (var item in m_creature.TrailDrawers.Values)
            {
                item.Reset();
            }
            if (m_cameraAttachment != null) m_cameraAttachment.StopAnimation();
            if (m_cameraAnimation)
            {
                if(m_camAniHandle !=null)
                    m_creature.StopCameraAnimation(m_camAniHandle);
            }

            m_creature.OnAttackEnd(m_skillIndex, m_buttonType, m_attack.Priority);

            // Root motion is resumed for whatever state comes next.
            m_creature.PlayRootMotion();

            if (m_attack.KeepComboValidTime)
            {
                m_creature.AttackSequencer.RestartComboValidCheck();
            }

            // When the state ends in the middle of a hit, the sequencer still receives a HitEnd,
            // with both flags false.
            if (m_endHitCalled == false)
            {
                m_creature.AttackSequencer.HitEnd(false, false);
            }

            m_creature.OptionManager.End();

            m_creature.SetCameraTargetBone("__ROOT__", 0, 0.2F, 0, 0);
            // On-skill buffs for this option group are removed before the skill-end buffs are
            // applied.
            m_creature.OptionBuffContainer.StealBuffFrom(OptionBuff.ApplyCondition.OnSkill, (int)(byte)m_attack.OptionGroup);
            EndSkillOptionBuff();

            if(m_showTargetWarningEffectHandle != null)
            {
                m_showTargetWarningEffectHandle.Destroy();
                m_showTargetWarningEffectHandle = null;
            }
            m_creature.DisableMonsterWay();
            m_creature.WaitingAttackingTarget = null;
            RevertUIButton();

            m_creature.BuffAttributeMask = BuffAttribute.None;
            m_creature.SkipFpsCamera = false;

            // After a detach hit the cooldown starts from the interpolated value with the table's
            // final cooltime passed as the maximum; otherwise the button's normal cooldown starts.
            if (m_creature.CooltimeManager != null)
            {
                if (m_detachEventHitElapsedTime > 0)
                {
                    m_creature.CooltimeManager.StartSkillCooling(m_buttonType, CalculateDetachCooltime(), GetMaxDetachCooltime());
                }
                else
                {
                    m_creature.CooltimeManager.StartSkillCooling(m_buttonType);
                }
            }


            if (m_creature.IsMySelf)
            {
                var combatHud = Engine.Instance.UIContainer.CombatHUDScene;

                if (combatHud != null) combatHud.SetCentrallProgressBar(false, 0);
            }
        }

        /// <summary>
        /// The loop leaves the Cooltime of the table's last entry, or 0 for an empty table.
        /// </summary>
        private float GetMaxDetachCooltime()
        {
            float maxCooltime = 0;

            foreach (var item in m_detachSkillCooltimes)
            {
                maxCooltime = item.Cooltime;
            }

            return maxCooltime;
        }

        /// <summary>
        /// Piecewise-linear lookup over the table. Example with (0,10),(2,20),(4,30): elapsed 3
        /// lies in [2,4), giving 20 + (1/2)·10 = 25. Elapsed 5 or below the first Time falls
        /// through to the last entry, 30; an empty table gives 0.
        /// </summary>
        private float CalculateDetachCooltime()
        {
            float result = 0;

            for (int i = 0; i < m_detachSkillCooltimes.Length; i++)
            {
                if (i == m_detachSkillCooltimes.Length -1)
                {
                    return m_detachSkillCooltimes[i].Cooltime;
                }

                if (m_detachSkillCooltimes[i].Time <= m_detachEventHitElapsedTime && m_detachSkillCooltimes[i+1].Time > m_detachEventHitElapsedTime)
                {
                    float timeDif =  m_detachEventHitElapsedTime - m_detachSkillCooltimes[i].Time;
                    float timetera = timeDif / (m_detachSkillCooltimes[i+1].Time - m_detachSkillCooltimes[i].Time);
                    float cooltimeDeta = m_detachSkillCooltimes[i+1].Cooltime - m_detachSkillCooltimes[i].Cooltime;
                    result = timetera * cooltimeDeta + m_detachSkillCooltimes[i].Cooltime;
                    break;
                }
            }

            return result;
        }
        public int Priority
        {
            get { return (int)m_priority; }
        }

        public bool Finished
        {
            get { return m_finished; }
        }
        #endregion

        /// <summary>
        /// 노멀공격끝나도 동작취소가 안되고 남아있는 상태에서 다음 스테이트가 진행되도록 함.
        /// </summary>
        public void NormalAttackDontStopToEnd()
        {
            // Passed to AttackSequencer.HitEnd as its second argument each time a hit ends.
            m_normalAttackDontStopToEnd = true;
        }

        void StartHit()
        {
            // Per-hit counters and flags are reset before the bounds check, so an out-of-range
            // index still leaves a clean state.
            m_isReturning = false;
            --m_comboCount;
            int hitIndex = m_creature.AttackSequencer.HitIndex;
            m_hitCount = 0;
            m_killCount = 0;
            m_elapsedWaitEventTime = 0;
            m_creature.CurrentHitIndex = hitIndex;
            m_endHitCalled = false;

            // Running past the last hit, directly or by skipping sealed hits, finishes the state.
            if (hitIndex >= m_attack.Hits.Length)
            {
                m_finished = true;
                return;
            }

            m_creature.ClearPausePerHitCount();

            m_hit = m_attack.Hits[hitIndex];

            // Computed before rotation, dash and push set-up, since all of them measure distance
            // against the widened spacing.
            AdjustMinSpacing();

           
            // The detach table is replaced only when this hit defines a detach time; otherwise the
            // previous hit's table stays.
            if(m_hit.MaxDetachTime > 0)
            {
                m_maxDetachTime = m_hit.MaxDetachTime;
                m_detachSkillCooltimes = m_hit.DetachSkillCooltimes;
            }


            // A hit for a different seal attribute is skipped by advancing the sequencer and
            // recursing. Consecutive skipped hits recurse once each until a match or the end of
            // the table.
            if (m_hit.UseSealAttribute && m_sealAttribute != m_hit.SealAttribute)
            {
                m_creature.AttackSequencer.HitIndex++;
                StartHit();
                return;
            }

            // Only locally controlled creatures search for targets and rotate; other creatures
            // only prepare push destinations from the target they were given.
            if (m_creature.IsUnderMyControl)
            {
                SetHitRotation();

                m_dashForAttack = CheckDashForAttackPossible(out m_dashTimeForAttack);
            }
            else
            {
                SetHitRotationOtherCreature();
            }

            // Groggy skills ask the deal processor for groggy help.
            bool needGroggyHelper = 
                m_creature.ButtonMapping.GroggyDown == m_skillIndex ||
                m_creature.ButtonMapping.Groggy == m_skillIndex ||
                m_creature.ButtonMapping.Groggy2 == m_skillIndex;

            CreatureScript targetCreature = m_target as CreatureScript;

            // The target is passed only when it is a CreatureScript; other targets pass null.
            m_deal = new DealProcessor(m_creature, m_attack.Priority, m_attack.NullifyTargetInvincible,
                m_attack.GetDamageAdjustPercent(), m_hit, targetCreature, needGroggyHelper, m_attack.NotAvoidedMiss);

            DisposeAfterImageGenerators();

            m_afterImageGenerator = new AfterImageGenerator(m_creature, m_hit.AfterImages);

            // Trails that allow it are reset first, then only bones this creature has a drawer for
            // are started with this hit's timing.
            foreach (var item in m_creature.TrailDrawers.Values)
            {
                item.TryReset();
            }
            foreach (var item in m_hit.TrailTargets)
            {
                if (m_creature.TrailDrawers.ContainsKey(item.m_bone))
                {
                    m_creature.TrailDrawers[item.m_bone].Start(item.m_trailStartTime, item.m_trailEndTime, item.m_linkNext);
                }
            }

            m_hitElapsedTime = 0;
            // Run at once with the zeroed timer, so a hide window starting at 0 takes effect on
            // the hit's first frame.
            ProcessHide();

            CreateBreakOrIgnoreGuardAfterImage();

            NotifyAttackStartToTarget();

            // The dash starts after targeting and spacing are settled, since its duration came
            // from that distance.
            if (m_dashForAttack)
            {
                DoDashForAttack();
            }

            m_creature.PlayRootMotion();

            m_creature.PlayAnimation(m_hit.AnimationName, m_hit.CrossfadeAnimation, m_hit.CanCancelAfter, true, 0f, false);

            // Always-type slows fire at hit start, at SlowStart; the WhenHit and WhenKill types
            // fire later from OnHit.
            if (m_creature.IsMySelf && m_hit.Slow == AttackTable.HitSlow.Always)
            {
                Slow(m_hit.SlowStart);
            }

            StartCameraAnimation();

            if (m_hit.CommandSkill)
            {
                if (m_buttonType == CombatButtonType.Guard)
                {
                    m_creature.SetEnableCommandSkill(CommandSkillType.Guard);
                }
                else
                {
                    m_creature.SetEnableCommandSkill(CommandSkillType.Normal);
                }
            }

            m_creature.EnableAvoidance(!m_hit.DisableAvoidance);

            switch (m_hit.SpecialHit)
            {
                case AttackTable.SpecialHit.SelfDestroy:
                    var selfDestroy = m_creature.GetSelfDestroyScript();
                    if (selfDestroy != null)
                    {
                        selfDestroy.SelfDestroy();
                    }
                    break;

                case AttackTable.SpecialHit.GiveBirth:
                    var giveBirth = m_creature.GetGiveBirthScript();
                    if (giveBirth != null)
                    {
                        giveBirth.GiveBirth(m_hit.GiveBirthIndex);
                    }
                    break;
            }

            m_creature.CallSpecificAttackBeforeHit();

            // Any previous hit's lock is released before taking a new one, so consecutive
            // invincible hits keep exactly one handle.
            if(m_hit.Invincible)
            {
                UnlockInvincibleHit();
                m_invincibleHandleHit = m_creature.LockInvincible(float.MaxValue);
            }
            if (m_hit.AbsoluteInvincible)
            {
                UnlockAbsoluteInvincibleHit();
                m_absoluteInvincibleHandleHit = m_creature.LockAbsoluteInvincible();
            }

            if (m_hit.HasRandomSeed) // 히트별로 랜덤시드쓰는지 결정해야함. 비내리는 준비자세. 
            {
                if (m_creature.IsUnderMyControl) // 공격자 가 언더마이컨트롤일때는 랜덤시드 생성해줘야함.
                {
                    // Example: a raw HP of 1234 gives seed 34; the value is copied into every deal
                    // of this hit.
                    m_randomSeed = m_creature.Hp.RawValue%100;// 랜덤시드란 0~99
                }
                foreach (var deal in m_hit.Deals)
                {
                    deal.RandomSeed = m_randomSeed;
                }
            }

            if (m_hit.CanNotChangeRaidTarget)
            {
                m_creature.CanChangeRaidTarget = false;
            }

            // Sent after all set-up, so the packet carries the rotation, hit index, dash and seed
            // this hit actually uses.
            SendAttackStartPacket();

            ShowHideTargetWarningEffect(m_target);

            m_creature.OnHitStart(m_skillIndex);
        }

        void AdjustMinSpacing()
        {
            // Example: MinSpacing 1.5 and a target m_adjustMinSpacing of 0.5 give 2.0, but only
            // when the current button is Action.
            m_fixedMinSpacing = m_hit.MinSpacing;
            if (!Util.IsNull(m_target))
            {
                CreatureScript monster = m_target as CreatureScript;
                if (monster != null && m_creature.CurrentCombatButton == CombatButtonType.Action)
                    m_fixedMinSpacing += monster.m_adjustMinSpacing;
            }
        }

        void NotifyAttackStartToTarget()
        {
            // Without a target it picks the first enemy within attack range plus 1.5. Only monster
            // creatures are warned.
            ITarget target = m_target;

            if (Util.IsNull(target))
            {
                List<ITarget> result = TargetFinder.GetEnemiesInRange(m_creature, m_attack.Range + 1.5F);
                if (result.Count > 0)
                {
                    target = result[0];
                }
            }

            if (Util.IsNull(target)) return;

            if (target.CreatureType != CreatureType.Monster) return;

            CreatureScript targetCreature = target as CreatureScript;
            if (targetCreature == null)
            {
                return;
            }

            // Guard-breaking hits that also disable counterattacks warn the target with
            // guardBreakable true after GuardDestoryAttackAvoidDelay, instead of at deal time.
            bool breakable = AttackTable.WhenEnemyGuardHelper.IsGuardBreakable(m_hit.WhenEnemyGuard) && m_hit.DisableCounterAttack;

            if (breakable)
            {
                // destroy
                if (targetCreature.Activate == false) return;

                targetCreature.StartCoroutine(TargetOnAttackDetected(target, true, m_hit.GuardDestoryAttackAvoidDelay));
                return;
            }

            if (m_hit.Deals.Length == 0)
            {
                return;
            }

            var dealObj = m_hit.Deals[0].DealType;

            if (dealObj == null)
            {
                return;
            }

            var dealScript = dealObj.GetComponent<DealDefineScript>();
            if (dealScript == null) return;

            // The warning lands 0.01 s before the first deal. Explosions add both their delays;
            // example: deal time 0.4, explosion delay 0.3 and damage delay 0.1 give 0.79. Other
            // deal types send no warning.
            float t = m_hit.Deals[0].Time - 0.01F;
            switch (dealScript.m_dealType)
            {
                case DealDefineScript.DealType.Melee:
                case DealDefineScript.DealType.MeleeArea:
                    break;

                case DealDefineScript.DealType.Explosion:
                case DealDefineScript.DealType.ExplosionGrowing:
                    {
                        t += dealScript.m_explosionDelay + dealScript.m_explosionDamageDelay;
                        break;
                    }

                default: return;
            }

            // The coroutine runs on the target, so an inactive target cannot start it.
            if (targetCreature.Activate == false) return;   

            targetCreature.StartCoroutine(TargetOnAttackDetected(target, false, t));
        }

        /// <summary>
        /// Waits in scaled game time, then reports the attack to the target. It runs on the
        /// target's behaviour and is not stopped by this state ending.
        /// </summary>
        IEnumerator TargetOnAttackDetected(ITarget target, bool guardBreakable, float delay)
        {
            yield return new WaitForSeconds(delay);
            target.OnAttackDetected(m_creature, guardBreakable);
        }

        void DisposeAfterImageGenerators()
        {
            if (m_afterImageGenerator != null)
            {
                m_afterImageGenerator.Dispose();
                m_afterImageGenerator = null;
            }
            if (m_dashAfterImageGenerator != null)
            {
                m_dashAfterImageGenerator.Dispose();
                m_dashAfterImageGenerator = null;
            }
            if (m_breakGuardAfterImageGenerator != null)
            {
                m_breakGuardAfterImageGenerator.Dispose();
                m_breakGuardAfterImageGenerator = null;
            }
        }

        /// <summary>
        /// Adds the shared guard-break or ignore-guard after images for hits that affect guards,
        /// unless the hit disables trails.
        /// </summary>
        void CreateBreakOrIgnoreGuardAfterImage()
        {
            if (m_hit.TrailDisable) return;

            switch (m_hit.WhenEnemyGuard)
            {
                case AttackTable.WhenEnemyGuard.IgnoreGuard:
                    m_breakGuardAfterImageGenerator = new AfterImageGenerator(m_creature, Engine.Instance.DataManager.m_ignoreGuardAfterImages);
                    break;

                case AttackTable.WhenEnemyGuard.BreakGuard:
                    m_breakGuardAfterImageGenerator = new AfterImageGenerator(m_creature, Engine.Instance.DataManager.m_breakGuardAfterImages);
                    break;
            }
        }

        bool CheckDashForAttackPossible(out float dashTime)
        {
            // Dash needs the hit flag, a target, and a gap (distance minus spacing) no larger than
            // MaxDistancDashForAttack. Example: distance 8, spacing 2 and DashSpeed 12 give a
            // 6-unit gap and a 0.5 s dash.
            dashTime = 0;
            if(m_hit.DashForAttack == false)
            {
                return false;
            }

            if(Util.IsNull(m_target))
            {
                return false;
            }

            float distance = CommonMath.GetDistance(m_creature, m_target) - m_fixedMinSpacing;
            if(distance > m_hit.MaxDistancDashForAttack)
            {
                return false;
            }

            dashTime = distance / m_hit.DashSpeed;

            return true;
        }

        void DoDashForAttack()
        {
            m_isDashingForAttack = true;
            // The dash after image is created only when the shared data has any entries.
            m_remainDashTime = m_dashTimeForAttack;

            if (Engine.Instance.DataManager.m_dashAfterImages != null && Engine.Instance.DataManager.m_dashAfterImages.Length > 0)
            {
                m_dashAfterImageGenerator = new AfterImageGenerator(m_creature, Engine.Instance.DataManager.m_dashAfterImages);
            }
        }

        void StartCameraAnimation()
        {
            // The handle is kept so End can stop this animation.
            if (m_hit.UseCameraAnimation)
            {
                m_camAniHandle = m_creature.SetCameraAnimation(m_hit.CameraAnimation, m_hit.CameraFadeTime, m_hit.CameraFadeTime);
                m_cameraAnimation = true;
            }
        }

        /// <summary>
        /// hit 판정전에 바로슬로우 한 번 하고, 그 후 WhenHit, WhenKill 타입에 따라 2번 슬로우.
        /// </summary>
        void Slow(float start)
        {
            // Only the local player's creature slows the game.
            if (!m_creature.IsMySelf) return;
            Engine.Instance.Slow(start, m_hit.SlowScale, m_hit.SlowDuration, m_hit.SlowFadeoutTime);
        }

        void ProcessControlType(float deltaTime)
        {
            switch (m_hit.ControlType)
            {
                // Input turns the creature toward the stick direction, capped per frame. Example:
                // ControlSpeed 360, a 0.02 s frame and speed 1 allow 7.2 degrees; InverseRotateY
                // aims the opposite way.
                case AttackTable.ControlType.RotateByInput:
                    if (m_creature.MoveRequested)
                    {
                        float delta = Engine.Instance.DeltaTime * m_hit.ControlSpeed * m_creature.AnimationSpeed;
                        float dest = m_creature.InputRotationY;
                        if (m_hit.InverseRotateY)
                        {
                            dest += 180;
                        }
                        m_creature.RotationY = Mathf.MoveTowardsAngle(m_creature.RotationY, dest, delta);
                    }
                    // Each input-driven control type reports its changes through the rate-limited
                    // sync.
                    SendAttackSyncPacket();
                    break;
                case AttackTable.ControlType.RotateByInputToEnemyInBigGroup:
                    if (m_creature.MoveRequested)
                    {
                        float delta = Engine.Instance.DeltaTime * m_hit.ControlSpeed * m_creature.AnimationSpeed;
                        float dest = m_creature.InputRotationY;
                        if (m_hit.InverseRotateY)
                        {
                            dest += 180;
                        }
                        m_creature.RotationY = Mathf.MoveTowardsAngle(m_creature.RotationY, dest, delta);
                    }
                    else
                    {
                        // Without input the creature turns toward the enemy the finder picks
                        // within TargetSearchRange, and that enemy becomes the target.
                        ITarget target = TargetFinder.GetEnemyInBigGroup(m_creature, m_hit.TargetSearchRange);
                        float delta = Engine.Instance.DeltaTime * m_hit.ControlSpeed * m_creature.AnimationSpeed;
                        if (Util.IsNull(target) == false)
                        {
                            float rotationY = CommonMath.GetRotationY(m_creature, target);
                            m_creature.RotationY = Mathf.MoveTowardsAngle(m_creature.RotationY, rotationY, delta);

                            m_target = target;
                        }
                    }
                    SendAttackSyncPacket();
                    break;
                // Pushes along the input direction at ControlSpeed, scaled by attack speed, and
                // optionally faces that way.
                case AttackTable.ControlType.PushByInput:
                    if (m_creature.MoveRequested)
                    {
                        Vector2 dir = CommonMath.RotateToVec2(m_creature.InputRotationY);
                        dir.Normalize();
                        Vector2 delta = dir * m_hit.ControlSpeed * deltaTime;
                        m_creature.Push(delta);

                        if (m_hit.RotateWhenPush)
                        {
                            m_creature.RotationY = m_creature.InputRotationY;
                        }
                    }
                    SendAttackSyncPacket();
                    break;
                case AttackTable.ControlType.PushToTarget:
                case AttackTable.ControlType.FindTargetAndPush:
                    // Follows the live target position every frame until the phase is Done; losing
                    // the target ends the push.
                    if (m_pushPhase != PushPhase.Done)
                    {
                        if (Util.IsNull(m_target))
                        {
                            m_pushPhase = PushPhase.Done;
                            break;
                        }

                        CreatureScript targetCreature;
                        float distance, rotationY;
                        // The collider variant casts the target to CreatureScript and aims at its
                        // collider centre, so it expects a creature target.
                        if (m_hit.CheckDistanceWithCollider)
                        {
                            targetCreature = (CreatureScript)m_target;
                            distance = CommonMath.GetDistanceWithCollider(m_creature, targetCreature);
                            rotationY = CommonMath.GetRotationY(m_creature.Position, targetCreature.Collider.bounds.center);
                        }
                        else
                        {
                            targetCreature = null;
                            distance = CommonMath.GetDistance(m_creature, m_target);
                            rotationY = CommonMath.GetRotationY(m_creature, m_target);
                        }

                        if (m_hit.RotateWhenPush)
                        {
                            m_creature.RotationY = rotationY;
                        }

                        if (IsPushDone(distance)) // 미체크 중복체크. 최대 1회 더 체크.
                        {
                            m_pushPhase = PushPhase.Done;
                        }
                        else
                        {
                            // Pulling pushes directly away from the target until the spacing is
                            // exceeded.
                            if (m_pushPhase == PushPhase.Pulling)
                            {
                                rotationY += 180;
                            }

                            Vector2 dir = CommonMath.RotateToVec2(rotationY);
                            dir.Normalize();
                            Vector2 delta = dir * m_hit.ControlSpeed * deltaTime;
                            m_creature.Push(delta);
                        }

                        m_preToTargetDistance = distance;
                    }
                    break;
                case AttackTable.ControlType.PushToTargetPosition:
                case AttackTable.ControlType.PushToFrontTargetPosition:
                    // Without a target the creature moves forward and still runs the push phase
                    // toward the stored destination.
                    if (Util.IsNull(m_target))
                    {
                        ProcessPushFront(deltaTime);
                    }

                    ProcessPushPhase(deltaTime);
                    break;
                case AttackTable.ControlType.PushToMemorizedPosition:
                    if (m_pushPhase != PushPhase.Done)
                    {
                        ProcessPushPhase(deltaTime);
                    }
                    break;
                case AttackTable.ControlType.PushToTargetBackPosition:
                // These push toward the destination stored at hit start; IsPushDoneByDistance
                // keeps them still once Done.
                case AttackTable.ControlType.PushToSkillingPushDestination:
                    ProcessPushPhase(deltaTime);
                    break;
                case AttackTable.ControlType.PushFront:
                    ProcessPushFront(deltaTime);
                    break;
            }
        }

        private void ProcessPushFront(float deltaTime)
        {
            var dir = CommonMath.RotateToVec2(m_creature.RotationY);
            dir.Normalize();
            Vector2 delta = dir * m_hit.ControlSpeed * deltaTime;

            m_creature.Push(delta);
        }

        /// <summary>
        /// Latches Done the first time the distance check passes, so later frames skip pushing.
        /// </summary>
        bool IsPushDoneByDistance(float distance)
        {
            if (m_pushPhase == PushPhase.Done)
            {
                return true;
            }

            if (IsPushDone(distance))
            {
                m_pushPhase = PushPhase.Done;
                return true;
            }

            return false;
        }

        void ProcessPushPhase(float deltaTime)
        {
            float distance = (m_creature.Position - m_pushToTargetPosition).magnitude;

            if (IsPushDoneByDistance(distance) == false)
            {
                // The facing is set before Pulling adds 180, so the creature keeps facing the
                // point while it backs away.
                float rotationY = CommonMath.GetRotationY(m_creature.Position, m_pushToTargetPosition);

                if (m_hit.RotateWhenPush)
                {
                    m_creature.RotationY = rotationY;
                }

                if (m_pushPhase == PushPhase.Pulling)
                {
                    rotationY += 180;
                }

                Vector2 dir = CommonMath.RotateToVec2(rotationY);
                dir.Normalize();
                Vector2 delta = dir * m_hit.ControlSpeed * deltaTime;
                m_creature.Push(delta);
            }

            m_preToTargetDistance = distance;
        }

        void ProcessPushPhase3D(float deltaTime)
        {
            float distance = (m_creature.Position - m_pushToTargetPosition).magnitude;

            if (IsPushDoneByDistance(distance) == false)
            {
                Vector3 dir3 = m_pushToTargetPosition - m_creature.Position;
                dir3.Normalize();
                Vector3 delta3 = dir3 * m_hit.ControlSpeed * deltaTime;
                m_creature.Push((Vector2)delta3);
            }

            m_preToTargetDistance = distance;
        }

        /// <summary>
        /// Pushing is done below the spacing and Pulling above it. Example with spacing 2: pushing
        /// from 5 stops once the distance drops below 2.
        /// </summary>
        bool IsPushDone(float distance)
        {
            if (m_pushPhase == PushPhase.Done) return true;
            if (m_pushPhase == PushPhase.Pushing)
            {
                bool done = distance < m_fixedMinSpacing;
                return done;
            }
            else
            {
                return distance > m_fixedMinSpacing;
            }
        }

        void SetPushToSkillingPushDestination()
        {
            // Uses the first object tagged "SkillingPushDestination"; without one, no push
            // happens.
            GameObject pushDestObj = GameObject.FindGameObjectWithTag("SkillingPushDestination");
            if (pushDestObj == null)
            {
                m_pushPhase = PushPhase.Done;
                return;
            }

            m_pushToTargetPosition = pushDestObj.transform.position;
            m_creature.RotationY = pushDestObj.transform.rotation.y;
            SetPushPhase(m_pushToTargetPosition);
        }

        void SetTeleport()
        {
            // MultiplyVector turns the local offset into a world direction without translation;
            // only its x and z are applied.
            Vector3 pos = m_creature.Transform.localToWorldMatrix.MultiplyVector(m_hit.TeleportOffset);
            m_creature.Push(new Vector2(pos.x, pos.z));
        }

        /// <summary>
        /// Set-up for creatures not under local control: only push destinations are computed from
        /// the given target, with no target search.
        /// </summary>
        void SetHitRotationOtherCreature()
        {
            switch (m_hit.ControlType)
            {
                case AttackTable.ControlType.PushToTargetPosition:
                case AttackTable.ControlType.PushToFrontTargetPosition:
                    if (Util.IsNull(m_target))
                    {
                        m_pushPhase = PushPhase.Done;
                        break;
                    }

                    m_pushToTargetPosition = m_target.Position;
                    SetPushPhase(m_pushToTargetPosition);
                    break;
                case AttackTable.ControlType.PushToTargetBackPosition:
                    if (Util.IsNull(m_target))
                    {
                        m_pushPhase = PushPhase.Done;
                        break;
                    }

                    float rotationY = CommonMath.GetRotationY(m_creature, m_target);
                    Vector3 dir3 = CommonMath.RotateToVec3(rotationY);

                    // The destination lies 2 units beyond the target on the line from the
                    // creature. Example: creature at the origin and target at (0,0,5) give
                    // (0,0,7).
                    m_pushToTargetPosition = m_target.Position + dir3.normalized * 2;
                    SetPushPhase(m_pushToTargetPosition);
                    break;
                case AttackTable.ControlType.PushToSkillingPushDestination:
                    SetPushToSkillingPushDestination();
                    break;
                case AttackTable.ControlType.PushToTarget:
                    SetPushPhase();
                    break;
                case AttackTable.ControlType.PushToMemorizedPosition:
                    Vector3 memorizedTarget = m_creature.SkillTargetPosition;
                    float memorizedDistance = CommonMath.GetDistance(m_creature.Position, memorizedTarget);
                    // A destination at the creature's own position gives no push.
                    if (memorizedDistance < float.Epsilon)
                    {
                        m_pushPhase = PushPhase.Done;
                        break;
                    }

                    m_pushToTargetPosition = memorizedTarget;
                    SetPushPhase(m_pushToTargetPosition);
                    break;
            }
        }

        /// <summary>
        /// Set-up for creatures under local control at hit start: picks or keeps a target, faces it
        /// or the input, and prepares push or teleport destinations according to the hit's control
        /// type.
        /// </summary>
        void SetHitRotation()
        {
            switch (m_hit.ControlType)
            {
                case AttackTable.ControlType.InitialRotateByInput:
                    if (m_creature.MoveRequested)
                    {
                        m_creature.RotationY = m_creature.InputRotationY;
                    }
                    else
                    {
                        // Without input the creature turns to the nearest fitting enemy; with
                        // input it faces the input directly.
                        RotateToNearTarget(m_hit.TargetSearchRange);
                    }
                    break;
                case AttackTable.ControlType.RotateByInputInterpolationTarget:
                    if (m_creature.MoveRequested)
                    {
                        RotateToInterplationTarget(m_hit.ControlSpeed);
                    }
                    else
                    {
                        RotateToNearTarget(m_hit.TargetSearchRange);
                    }
                    break;
                case AttackTable.ControlType.RotateToNearTarget:
                    RotateToNearTarget(m_hit.TargetSearchRange);
                    break;
                case AttackTable.ControlType.PushToTarget:
                    SetPushPhase();
                    break;
                case AttackTable.ControlType.FindTargetAndPush:
                    if (Util.IsNull(m_target))
                        SetNearTarget();
                    SetPushPhase();
                    break;
                case AttackTable.ControlType.PushToTargetPosition:
                    if (Util.IsNull(m_target))
                        SetNearTarget();
                    if (Util.IsNull(m_target))
                    {
                        m_pushPhase = PushPhase.Done;
                        break;
                    }
                    m_pushToTargetPosition = m_target.Position;
                    SetPushPhase(m_pushToTargetPosition);
                    break;
                case AttackTable.ControlType.PushToFrontTargetPosition:
                    // Bosses in search range take precedence as the front target.
                    SetNearTargetPriorBoss();
                    if (Util.IsNull(m_target))
                    {
                        m_pushPhase = PushPhase.Done;
                        break;
                    }
                    m_pushToTargetPosition = m_target.Position;
                    SetPushPhase(m_pushToTargetPosition);
                    break;
                case AttackTable.ControlType.PushToMemorizedPosition:
                    Vector3 target = m_creature.SkillTargetPosition;
                    float distance = CommonMath.GetDistance(m_creature.Position, target);
                    if (distance < float.Epsilon)
                    {
                        m_pushPhase = PushPhase.Done;
                        break;
                    }

                    m_pushToTargetPosition = target;
                    SetPushPhase(m_pushToTargetPosition);
                    break;
                case AttackTable.ControlType.PushToTargetBackPosition:
                    if (Util.IsNull(m_target))
                        SetNearTarget();
                    if (Util.IsNull(m_target))
                    {
                        m_pushPhase = PushPhase.Done;
                        break;
                    }

                    {
                        float rotationY = CommonMath.GetRotationY(m_creature, m_target);
                        Vector3 dir3 = CommonMath.RotateToVec3(rotationY);

                        m_pushToTargetPosition = m_target.Position + dir3.normalized * 2;
                        SetPushPhase(m_pushToTargetPosition);
                    }
                    break;
                case AttackTable.ControlType.RotateDelta:
                    bool isRotated = false;
                    // With the smart option and no enemy within the forward check, it tries a
                    // target with RotationY + 180 as the angle offset before falling back to the
                    // fixed turn.
                    if (m_attack.SmartRotateDelta)
                    {
                        List<ITarget> results = TargetFinder.GetEnemiesInAngle(m_creature, m_hit.ControlSpeed, 4, 6F);
                        if (results.Count == 0)
                        {
                            isRotated = RotateToNearTarget(m_creature.RotationY + 180);
                        }
                    }

                    if (isRotated == false)
                        m_creature.RotationY += m_hit.ControlSpeed;
                    break;
                case AttackTable.ControlType.RotateToEnemyInBigGroup:
                    ITarget target2 = TargetFinder.GetEnemyInBigGroup(m_creature, m_hit.TargetSearchRange);

                    if (Util.IsNull(target2))
                    {
                        if (m_attack.SmartRotateDelta)
                            m_creature.RotationY += m_hit.ControlSpeed;
                    }
                    else
                    {
                        float rotationY = CommonMath.GetRotationY(m_creature, target2);

                        m_creature.RotationY = rotationY;
                        m_target = target2;
                    }
                    break;
                case AttackTable.ControlType.PushToSkillingPushDestination:
                    SetPushToSkillingPushDestination();
                    break;
                case AttackTable.ControlType.WorldRotation:
                    // ControlSpeed is used as an absolute yaw here, not a speed.
                    m_creature.RotationY = m_hit.ControlSpeed;
                    break;
                case AttackTable.ControlType.Teleport:
                    SetTeleport();
                    break;
                case AttackTable.ControlType.TeleportToTarget:
                    // A missing or dead target is replaced first; without any target the creature
                    // does not move.
                    if (Util.IsNull(m_target) || m_target.IsDead)
                        SetNearTarget();

                    if (!Util.IsNull(m_target))
                    {
                        float rotationToTarget = CommonMath.GetRotationY(m_creature, m_target);
                        SetTeleportToTarget(rotationToTarget);
                    }
                    break;
                case AttackTable.ControlType.TeleportAroundTarget:
                    if (Util.IsNull(m_target) || m_target.IsDead)
                        SetNearTarget();

                    if (!Util.IsNull(m_target))
                    {
                        // The approach angle is the start facing plus WorldRotation, so it does
                        // not depend on where the target stands.
                        SetTeleportToTarget(m_startRotateY + m_hit.WorldRotation);
                    }
                    break;
            }
        }

        private void SetTeleportToTarget(float rotationY)
        {            
            if (!Util.IsNull(m_target))
            {
                Vector3 dir = CommonMath.RotateToVec3(rotationY);
                dir.Normalize();
                // The creature lands m_fixedMinSpacing short of the target along the given angle.
                // Example: target at (10,0,0), angle toward +x, spacing 2 gives (8,0,0) before the
                // nav mesh check; it then faces the target.
                dir *= m_fixedMinSpacing;

                Vector3 targetPos = m_target.Position - dir;

                // nav mesh 위의 위치인지 검사.
                targetPos = m_creature.GetValidPosition(targetPos);
                    
                Vector3 delta = targetPos - m_creature.Position;

                m_creature.Push(new Vector2(delta.x, delta.z));

                float rotationY2 = CommonMath.GetRotationY(m_creature, m_target);
                m_creature.RotationY = rotationY2;
            }
        }

        /// <summary>
        /// Starts Pushing when farther than the spacing and Pulling otherwise. Example: spacing 2
        /// at distance 1.2 pulls the creature away until past 2.
        /// </summary>
        void SetPushPhase()
        {
            if (Util.IsNull(m_target))
            {
                m_pushPhase = PushPhase.Done;
                return;
            }

            float distance = CommonMath.GetDistance(m_creature, m_target);

            if (distance > m_fixedMinSpacing)
            {
                m_preToTargetDistance = float.MaxValue;
                m_pushPhase = PushPhase.Pushing;                
            }
            else
            {
                m_pushPhase = PushPhase.Pulling;
            }
        }

        /// <summary>
        /// Same choice as the target overload, measured to a fixed destination point.
        /// </summary>
        void SetPushPhase(Vector3 pushToTargetPosition)
        {
            float distance = CommonMath.GetDistance(m_creature.Position, pushToTargetPosition);

            if (distance > m_fixedMinSpacing)
            {
                m_preToTargetDistance = float.MaxValue;
                m_pushPhase = PushPhase.Pushing;
            }
            else
            {
                m_pushPhase = PushPhase.Pulling;
            }
        }

        /// <summary>
        /// Returns true whenever a target exists after the search; that can be the previous target
        /// if nothing new was found.
        /// </summary>
        bool RotateToNearTarget(float angleOffset = 0)
        {
            SetNearTarget(angleOffset);

            if (!Util.IsNull(m_target))
            {
                m_creature.RotationY = CommonMath.GetRotationY(m_creature, m_target);
                return true;
            }
            return false;
        }

        void RotateToInterplationTarget(float angleRange)
        {            
            // A counter keeps a target that is alive and not falling.
            if (m_attackType == AttackType.Counter)
            {
                if (!Util.IsNull(m_target) && m_target.IsDead == false && m_target.IsFalling == false)
                {
                    return;
                }
            }

            // Searches within angleRange of the input direction, first at attack range, then at
            // TargetSearchRange; without a find the creature faces the input.
            ITarget target = TargetFinder.GetEnemyInAngle(m_creature, m_creature.InputRotationY, 0, angleRange, m_attack.Range);

            if (Util.IsNull(target))
            {
                target = TargetFinder.GetEnemyInAngle(m_creature, m_creature.InputRotationY, 0, angleRange, m_hit.TargetSearchRange);
            }

            if (Util.IsNull(target))
            {
                m_creature.RotationY = m_creature.InputRotationY;
            }
            else
            {
                m_target = target;
                m_creature.RotationY = CommonMath.GetRotationY(m_creature, m_target);
            }
        }

        void SetNearTarget(float angleOffset = 0)
        {
            if (CheckSetTargetCondition()) return;

            SetTarget(angleOffset);
        }

        void SetNearTargetPriorBoss()
        {
            if (CheckSetTargetCondition()) return;

            ITarget boss = TargetFinder.GetEnemy(m_creature, m_hit.TargetSearchRange, m_target);
            if (!Util.IsNull(boss) && CreatureTypeHelper.IsBoss(boss.CreatureType))
            {
                m_target = boss;
            }
            else
            {
                SetTarget(0);
            }
        }

        /// <summary>
        /// True means a counter keeps its current live target, so the near-target searches are
        /// skipped.
        /// </summary>
        bool CheckSetTargetCondition()
        {
            if (m_attackType == AttackType.Counter)
            {
                if (!Util.IsNull(m_target) && m_target.IsDead == false && m_target.IsFalling == false)
                {
                    return true;
                }
            }

            return false;
        }

        void SetTarget(float angleOffset)
        {
            // Fallbacks: 90-degree cone at attack range, the same cone at search range, then any
            // enemy in search range. A failed search keeps the old target.
            ITarget target = TargetFinder.GetEnemyInAngle(m_creature, m_creature.RotationY, angleOffset, 90, m_attack.Range);

            if (Util.IsNull(target))
            {
                target = TargetFinder.GetEnemyInAngle(m_creature, m_creature.RotationY, angleOffset, 90, m_hit.TargetSearchRange);
            }

            if (Util.IsNull(target))
            {
                target = TargetFinder.GetEnemy(m_creature, m_hit.TargetSearchRange, m_target);
            }

            if (!Util.IsNull(target))
            {
                m_target = target;
            }
        }

        public void CancelCombo()
        {
            // Only normal attacks, those with skill index -1, drop their queued combo hits.
            if (m_skillIndex != -1) return;

            m_comboCount = 0;
        }

        public bool CanWarp
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Folds a follow-up request for the same non-normal attack and skill into this running
        /// state instead of replacing it. The current hit ends without starting another; the
        /// sequencer jumps to the request's hit, adopts its target and seed, and starts that hit.
        /// </summary>
        public bool ContinueNextHit(AttackState nextAttack)
        {
            if (m_attackType == AttackType.Normal) return false;
            if (m_attackType != nextAttack.m_attackType) return false;
            if (m_skillIndex != nextAttack.m_skillIndex) return false;

            EndHit(false);
            m_finished = false;
            m_creature.AttackSequencer.HitIndex = nextAttack.m_hitIndex;
            m_target = nextAttack.Target;
            m_randomSeed = nextAttack.m_randomSeed;
            StartHit();
            return true;
        }

        public ITarget Target
        {
            get
            {
                return m_target;
            }
        }

        public void OnHit(bool targetDeadNow)
        {
            // Example with SlowCounting 3: only the third kill or hit of this hit triggers the
            // slow; with 0 every one does.
            if (targetDeadNow)
            {
                ++m_killCount;

                if (IsSlowWithKill())
                {
                    Slow(0);
                }
            }
            else
            {
                ++m_hitCount;

                if (IsSlowWithHit())
                {
                    Slow(0);
                }
            }
        }

        bool IsHit
        {
            get
            {                
                // True once this hit has landed or killed anything.
                return m_killCount > 0 || m_hitCount > 0;
            }
        }

        bool IsSlowWithKill()
        {
            if (m_hit.Slow != AttackTable.HitSlow.WhenKill) return false;
            if (m_hit.SlowCounting > 0)
            {
                return m_hit.SlowCounting == m_killCount;
            }
            else
            {
                return true;
            }
        }

        bool IsSlowWithHit()
        {
            if (m_hit.Slow != AttackTable.HitSlow.WhenHit) return false;
            if (m_hit.SlowCounting > 0)
            {
                return m_hit.SlowCounting == m_hitCount;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The waiting hit ends on the next ProcessHit, but the HUD is restored immediately.
        /// </summary>
        public void NotifyWaitOver()
        {
            m_waitOver = true;
            RevertUIButton();
        }

        /// <summary>
        /// Ends the detach early; ProcessHit still waits for MinDetachTime before ending the hit.
        /// </summary>
        public void NotifyDetachOver()
        {
            m_detachOver = true;
        }

        void RevertUIButton()
        {
            // Restores only what Start hid, and only once; both NotifyWaitOver and End call it.
            if (m_uiDirty)
            {
                m_uiDirty = false;

                var combatHud = Engine.Instance.UIContainer.CombatHUDScene;
                if (combatHud != null)
                {
                    combatHud.SetButtonVisible(CombatButtonType.Skill1, true);
                    combatHud.SetButtonVisible(CombatButtonType.Skill2, true);
                    combatHud.SetButtonVisible(CombatButtonType.Guard, true);
                    combatHud.SetButtonVisible(CombatButtonType.Command, true);
                    combatHud.SetButtonVisible(CombatButtonType.Action, true);
                    
                    if (Engine.Instance.IsBattleTagType)
                    {
                        combatHud.SetButtonVisible(CombatButtonType.TagStrike, true);

                        combatHud.IsTagGroggy(false);
                    }

                    combatHud.NormalButtonEffectState(false);
                    Engine.Instance.UIContainer.KillNotice();
                }
            }
        }

        /// <summary>
        /// Lets the next frame's hit end continue instead of finishing, and skips the return
        /// animation.
        /// </summary>
        public void NextFrameDontStop()
        {
            m_nextFrameDontStop = true;
        }
    }
}
