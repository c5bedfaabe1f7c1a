/*
 * Runs a creature's state machine. Requests for movement, attacks, hit reactions, riding and
 * scripted acting each build a state object and pass it to SetNextState, which filters by priority
 * and keeps one pending state. Update first runs the current state, then does one of three things:
 * it swaps in the pending state, falls back to the shared stand state when the current one
 * finishes, or takes a reserved state while the current state has priority zero. Each swap through
 * TryChangeState ends the old state, advances the cross-fade countdown and starts the new one, and
 * the caller then reports the new type to the creature. ForceSkill, ForceSetNextState,
 * ForceNullState and Destroy replace the current state directly and skip the priority test.
 */
using System;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;

public class CreatureStateManager
{
    /// <summary>
    /// The creature that every state is built for; states receive it in their constructors, and the
    /// manager reads its control, riding and groggy flags.
    /// </summary>
    protected readonly CreatureScript m_creature;
    /// <summary>
    /// A single stand state, created once and reused. Stand reconfigures it (rotation, was-run),
    /// and Update falls back to it whenever the current state finishes with nothing pending.
    /// </summary>
    protected readonly CreatureStates.StandState m_defaultState;
    /// <summary>
    /// Holds at most one pending state. SetNextState fills it, and the next Update or
    /// TryChangeNextState consumes it. It is cleared whether or not the swap succeeded.
    /// </summary>
    private CreatureStates.ICreatureState m_nextState;
    /// <summary>
    /// The running state. Most members read its Type or Priority without a null check, so it is
    /// expected to hold a state at all times, with NullState when idle.
    /// </summary>
    protected CreatureStates.ICreatureState m_state;
    /// <summary>
    /// A state set aside until Update finds nothing pending and the current state unfinished at
    /// priority zero. It survives failed attempts and is cleared only when it is taken.
    /// </summary>
    private CreatureStates.ICreatureState m_reservedState;
    /// <summary>
    /// Set to 2 by NextStateCrossFadeOff and lowered on each state end; reaching zero turns the
    /// creature's cross-fade off once. Zero means no countdown is running.
    /// </summary>
    private int m_crossFadeOffCountDown;

    /// <summary>
    /// Without a start state the manager begins in NullState, not in the stand state. The shared
    /// stand state is entered only after the current state finishes with nothing pending.
    /// </summary>
    public CreatureStateManager(CreatureScript creature, CreatureStates.ICreatureState startState = null)
    {
        m_creature = creature;
        m_defaultState = new CreatureStates.StandState(creature, null);

        // 지정된 시작 상태가 있으면 그걸로 시작.
        if (startState != null)
            m_state = startState;
        else
            m_state = new CreatureStates.NullState();
    }

    public CreatureStateType CurrentStateType { get { return m_state.Type; } }
    /// <summary>
    /// Affects only the shared stand state, and only while the current type is Stand; in any other
    /// state the call does nothing.
    /// </summary>
    public void NoCameraTargetInterpolateWhenStand()
    {
        if (CurrentState.Type == CreatureStateType.Stand)
            m_defaultState.NoCameraTargetInterpolate();
    }
    public bool CanWarp { get { return m_state.CanWarp; } }
    public CreatureStates.ICreatureState CurrentState { get { return m_state; } }

    /// <summary>
    /// Wraps the single animation name in a one-element array and forwards to the array overload
    /// with looping turned off.
    /// </summary>
    public void Acting(string cutSceneAnimation, bool forceLifeTime, float lifeTime, ITarget transformTarget, float moveSpeedPerSec, bool pinRotation, float pinRotationAngle, bool restoreTransform, Turn navAgentStateOnActing, Turn navAgentStateOnEnd, bool ignoreOldActing,
        bool haltUserControl = false, bool haltBattle = false, bool noDamage = false, bool stopQuake = false, bool characterMarkEnable = true, bool characterSpeechBubbleEnable = true, bool enableAvodiance = true, bool animationCrossFade = true, bool hideEternalEffect = false, Action onEnd = null, bool pinCameraTarget = false,
        CreatureStates.StatePriority statePriority = CreatureStates.StatePriority.Extra)
    {
        Acting(new string[] { cutSceneAnimation }, forceLifeTime, lifeTime, transformTarget, moveSpeedPerSec, pinRotation, pinRotationAngle, restoreTransform, navAgentStateOnActing, navAgentStateOnEnd, ignoreOldActing,
            haltUserControl, haltBattle, noDamage, stopQuake, characterMarkEnable, characterSpeechBubbleEnable, enableAvodiance, animationCrossFade, hideEternalEffect, onEnd, pinCameraTarget, false, statePriority);
    }

