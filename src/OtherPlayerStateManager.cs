/*
 * Drives the states of a remote player as they arrive, rather than choosing transitions itself.
 * SetNextState applies incoming states by priority and keeps at most one zero-priority move
 * waiting while a higher-priority state runs. Update plays the current state. Once that state
 * finishes, Update switches to the waiting move, or to the default state after 0.5 s if none is
 * waiting.
 */
using System;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using CreatureStates;
using ServerLibrary.Packets;

public class OtherPlayerStateManager : CreatureStateManager
{
    private float m_elapsedFinishedTime;
    /// <summary>
    /// The latest zero-priority state deferred behind the running one; a later one replaces it, and
    /// a prioritized state discards it.
    /// </summary>
    private ICreatureState m_normalMovePriorityState;

    public OtherPlayerStateManager(CreatureScript creature) : base(creature, null)
    {
    }

    public override void Update()
    {
        m_state.Update();

        if (m_state.Finished)
        {
            if (m_normalMovePriorityState == null)
            {
                m_elapsedFinishedTime += Engine.Engine.Instance.DeltaTime;
                // The timer resets whenever the state is not finished, so the fallback needs 0.5 s
                // of uninterrupted finished frames.
                if (m_elapsedFinishedTime > 0.5f)
                {
                    ForceSetNextState(m_defaultState);
                    m_elapsedFinishedTime = 0f;
                }
            }
            else
            {
                ForceSetNextState(m_normalMovePriorityState);
                m_normalMovePriorityState = null;
            }
        }
        else
        {
            m_elapsedFinishedTime = 0;
        }
    }

    private bool ContinueNextHit(ICreatureState nextState)
    {
        AttackState thisState = m_state as AttackState;
        AttackState _nextState = nextState as AttackState;

        if (thisState != null
            && _nextState != null
            && thisState.ContinueNextHit(_nextState))
        {
            return true;
        }
        return false;
    }

    protected override void TryChangeNextState()
    {
    }

    protected override bool SetNextState(ICreatureState nextState)
    {
        // When the running attack accepts the next attack as its continuation, the state is not
        // switched.
        if (ContinueNextHit(nextState))
        {
            return true;
        }

        if (m_state.Type == CreatureStateType.Groggy2
            && !m_state.Finished)
        {
            // Only logs a warning; the change still goes ahead below.
            UnityEngine.Debug.LogWarning("Try To change Groggy2 State : " + nextState.Type);
        }

        if (nextState.Priority == 0)
        {
            // Example: during a knockdown, which has a nonzero priority, an incoming move is
            // deferred until the knockdown finishes. Moves are applied at once only when the
            // current state is Guard or ElectricShock.
            if (nextState.Priority >= m_state.Priority
                || StateChangableFromNormalMove)
            {
                ForceSetNextState(nextState);
            }
            else
            {
                m_normalMovePriorityState = nextState;
            }
        }
        else
        {
            m_normalMovePriorityState = null;
            ForceSetNextState(nextState);
        }
        return true;
    }

    private bool StateChangableFromNormalMove
    {
        get
        {
            return m_state.Type == CreatureStateType.Guard
                   || m_state.Type == CreatureStateType.ElectricShock;
        }
    }

    protected override bool ClearNextStateIfOverridable()
    {
        return false;
    }
}