    public void Acting(string[] cutSceneAnimations, bool forceLifeTime, float lifeTime, ITarget transformTarget, float moveSpeedPerSec, bool pinRotation, float pinRotationAngle, bool restoreTransform, Turn navAgentStateOnActing, Turn navAgentStateOnEnd, bool ignoreOldActing,
        bool haltUserControl = false, bool haltBattle = false, bool noDamage = false, bool stopQuake = false, bool characterMarkEnable = true, bool characterSpeechBubbleEnable = true, bool enableAvodiance = true, bool animationCrossFade = true, bool hideEternalEffect = false, Action onEnd = null,  bool pinCameraTarget = false,
        bool isActingAnimationLoop = false, CreatureStates.StatePriority statePriority = CreatureStates.StatePriority.Extra)
    {
        // While already acting, a lower-priority pending state is dropped. The new acting is then
        // queued only when ignoreOldActing is true; otherwise the running acting continues
        // untouched.
        if (m_state.Type == CreatureStateType.Acting && ClearNextStateIfOverridable())
        {
            if (!ignoreOldActing)
                return;
        }
        var nextState = new CreatureStates.ActingState(m_creature, cutSceneAnimations, forceLifeTime, lifeTime, transformTarget, moveSpeedPerSec, pinRotation,
            pinRotationAngle, restoreTransform, navAgentStateOnActing, navAgentStateOnEnd, haltUserControl, haltBattle, noDamage, stopQuake,
            characterMarkEnable, characterSpeechBubbleEnable, enableAvodiance, animationCrossFade, hideEternalEffect, onEnd, pinCameraTarget, isActingAnimationLoop, statePriority);
        SetNextState(nextState);
    }

    /// <summary>
    /// In this reservation form all optional flags are fixed: no control or battle halt, marks,
    /// bubbles, avoidance and cross-fade on, no end callback, no loop. The state goes to the
    /// reserved slot, not the pending one.
    /// </summary>
    public void ReserveActing(string[] cutSceneAnimation, bool forceLifeTime, float lifeTime, ITarget transformTarget, float moveSpeedPerSec, bool pinRotation, float pinRotationAngle, bool restoreTransform,
        Turn navAgentStateOnActing, Turn navAgentStateOnEnd, bool ignoreOldActing, bool pinCameraTarget, CreatureStates.StatePriority statePriority)
    {
        var nextState = new CreatureStates.ActingState(m_creature, cutSceneAnimation, forceLifeTime, lifeTime, transformTarget, moveSpeedPerSec, pinRotation,
            pinRotationAngle, restoreTransform, navAgentStateOnActing, navAgentStateOnEnd, false, false, false, false, true, true, true, true, false, null, pinCameraTarget, false, statePriority);
        ReserveNextState(nextState);
    }

    public void InTheAir(float lifeTime, CreatureScript attacker, float height, DefeatType defeatType, GroggyType groggyType)
    {
        // Repeated launches while already in the air do not restart the state; the call only drops
        // a lower-priority pending state.
        if (m_state.Type == CreatureStateType.InTheAir && ClearNextStateIfOverridable())
            return;
        var nextState = new CreatureStates.InTheAirState(m_creature, attacker, lifeTime, height, defeatType, groggyType);
        SetNextState(nextState);
    }

    public void ElectricShock(CreatureScript originCreature, CreatureScript attacker, int depth)
    {
        if (m_state.Type == CreatureStateType.ElectricShock && ClearNextStateIfOverridable())
            return;
        var nextState = new CreatureStates.ElectricShockState(m_creature, originCreature, attacker, depth, true);
        SetNextState(nextState);
    }

    public void ElectricShock(CreatureScript originCreature, float maintainTime)
    {
        // Uses the same guard as the other overload, so a shock that is already running is never
        // replaced by a new one.
        if (m_state.Type == CreatureStateType.ElectricShock && ClearNextStateIfOverridable())
            return;
        var nextState = new CreatureStates.ElectricShockState(m_creature, maintainTime);
        SetNextState(nextState);
    }

    /// <summary>
    /// Covers both places a shock may sit: a running shock is told to end itself, and a queued one
    /// is discarded so it cannot start on the next Update.
    /// </summary>
    public void ElectricShockEnd()
    {
        if (m_state.Type == CreatureStateType.ElectricShock)
            ((CreatureStates.ElectricShockState)m_state).EndElectricShock();
        if (m_nextState != null && m_nextState.Type == CreatureStateType.ElectricShock)
            m_nextState = null;
    }

    public void Activicon(ActiviconState animationState)
    {
        // Builds an acting state from an activicon animation state. Unlike Acting, it never
        // replaces an acting state that is already running.
        if (m_state.Type == CreatureStateType.Acting && ClearNextStateIfOverridable())
            return;
        var nextState = new CreatureStates.ActingState(m_creature, animationState);
        SetNextState(nextState);
    }

    public void Spawn(Vector3 position, float rotationY, AttackTable.Deal[] deals, Action onSpawnEnd, bool doNotSendPacket, bool spawnStandAnimation = false)
    {
        var nextState = new CreatureStates.SpawnState(m_creature, position, rotationY, deals, onSpawnEnd, doNotSendPacket, spawnStandAnimation);
        SetNextState(nextState);
        // Update runs at once, so the spawn state can swap in within this call instead of on the
        // next frame. Update runs the current state's own Update once more before swapping.
        Update();
    }

    public void ClimbingSpawn(Vector3 position, float rotationY, AttackTable.Deal[] deals, Action onSpawnEnd)
    {
        var nextState = new CreatureStates.ClimbingSpawnState(m_creature, position, rotationY, deals, onSpawnEnd);
        SetNextState(nextState);
        Update();
    }

    public void Stand(float? rotationY)
    {
        // A pending state with priority above zero wins over a stand request, so the request is
        // ignored entirely.
        if (m_nextState != null && m_nextState.Priority > 0)
            return;
        // The shared stand state is configured before the already-standing check. A repeated Stand
        // therefore still changes its rotation and was-run flag, even when no transition is
        // queued.
        m_defaultState.SetRotationY(rotationY);
        if (m_creature.IsUnderMyControl)
        {
            // Only the locally controlled creature records whether it was running, taken from the
            // move state it is leaving. A weapon change counts as running; any other state counts
            // as not running.
            bool wasRun = false;
            if (CurrentStateType == CreatureStateType.MoveDirection)
            {
                var currentState = (CreatureStates.MoveDirectionState)m_state;
                wasRun = currentState.IsRun();
            }
            else if (CurrentStateType == CreatureStateType.MoveToPosition)
            {
                var currentState = (CreatureStates.MoveToPositionState)m_state;
                wasRun = currentState.IsRun();
            }
            else if (CurrentStateType == CreatureStateType.ChangeWeapon)
            {
                wasRun = true;
            }
            m_defaultState.SetWasRun(wasRun);
        }
        if (m_state.Type == CreatureStateType.Stand && ClearNextStateIfOverridable())
            return;
        SetNextState(m_defaultState);
    }

    public void MoveDirection(bool isRun)
    {
        // Same gate as Stand: a positive-priority pending state blocks movement requests.
        if (m_nextState != null && m_nextState.Priority > 0)
            return;
        // A move with the same run flag is not restarted. Switching between walking and running
        // falls through and queues a fresh state.
        if (m_state.Type == CreatureStateType.MoveDirection)
        {
            var oldState = (CreatureStates.MoveDirectionState)m_state;
            if (oldState.IsRun() == isRun)
            {
                if (ClearNextStateIfOverridable())
                    return;
            }
        }
        var nextState = new CreatureStates.MoveDirectionState(m_creature, isRun);
        SetNextState(nextState);
    }

    public void ReserveMoveDirection(bool isRun)
    {
        // The reserved move waits in the reserved slot and replaces an existing reservation of
        // equal or lower priority.
        var reserveState = new CreatureStates.MoveDirectionState(m_creature, isRun);
        ReserveNextState(reserveState);
    }

    public void MoveToPosition(Vector3 destination, bool isRun, Action onEnd)
    {
        // The request is ignored while a positive-priority state is pending, or while the current
        // positive-priority state is still running.
        if (m_nextState != null && m_nextState.Priority > 0)
            return;
        if (m_state.Priority > 0 && !m_state.Finished)
            return;

        if (m_state.Type == CreatureStateType.MoveToPosition)
        {
            var oldState = (CreatureStates.MoveToPositionState)m_state;
            // With the same run mode, the running move is retargeted instead of replaced. A new
            // path is built only when the destination moved more than 0.5 units. Example: (0,0,0)
            // to (0.3,0,0.4) is exactly 0.5 and is ignored. The method returns in every case, and
            // the new onEnd is stored only when the move is retargeted.
            if (oldState.IsRun() == isRun)
            {
                float destDiff = (oldState.Destination - destination).magnitude;
                if (destDiff > 0.5f)
                {
                    var tempPathDriver = new PathDriver(m_creature);
                    tempPathDriver.CalculatePath(destination);
                    if (!tempPathDriver.IsFinished())
                        oldState.SetDestination(tempPathDriver, destination, onEnd);
                }
                return;
            }
        }

        var pathDriver = new PathDriver(m_creature);
        pathDriver.CalculatePath(destination);
        // If the path reports finished right after calculation, no path state is created. Beyond
        // 0.5 units the creature turns toward the destination and moves straight with a
        // MoveDirection state. onEnd is invoked at once either way, before any movement happens.
        if (pathDriver.IsFinished())
        {
            float dist = CommonMath.GetDistance(m_creature.Position, destination);
            if (dist > 0.5f)
            {
                m_creature.InputRotationY = CommonMath.GetRotationY(m_creature.Position, destination);
                var nextState = new CreatureStates.MoveDirectionState(m_creature, isRun);
                SetNextState(nextState);
            }

            if (onEnd != null)
                onEnd();
        }
        else
        {
            var nextState = new CreatureStates.MoveToPositionState(m_creature, pathDriver, destination, isRun, onEnd);
            SetNextState(nextState);
        }
    }

    public void ReserveMoveToPosition(Vector3 destination, bool isRun, Action onEnd)
    {
        var pathDriver = new PathDriver(m_creature);
        pathDriver.CalculatePath(destination);
        // When the path is already finished nothing is reserved and onEnd is never called, unlike
        // MoveToPosition.
        if (pathDriver.IsFinished())
        {
            return;
        }
        var reserveState = new CreatureStates.MoveToPositionState(m_creature, pathDriver, destination, isRun, onEnd);
        ReserveNextState(reserveState);
    }

    /// <summary>
    /// Drops the pending state only if it ranks below the running one. This implementation always
    /// returns true, so every "already in state X &amp;&amp; ClearNextStateIfOverridable()" check
    /// exits early. An override that returns false lets the caller go on to queue a new state.
    /// </summary>
    protected virtual bool ClearNextStateIfOverridable()
    {
        if (m_nextState != null && m_nextState.Priority < m_state.Priority)
            m_nextState = null;
        return true;
    }

    public bool Attack(AttackTable.Attack attackInfo, int comboCount = 0, int hitIndex = -1, ITarget target = null, bool dashForAttack = false, float dashTimeForAttack = 0)
    {
        // A local creature already in a normal attack extends that attack and reports success
        // without queuing anything. In that case the combo count and the other arguments have no
        // effect.
        if (m_creature.IsUnderMyControl && CurrentStateType == CreatureStateType.Attack)
        {
            var attackState = CurrentState as CreatureStates.AttackState;
            if (attackState != null && attackState.IsNormalAttack)
            {
                attackState.NextFrameDontStop();
                return true;
            }
        }

        // Normal attacks pass -1 as the skill index.
        var nextState = new CreatureStates.AttackState(m_creature, attackInfo, AttackType.Normal, CombatButtonType.NormalAttack, comboCount, target, -1, hitIndex, dashForAttack, dashTimeForAttack);
        return SetNextState(nextState);
    }

    public bool Skill(AttackTable.Attack attackInfo, int skillIndex, CombatButtonType buttonType, int hitIndex, ITarget target, bool dashForAttack, float dashTimeForAttack, int randomSeed)
    {
        // The avoid skill is refused outright while avoidance is disabled, before any state is
        // built.
        if (skillIndex == m_creature.ButtonMapping.AvoidSkill && m_creature.DisableAvoid)
            return false;

        var nextState = new CreatureStates.AttackState(m_creature, attackInfo, AttackType.Skill, buttonType, 0, target, skillIndex, hitIndex, dashForAttack, dashTimeForAttack, randomSeed);
        return SetNextState(nextState);
    }

    public void ReserveSkill(AttackTable.Attack attackInfo, int skillIndex, CombatButtonType buttonType, int hitIndex, ITarget target, bool dashForAttack, float dashTimeForAttack)
    {
        var nextState = new CreatureStates.AttackState(m_creature, attackInfo, AttackType.Skill, buttonType, 0, target, skillIndex, hitIndex, dashForAttack, dashTimeForAttack);
        ReserveNextState(nextState);
    }

    public void ForceSkill(AttackTable.Attack attackInfo, int skillIndex, AttackType attackType, CombatButtonType buttonType, int hitIndex, ITarget target, bool dashForAttack, float dashTimeForAttack)
    {
        // Bypasses SetNextState and the priority test: the current state ends and the attack
        // starts within this call. The pending slot stays as it is and CallStateChange is not
        // raised, so a pending state can still take over on the next Update if its priority
        // allows.
        var nextState = new CreatureStates.AttackState(m_creature, attackInfo, attackType, buttonType, 0, target, skillIndex, hitIndex, dashForAttack, dashTimeForAttack);
        StateEnd();
        m_state = nextState;
        m_state.Start();
    }

    public bool CounterAttack(CreatureScript attacker, AttackTable.Attack attackInfo, int hitIndex, bool dashForAttack, float dashTimeForAttack)
    {
        // Counter attacks are tagged with the Guard button, target the attacker and use -1 as the
        // skill index.
        var nextState = new CreatureStates.AttackState(m_creature, attackInfo, AttackType.Counter, CombatButtonType.Guard, 0, attacker, -1, hitIndex, dashForAttack, dashTimeForAttack);
        return SetNextState(nextState);
    }

    public void GuardStart()
    {
        var nextState = new CreatureStates.GuardState(m_creature);
        SetNextState(nextState);
        // The guard is applied at once instead of waiting for Update. If SetNextState refused the
        // guard, the state that was already pending is tried here instead.
        TryChangeNextState();
    }

    protected virtual void TryChangeNextState()
    {
        // Applies the pending slot immediately, clears it whether or not the swap happened, and
        // reports a real change to the creature.
        var stateChanged = TryChangeState(m_nextState);
        m_nextState = null;
        if (stateChanged)
            m_creature.CallStateChange(m_state.Type);
    }

    public void GuardEnd()
    {
        // Cancels a queued guard before it starts, then asks a running guard to end itself.
        if (m_nextState != null && m_nextState.Type == CreatureStateType.Guard)
            m_nextState = null;
        if (CurrentStateType == CreatureStateType.Guard)
            ((CreatureStates.GuardState)m_state).GuardEnd();
    }

    public void Blocked(float rotationY)
    {
        var nextState = new CreatureStates.BlockedState(m_creature, rotationY);
        SetNextState(nextState);
    }

    public bool Blocking(CreatureScript attacker, float rotationY, bool disableCounterAttack)
    {
        // Only a running guard can block. In any other state the hit is not blocked and false is
        // returned.
        if (CurrentStateType == CreatureStateType.Guard)
        {
            var guardState = (CreatureStates.GuardState)m_state;
            return guardState.Blocking(attacker, rotationY, disableCounterAttack);
        }
        return false;
    }

    public virtual void Update()
    {
        var stateChanged = false;
        // Order matters: the current state updates first, so it can mark itself finished in the
        // same tick.
        m_state.Update();
        if (m_nextState == null)
        {
            // With nothing pending, a finished state falls back to the shared stand state, and an
            // unfinished priority-0 state yields to the reserved one. Taking the reserved state
            // does not set stateChanged, so no CallStateChange follows that swap.
            if (m_state.Finished)
            {
                stateChanged = TryChangeState(m_defaultState);
            }
            else if (m_state.Priority == 0)
            {
                if (TryChangeState(m_reservedState))
                    m_reservedState = null;
            }
        }
        else
        {
            stateChanged = TryChangeState(m_nextState);
        }

        // The slot is cleared even when TryChangeState refused the pending state, so a refused
        // state is dropped, not retried.
        m_nextState = null;
        if (stateChanged)
            m_creature.CallStateChange(m_state.Type);
    }

    private bool TryChangeState(CreatureStates.ICreatureState state)
    {
        if (state == null)
            return false;

        // Equal priority is enough to replace, and a finished state accepts anything. Example:
        // with an unfinished current state at priority 5, a candidate at 5 swaps in and one at 4
        // is refused; once the current state reports Finished, even a candidate at 0 swaps in.
        if (state.Priority >= m_state.Priority || m_state.Finished)
        {
            StateEnd();
            m_state = state;
            m_state.Start();
            return true;
        }

        return false;
    }

    private void StateEnd()
    {
        // Every normal transition passes through here, and that drives the cross-fade countdown.
        if (m_state != null)
            m_state.End();
        TryCrossFadeOffOnce();
    }

    private void TryCrossFadeOffOnce()
    {
        // After NextStateCrossFadeOff sets 2, the first state end lowers it to 1, and the second
        // lowers it to 0 and calls CrossFadeOffOnce. Later ends return here while it stays at 0.
        if (m_crossFadeOffCountDown == 0)
            return;

        m_crossFadeOffCountDown--;
        if (m_crossFadeOffCountDown == 0)
            m_creature.CrossFadeOffOnce();
    }

    protected void ForceSetNextState(CreatureStates.ICreatureState nextState)
    {
        // An unconditional swap: no null or priority test, no cross-fade countdown, and the
        // pending slot is left untouched.
        m_state.End();
        m_state = nextState;
        m_state.Start();
    }

    protected virtual bool SetNextState(CreatureStates.ICreatureState nextState)
    {
        // A candidate ranked below an unfinished current state is refused. If it is a defeat-type
        // state and the current state is groggy, the groggy state is still told about the defeat.
        if (nextState.Priority < m_state.Priority && !m_state.Finished)
        {
            DefeatOnGroggyState(nextState);
            return false;
        }

        // Among requests in the same tick the highest priority wins, and ties go to the latest
        // call. True means queued, not started; the swap still depends on TryChangeState.
        if (m_nextState == null || m_nextState.Priority <= nextState.Priority)
        {
            m_nextState = nextState;
            return true;
        }
        return false;
    }

    private void DefeatOnGroggyState(CreatureStates.ICreatureState nextState)
    {
        if (CreatureStateTypeHelper.IsDefeatType(nextState.Type))
            DefeatOnGroggy();
    }

    public void DefeatOnGroggy()
    {
        // Does nothing unless a groggy state is running. It is public, so other code can report a
        // defeat to the groggy state directly.
        if (m_state.Type == CreatureStateType.Groggy)
            ((CreatureStates.GroggyState)m_state).OnDefeat();
    }

    private void ReserveNextState(CreatureStates.ICreatureState reserveState)
    {
        // Uses the same tie rule as the pending slot: equal or higher priority replaces the
        // reservation, and lower priority is discarded without notice.
        if (m_reservedState == null || m_reservedState.Priority <= reserveState.Priority)
        {
            m_reservedState = reserveState;
        }
    }

    private void Defeat(float rotationY, bool isLongRange, bool overridable = false)
    {
        var nextState = new CreatureStates.DefeatState(m_creature, rotationY, isLongRange, overridable);
        // For the local creature already in Defeat, an overridable defeat is queued again, while a
        // normal one only trims the pending slot. Other creatures always queue, subject to
        // SetNextState.
        if (m_creature.IsUnderMyControl && m_state.Type == CreatureStateType.Defeat)
        {
            if (overridable)
            {
                SetNextState(nextState);
                return;
            }

            if (ClearNextStateIfOverridable())
                return;
        }
        SetNextState(nextState);
    }

    private void Knockback(CreatureScript attacker, float rotationY, bool isLongRange)
    {
        var nextState = new CreatureStates.KnockbackState(m_creature, attacker, rotationY, isLongRange);
        SetNextState(nextState);
    }

    private void Knockdown(CreatureScript attacker, float rotationY, float groundTime, bool isLongRange, bool standImmediate)
    {
        var nextState = new CreatureStates.KnockdownState(m_creature, attacker, rotationY, groundTime, isLongRange, standImmediate);
        SetNextState(nextState);
    }

    private void Groggy(float rotationY, CreatureScript attacker, GroggyType groggyType, bool isLongRange, float groggyTime)
    {
        var nextState = new CreatureStates.GroggyState(m_creature, attacker, rotationY, groggyType, isLongRange, groggyTime);
        // The state is built first, but if a groggy state is already running it is discarded and
        // nothing is queued.
        if (m_state.Type == CreatureStateType.Groggy && ClearNextStateIfOverridable())
            return;
        SetNextState(nextState);
    }

    private void Groggy2( CreatureScript attacker, bool isLongRange, float groggyTime )
    {
        var nextState = new CreatureStates.Groggy2State(m_creature, attacker, isLongRange, groggyTime);
        // Same rule for Groggy2: a running Groggy2 is never restarted by another hit.
        if (m_state.Type == CreatureStateType.Groggy2 && ClearNextStateIfOverridable())
            return;
        SetNextState(nextState);
    }

    private void GroggyDown(float rotationY, CreatureScript attacker, bool isLongRange, float downTime)
    {
        var nextState = new CreatureStates.GroggyDownState(m_creature, attacker, rotationY, isLongRange, downTime);
        SetNextState(nextState);
    }

    public void Freeze(float rotationY, float freezeTime = 0.5f, bool highPriority = false)
    {
        // freezeTime defaults to half a second when the caller gives none.
        var nextState = new CreatureStates.FreezeState(m_creature, freezeTime, rotationY, highPriority);
        SetNextState(nextState);
    }

    public void Stun(float rotationY, bool isLongRange, bool endWithAnimation = true, float remainStunTime = -1)
    {
        var nextState = new CreatureStates.StunState(m_creature, rotationY, isLongRange, endWithAnimation, remainStunTime);
        SetNextState(nextState);
    }

    public void StunEnd()
    {
        // Only a running stun is aborted; a queued stun stays pending, unlike GuardEnd and
        // EndSticked, which clear their queued state.
        if (CurrentStateType == CreatureStateType.Stun)
            ((CreatureStates.StunState)m_state).Abort();
    }

    public void GuardDefeat(float rotationY, bool isLongRange)
    {
        var nextState = new CreatureStates.GuardDefeatState(m_creature, rotationY, isLongRange);
        SetNextState(nextState);
    }

    public void DeepSleep(float rotationY, NetID attackerNetID)
    {
        var nextState = new CreatureStates.DeepSleepState(m_creature, rotationY, attackerNetID);
        SetNextState(nextState);
    }

    public void Die(DefeatType defeatType, ServerLibrary.Packets.NetID attackerNetID, bool killRecording, bool playAnimation)
    {
        var nextState = new CreatureStates.DeadState(m_creature, defeatType, attackerNetID, killRecording, playAnimation);
        SetNextState(nextState);
    }

    public void OnDealResult(float rotationY, DefeatType defeat, GroggyType groggyType, bool isLongRange, CreatureScript attacker = null,
        float flyingTimeRate = 0, float flyingHeight = 0, bool isFlyingSmash = false, float groundTime = 0, bool standImmediate = false, bool freezeHighPriority = false)
    {
        // Groggy results take precedence: each of the three groggy types handles the hit and
        // returns, so the defeat type is then ignored. groundTime serves as the groggy duration.
        switch (groggyType)
        {
            case GroggyType.Groggy:
                // Creatures set up for Groggy2 get that state instead of the ordinary groggy, and
                // no rotation is passed to it.
                if (m_creature.GroggyInfo == GroggyInfo.Groggy2InsteadGroggy)
                {
                    Groggy2(attacker, isLongRange, groundTime);
                }
                else
                {
                    Groggy(rotationY, attacker, groggyType, isLongRange, groundTime);
                }
                return;
            case GroggyType.GroggyDown:
                GroggyDown(rotationY, attacker, isLongRange, groundTime);
                return;
            case GroggyType.GroggyRidable:
                Groggy(rotationY, attacker, groggyType, isLongRange, groundTime);
                return;
            default:
                break;
        }

        // Each defeat type maps to one state request. All of them go through SetNextState, so a
        // higher-priority running state can still refuse them.
        switch (defeat)
        {
            case DefeatType.Defeat:
                {
                    Defeat(rotationY, isLongRange);
                    break;
                }

            case DefeatType.DefeatOverridable:
                {
                    Defeat(rotationY, isLongRange, true);
                    break;
                }

            case DefeatType.Knockback:
                {
                    Knockback(attacker, rotationY, isLongRange);
                    break;
                }

            case DefeatType.Knockdown:
                {
                    Knockdown(attacker, rotationY, groundTime, isLongRange, standImmediate);
                    break;
                }

            case DefeatType.FlyingDefeat:
                {
                    // Only logs an error: no state change and no packet.
                    Debug.LogError("Flying Defeat Deprecated");
                    break;
                }

            case DefeatType.Freeze:
                {
                    // Only the priority flag is passed, so the freeze lasts the 0.5 default.
                    Freeze(rotationY, highPriority: freezeHighPriority);
                    break;
                }
            case DefeatType.Stun:
                {
                    Stun(rotationY, isLongRange);
                    break;
                }

            case DefeatType.GuardDefeat:
                {
                    GuardDefeat(rotationY, isLongRange);
                    break;
                }
            default:
                {
                    // Any other defeat value queues no state. Instead the creature sends a
                    // deal-result packet with its current position and rotation and the remaining
                    // fields zero or false.
                    var packet = new DealResultPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY, defeat, groggyType, isLongRange, 0, false, false);
                    m_creature.SendPacket(packet);
                    break;
                }
        }
    }

    public void StartSticked(CreatureScript attacker, WeaponBoneType weaponBoneType, DefeatType defeatType, bool isWeak)
    {
        var nextState = new CreatureStates.StickedState(m_creature, attacker, weaponBoneType, defeatType, isWeak);
        SetNextState(nextState);
    }

    public void EndSticked()
    {
        // Mirrors GuardEnd: drops a queued sticked state, then asks a running one to end itself.
        if (m_nextState != null && m_nextState.Type == CreatureStateType.Sticked)
            m_nextState = null;
        if (CurrentStateType == CreatureStateType.Sticked)
            ((CreatureStates.StickedState)m_state).EndSticked();
    }

    public void CancelAttackCombo()
    {
        if (CurrentStateType == CreatureStateType.Attack)
            ((CreatureStates.AttackState)m_state).CancelCombo();
    }

    public void NormalAttackDontStopToEnd()
    {
        if (CurrentStateType == CreatureStateType.Attack)
            ((CreatureStates.AttackState)m_state).NormalAttackDontStopToEnd();
    }

    public bool Revive(Vector3 position, float rotationY, int reviveRecoveryManPercent)
    {
        var nextState = new CreatureStates.ReviveState(m_creature, position, rotationY, reviveRecoveryManPercent);
        // The return value only says the revive was queued; TryChangeState still decides whether
        // it starts.
        return SetNextState(nextState);
    }

    public void Retreat(float retreatRotationY)
    {
        if (m_state.Type == CreatureStateType.Retreat && ClearNextStateIfOverridable())
            return;
        var nextState = new CreatureStates.RetreatState(m_creature, retreatRotationY);
        SetNextState(nextState);
    }

    public void Threaten()
    {
        if (m_state.Type == CreatureStateType.Threaten && ClearNextStateIfOverridable())
            return;
        var nextState = new CreatureStates.ThreatenState(m_creature);
        SetNextState(nextState);
    }

    public void Advance()
    {
        if (m_state.Type == CreatureStateType.Advance && ClearNextStateIfOverridable())
            return;
        var nextState = new CreatureStates.AdvanceState(m_creature);
        SetNextState(nextState);
    }

    public void Victory(bool hasLoop, int number)
    {
        // The guard is ended before anything else.
        if (m_creature.IsGuarding)
            m_creature.GuardEnd(false);

        var nextState = new CreatureStates.VictoryState(m_creature, hasLoop, number);
        // A dead creature gets victory queued through the priority check. Otherwise it is reserved
        // and waits until nothing is pending and the current state is unfinished at priority zero.
        if (m_creature.CurrentStateType == CreatureStateType.Dead)
            SetNextState(nextState);
        else
            ReserveNextState(nextState);
    }

    public void Lose()
    {
        var nextState = new CreatureStates.LoseState(m_creature);
        SetNextState(nextState);
    }

    public void SelectScene()
    {
        var nextState = new CreatureStates.SelectSceneState(m_creature);
        SetNextState(nextState);
    }

    public void OnHitSuccess(bool targetDeadNow)
    {
        if (m_state.Type == CreatureStateType.Attack)
            ((CreatureStates.AttackState)m_state).OnHit(targetDeadNow);
    }

    public void IncreaseGroggyDownTime(float time)
    {
        // Works only on a running GroggyDownState. A queued one is not affected, and other states
        // ignore the call.
        var nextState = m_state as CreatureStates.GroggyDownState;
        if (nextState != null)
            nextState.IncreaseGroundTime(time);
    }

    public bool IsCounterAttackPossible()
    {
        // A counter is possible only from a running guard that reports CounterEnabled.
        if (CurrentStateType == CreatureStateType.Guard)
            return ((CreatureStates.GuardState)m_state).CounterEnabled;
        return false;
    }

    public void Fall(ServerLibrary.Packets.NetID attackerNetID, Vector3 position, float direction)
    {
        // An ongoing fall is not restarted by another fall request.
        if (m_state.Type == CreatureStateType.Falling && ClearNextStateIfOverridable())
            return;
        var nextState = new CreatureStates.FallingState(m_creature, attackerNetID, position, direction);
        SetNextState(nextState);
    }

    public void Turn(TurnType turnType)
    {
        if (m_state.Type == CreatureStateType.Turn && ClearNextStateIfOverridable())
            return;
        var nextState = new CreatureStates.TurnState(m_creature, turnType);
        SetNextState(nextState);
    }

    public void Jump(bool enableFall)
    {
        var nextState = new CreatureStates.JumpState(m_creature, enableFall);
        SetNextState(nextState);
    }

    public void FreezeEnd()
    {
        if (CurrentStateType == CreatureStateType.Freeze)
            ((CreatureStates.FreezeState)m_state).Abort();
    }

    public void Ride(CreatureScript ridable)
    {
        var nextState = new CreatureStates.RideState(m_creature, ridable);
        SetNextState(nextState);
    }

    public void Unride()
    {
        // Both the creature's riding flag and the current state type must agree before the
        // RideState is touched; otherwise the call is ignored. OnRidableRun, OnRidableStand and
        // OnRidableAttack use the same two checks.
        if (m_creature.IsRiding == false)
            return;
        if (CurrentStateType != CreatureStateType.Riding)
            return;
        ((CreatureStates.RideState)m_state).Unride();
    }

    public void ForceNullState()
    {
        // Ends the current state, advancing the cross-fade countdown, then idles in NullState
        // without raising CallStateChange. The pending and reserved slots keep their states.
        StateEnd();
        m_state = new CreatureStates.NullState();
    }

    public void NextStateCrossFadeOff()
    {
        // Takes effect on the second state end after this call; TryCrossFadeOffOnce does the
        // counting.
        m_crossFadeOffCountDown = 2;
    }

    public void OnRidableRun()
    {
        if (m_creature.IsRiding == false)
            return;
        if (CurrentStateType != CreatureStateType.Riding)
            return;
        ((CreatureStates.RideState)m_state).OnRidableRun();
    }

    public void OnRidableStand()
    {
        if (m_creature.IsRiding == false)
            return;
        if (CurrentStateType != CreatureStateType.Riding)
            return;
        ((CreatureStates.RideState)m_state).OnRidableStand();
    }

    public void OnRidableAttack()
    {
        if (m_creature.IsRiding == false)
            return;
        if (CurrentStateType != CreatureStateType.Riding)
            return;
        ((CreatureStates.RideState)m_state).OnRidableAttack();
    }

    public void RidableGetOn()
    {
        var nextState = new CreatureStates.RidableGetOnState(m_creature);
        SetNextState(nextState);
    }
    public void RidableGetOff()
    {
        var nextState = new CreatureStates.RidableGetOffState(m_creature);
        SetNextState(nextState);
    }
    public bool GuardCounter(float rotationY, CreatureScript attacker)
    {
        // Returns false when a guard counter is already running, so callers can tell that no new
        // counter was queued.
        if (m_state.Type == CreatureStateType.GuardCounter && ClearNextStateIfOverridable())
            return false;

        var nextState = new CreatureStates.GuardCounterState(m_creature, attacker, rotationY);
        return SetNextState(nextState);
    }

    public void NotifyWaitOver()
    {
        // Forwarded only to a running attack state; in any other state the notice is dropped.
        if (m_state.Type != CreatureStateType.Attack)
            return;
        var state = (CreatureStates.AttackState)m_state;
        state.NotifyWaitOver();
    }

    public void DetachWaitOver()
    {
        // Forwards to the attack state's NotifyDetachOver and ignores other states.
        if (m_state.Type != CreatureStateType.Attack)
            return;
        var state = (CreatureStates.AttackState)m_state;
        state.NotifyDetachOver();
    }

    public void NotifyIamAttackingWaiting(CreatureScript attacker)
    {
        // 그로기 2 아니면...
        if (m_creature.GroggyType!=GroggyType.Groggy || m_state.Type != CreatureStateType.Groggy2)
        {
            // Unless the creature is groggy with a Groggy2 state running, the attacker is released
            // at once through its NotifyWaitOver, so it is not left waiting on this creature.
            attacker.NotifyWaitOver();
            return;
        }

        var state = (CreatureStates.Groggy2State)m_state;
        state.NotifyIamAttackingWaiting(attacker);
    }

    public void NotifyIamAttackingMore(CreatureScript attacker)
    {
        // 그로기 2가 아니면
        if (m_state.Type != CreatureStateType.Groggy2)
            return;

        // Unlike NotifyIamAttackingWaiting, nothing is sent back to the attacker when Groggy2 is
        // not running.
        var state = (CreatureStates.Groggy2State)m_state;
        state.NotifyIamAttackingMore(attacker);
    }

    public void NotifyGroggySuccess()
    {
        // Reports skill success to a running Groggy2 state; the call does nothing in other states.
        if (m_state.Type != CreatureStateType.Groggy2)
            return;
        var state = (CreatureStates.Groggy2State)m_state;
        state.SuccessGroggy2Skill();
    }

    public void NotifyGroggyFail()
    {
        // Reports skill failure to a running Groggy2 state; the call does nothing in other states.
        if (m_state.Type != CreatureStateType.Groggy2)
            return;
        var state = (CreatureStates.Groggy2State)m_state;
        state.FailGroggy2Skill();
    }

    public void Destroy()
    {
        // Ends the current state and parks in NullState. Unlike ForceNullState it leaves the
        // cross-fade countdown alone.
        if( m_state != null)
        {
            m_state.End();
            m_state = new CreatureStates.NullState();
        }
    }
    // -- 카운트어택을 끊는 상태.
    public void GroggySkillFail()
    {
        var nextState = new CreatureStates.GroggySkillFailState( m_creature );
        // Takes over at once through ForceSetNextState, ignoring priorities and anything pending.
        ForceSetNextState(nextState);
    }

    public void JumpAcross(Vector3 destination)
    {
        var nextState = new CreatureStates.JumpAcrossState(m_creature, destination);

        // The JumpAcross state is built first, then discarded if a Jump state is running.
        if (m_state.Type == CreatureStateType.Jump && ClearNextStateIfOverridable())
            return;
        SetNextState(nextState);
    }

    public bool CanBeGoElectricShockState()
    {
        // True while the current state's priority is below 15; at 15 or more the shock is not
        // entered.
        return m_state.Priority < 15;
    }

    public void OnHitInTheAir()
    {
        // Forwards the hit only to a running in-the-air state.
        if (m_state.Type != CreatureStateType.InTheAir)
            return;
        var state = (CreatureStates.InTheAirState)m_state;
        state.OnHit();
    }

    public bool IsGroggyRidableState()
    {
        // Only a running groggy state can report being ridable; any other state returns false.
        if(m_state.Type == CreatureStateType.Groggy)
        {
            var state = (CreatureStates.GroggyState)m_state;
            return state.IsRidable;
        }

        return false;
    }

    public void ReleaseInTheAir()
    {
        // Finish is called only on a running in-the-air state; other states are unaffected.
        if (m_state.Type != CreatureStateType.InTheAir)
            return;
        var state = (CreatureStates.InTheAirState)m_state;
        state.Finish();
    }

    public void ReleaseFreeze()
    {

        // Finish is called only on a running freeze state; a queued freeze is not affected.
        if (m_state.Type != CreatureStateType.Freeze)
            return;
        var state = (CreatureStates.FreezeState)m_state;
        state.Finish();

    }

    public void TankDeepSleep(NetID attackerNetID)
    {
        // Queued like DeepSleep but without a rotation; only the attacker id is passed.
        var nextState = new CreatureStates.TankDeepSleepState(m_creature, attackerNetID);
        SetNextState(nextState);
    }
}
