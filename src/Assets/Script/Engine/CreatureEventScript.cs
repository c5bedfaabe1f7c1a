/*
 * Routes a creature's lifecycle and combat notifications to arrays of EventReceiveSocket. It
 * covers init, rescue, death, HP thresholds, state changes, attacks and defeats. Each socket is
 * activated with the creature and a GameObject. Three serializable filter classes each pair a
 * socket array with conditions. CreatureEventScript's dispatch methods loop over those groups,
 * test the conditions in order and activate the sockets of every group that passes. Attack groups
 * are split by their hit condition across three separate entry points. HP groups carry a used flag
 * that is flipped on first trigger, so each threshold fires once per group. The labelled
 * enumeration and the cleaning pass walk the same set of arrays.
 */
namespace Assets.Script.Engine
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// One configurable attack trigger: the attacker's current combat button, hit index and skill
    /// matches, plus a filter on the target, decide whether m_receiveSockets fire.
    /// </summary>
    [Serializable]
    public class SpecificAttackEventReceiveSockets
    {
        /// <summary>
        /// Each m_check flag switches its condition on; while a flag is false,
        /// IsSpecificAttackNoTarget never reads the paired value.
        /// </summary>
        public bool m_checkCombatButton = true;
        [When("m_checkCombatButton", true)]
        public CombatButtonType m_combatButton;
        public bool m_checkHitIndex = true;
        [When("m_checkHitIndex", true)]
        public int m_hitIndex = -1;
        public bool m_checkSkillIndex;
        [When("m_checkSkillIndex", true)]
        public SkillIndexMatch[] m_skillIndexMatches = new SkillIndexMatch[0];
        /// <summary>
        /// Chooses which dispatcher in CreatureEventScript sees this group: EveryHit goes to
        /// OnSpecificAttack, Once to OnSpecificAttackHitOnce, and DontCare to
        /// OnSpecificAttackBeforeHit.
        /// </summary>
        public HitConditionType m_hitCondition = HitConditionType.EveryHit;
        /// <summary>
        /// Read only by IsSpecificAttack, so it affects EveryHit groups alone; the other two paths
        /// have no target to test.
        /// </summary>
        public IgnoreTarget IgnoreTarget = new IgnoreTarget();
        public EventReceiveSocket[] m_receiveSockets;

        /// <summary>
        /// Attacker-side checks run first; only if they all pass is the target rejected by its
        /// creature type and whether a rider is on it.
        /// </summary>
        public bool IsSpecificAttack(CreatureScript thisCreature, CreatureScript targetCreature)
        {
            if (!IsSpecificAttackNoTarget(thisCreature))
            {
                return false;
            }
            if (IgnoreTarget.Ignore(targetCreature.CreatureType, targetCreature.IsRiderOn))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fails at once for a creature that is not attacking, then applies each enabled check in
        /// turn, returning false on the first mismatch.
        /// </summary>
        public bool IsSpecificAttackNoTarget(CreatureScript thisCreature)
        {
            if (!thisCreature.IsAttacking)
            {
                return false;
            }
            if (m_checkCombatButton)
            {
                if (thisCreature.CurrentCombatButton != m_combatButton)
                {
                    return false;
                }
            }
            if (m_checkHitIndex)
            {
                if ((m_hitIndex > -1) && (m_hitIndex != thisCreature.CurrentHitIndex))
                {
                    return false;
                }
            }
            if (m_checkSkillIndex)
            {
                if (!SkillIndexMatch.CheckMatches(m_skillIndexMatches, thisCreature))
                {
                    return false;
                }
            }
            return true;
        }

        public enum HitConditionType
        {
            DontCare,
            Once,
            EveryHit
        }
    }

    /// <summary>
    /// Trigger for this creature being defeated. It uses the same button, hit-index and skill
    /// conditions as the attack trigger, but evaluates them against the attacker.
    /// </summary>
    [Serializable]
    public class SpecificDefeatEventReceiveSockets
    {
        public bool m_checkCombatButton = true;
        [When("m_checkCombatButton", true)]
        public CombatButtonType m_combatButton;
        public bool m_checkHitIndex = true;
        [When("m_checkHitIndex", true)]
        public int m_hitIndex = -1;
        public bool m_checkSkillIndex;
        [When("m_checkSkillIndex", true)]
        public SkillIndexMatch[] m_skillIndexMatches = new SkillIndexMatch[0];
        /// <summary>
        /// Filters on the attacker's creature type and rider state, and is tested before the
        /// button, hit-index and skill conditions.
        /// </summary>
        public IgnoreTarget IgnoreAttacker = new IgnoreTarget();
        /// <summary>
        /// When set, OnSpecificDefeat calls Die on the defeated creature after this group's sockets
        /// have been activated.
        /// </summary>
        public bool m_killCreature;
        public EventReceiveSocket[] m_receiveSockets;

        /// <summary>
        /// Every test reads attackerCreature; thisCreature is not consulted. A hit index of -1
        /// accepts any hit, as in the attack trigger.
        /// </summary>
        public bool IsSpecificDefeat(CreatureScript thisCreature, CreatureScript attackerCreature)
        {
            if (!attackerCreature.IsAttacking)
            {
                return false;
            }
            if (IgnoreAttacker.Ignore(attackerCreature.CreatureType, attackerCreature.IsRiderOn))
            {
                return false;
            }
            if (m_checkCombatButton)
            {
                if (attackerCreature.CurrentCombatButton != m_combatButton)
                {
                    return false;
                }
            }
            if (m_checkHitIndex)
            {
                if ((m_hitIndex > -1) && (m_hitIndex != attackerCreature.CurrentHitIndex))
                {
                    return false;
                }
            }
            if (m_checkSkillIndex)
            {
                if (!SkillIndexMatch.CheckMatches(m_skillIndexMatches, attackerCreature))
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Fires its sockets when the reported state equals m_creatureStateType; there are no other
    /// conditions.
    /// </summary>
    [Serializable]
    public class CreatureStateChangeEventReceiveSockets
    {
        public CreatureStateType m_creatureStateType;
        public EventReceiveSocket[] m_receiveSockets;

        public bool IsSpecificState(CreatureStateType creatureStateType)
        {
            if (m_creatureStateType == creatureStateType)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Unity component holding every socket array for one creature. Its On methods are the entry
    /// points that creature code calls when the matching event happens.
    /// </summary>
    public class CreatureEventScript : MonoBehaviour, IEventReceiverContainer
    {
        public EventReceiveSocket[] m_initReceiveSockets;
        public EventReceiveSocket[] m_rescueReceiveSockets;
        public EventReceiveSocket[] m_dieReceiveSockets;
        /// <summary>
        /// Thresholds compared against the creature's HpRate; each entry fires at most once while
        /// its m_used flag stays set.
        /// </summary>
        public EventReceiveSocketByHp[] m_receiveSocketsByHp;
        public SpecificAttackEventReceiveSockets[] m_specificAttackEventReceiveSockets;
        public SpecificDefeatEventReceiveSockets[] m_specificDefeatEventReceiveSockets;
        public CreatureStateChangeEventReceiveSockets[] m_creatureStateChangeEventReceiveSockets;

        /// <summary>
        /// A null or empty array is a no-op. Every group whose state matches fires in array order,
        /// so two groups for the same state both activate.
        /// </summary>
        public void OnStateChange(CreatureScript creature, CreatureStateType creatureStateType)
        {
            if (m_creatureStateChangeEventReceiveSockets == null || m_creatureStateChangeEventReceiveSockets.Length == 0)
            {
                return;
            }

            for (int i = 0; i < m_creatureStateChangeEventReceiveSockets.Length; i++)
            {
                var sockets = m_creatureStateChangeEventReceiveSockets[i];
                var isSpecificState = sockets.IsSpecificState(creatureStateType);
                if (isSpecificState)
                {
                    foreach (var socket in sockets.m_receiveSockets)
                    {
                        socket.Activate(creature, gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Per-hit path with a known target, which considers only EveryHit groups. The IsAttacking
        /// check here exits before the loop, although IsSpecificAttackNoTarget repeats it per
        /// group.
        /// </summary>
        public void OnSpecificAttack(CreatureScript thisCreature, CreatureScript targetCreature)
        {
            if (!thisCreature.IsAttacking)
            {
                return;
            }
            if (m_specificAttackEventReceiveSockets == null || m_specificAttackEventReceiveSockets.Length == 0)
            {
                return;
            }
            for (int i = 0; i < m_specificAttackEventReceiveSockets.Length; i++)
            {
                var sockets = m_specificAttackEventReceiveSockets[i];
                // Groups set to Once or DontCare are left for the other two dispatchers, so each
                // group answers to exactly one entry point.
                if (sockets.m_hitCondition != SpecificAttackEventReceiveSockets.HitConditionType.EveryHit)
                {
                    continue;
                }
                bool isSpecificAttack = sockets.IsSpecificAttack(thisCreature, targetCreature);
                if (isSpecificAttack)
                {
                    foreach (var socket in sockets.m_receiveSockets)
                    {
                        socket.Activate(thisCreature, gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Considers only Once groups. The conditions are tested without a target, so IgnoreTarget
        /// plays no part here.
        /// </summary>
        public void OnSpecificAttackHitOnce(CreatureScript thisCreature)
        {
            if (!thisCreature.IsAttacking)
            {
                return;
            }
            if (m_specificAttackEventReceiveSockets == null || m_specificAttackEventReceiveSockets.Length == 0)
            {
                return;
            }
            for (int i = 0; i < m_specificAttackEventReceiveSockets.Length; i++)
            {
                var sockets = m_specificAttackEventReceiveSockets[i];
                if (sockets.m_hitCondition != SpecificAttackEventReceiveSockets.HitConditionType.Once)
                {
                    continue;
                }
                bool isSpecificAttack = sockets.IsSpecificAttackNoTarget(thisCreature);
                if (isSpecificAttack)
                {
                    foreach (var socket in sockets.m_receiveSockets)
                    {
                        socket.Activate(thisCreature, gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Considers only DontCare groups, again tested without a target.
        /// </summary>
        public void OnSpecificAttackBeforeHit(CreatureScript thisCreature)
        {
            if (!thisCreature.IsAttacking)
            {
                return;
            }
            if (m_specificAttackEventReceiveSockets == null || m_specificAttackEventReceiveSockets.Length == 0)
            {
                return;
            }
            for (int i = 0; i < m_specificAttackEventReceiveSockets.Length; i++)
            {
                var sockets = m_specificAttackEventReceiveSockets[i];
                if (sockets.m_hitCondition != SpecificAttackEventReceiveSockets.HitConditionType.DontCare)
                {
                    continue;
                }
                bool isSpecificAttack = sockets.IsSpecificAttackNoTarget(thisCreature);
                if (isSpecificAttack)
                {
                    foreach (var socket in sockets.m_receiveSockets)
                    {
                        socket.Activate(thisCreature, gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Sockets are activated with the defeated creature, not the attacker. The attacker must
        /// still be attacking, or nothing fires.
        /// </summary>
        public void OnSpecificDefeat(CreatureScript thisCreature, CreatureScript attackerCreature)
        {
            if (!attackerCreature.IsAttacking)
            {
                return;
            }
            if (m_specificDefeatEventReceiveSockets == null || m_specificDefeatEventReceiveSockets.Length == 0)
            {
                return;
            }
            for (int i = 0; i < m_specificDefeatEventReceiveSockets.Length; i++)
            {
                var sockets = m_specificDefeatEventReceiveSockets[i];
                bool isSpecificAttack = sockets.IsSpecificDefeat(thisCreature, attackerCreature);
                if (isSpecificAttack)
                {
                    foreach (var socket in sockets.m_receiveSockets)
                    {
                        socket.Activate(thisCreature, gameObject);
                    }
                    // Die is called after the sockets have run, so they see the creature before it
                    // dies; it is called once for each matching group with m_killCreature set.
                    if (sockets.m_killCreature)
                    {
                        thisCreature.Die(DefeatType.None, null, true, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Activates every init socket in array order with the creature and this component's
        /// GameObject.
        /// </summary>
        public void OnInit(CreatureScript creatureScript)
        {
            foreach (var socket in m_initReceiveSockets)
            {
                socket.Activate(creatureScript, gameObject);
            }
        }

        /// <summary>
        /// Same pattern for rescue sockets.
        /// </summary>
        public void OnRescued(CreatureScript creatureScript)
        {
            foreach (var socket in m_rescueReceiveSockets)
            {
                socket.Activate(creatureScript, gameObject);
            }
        }

        /// <summary>
        /// Same pattern for death sockets.
        /// </summary>
        public void OnDie(CreatureScript creatureScript)
        {
            foreach (var socket in m_dieReceiveSockets)
            {
                socket.Activate(creatureScript, gameObject);
            }
        }

        /// <summary>
        /// Unlike the other dispatchers, this activates sockets with the GameObject passed in
        /// rather than this component's own.
        /// </summary>
        public void TryActivateHpEvent(CreatureScript creature, GameObject gObject)
        {
            foreach (var socketByHp in m_receiveSocketsByHp)
            {
                if (socketByHp.m_used)
                {
                    continue;
                }
                // At or below the threshold fires. With m_hpRate 0.5, an HpRate of 0.6 does
                // nothing, 0.5 fires and marks the group used, and a later 0.4 is skipped. A drop
                // from 0.8 to 0.2 fires the 0.5 and 0.3 groups in the same call.
                if (creature.HpRate <= socketByHp.m_hpRate)
                {
                    // Set before activation, so a later call during or after the activation will
                    // not fire this group again.
                    socketByHp.m_used = true;
                    foreach (var socket in socketByHp.m_receiveSockets)
                    {
                        socket.Activate(creature, gObject);
                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields each socket array with a display label. Init, Rescue and Die are always
        /// yielded, even when null, while the other families are skipped when their outer array is
        /// null.
        /// </summary>
        public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
        {
            get
            {
                yield return new KeyValuePair<string, EventReceiveSocket[]>("Init", m_initReceiveSockets);
                yield return new KeyValuePair<string, EventReceiveSocket[]>("Rescue", m_rescueReceiveSockets);
                yield return new KeyValuePair<string, EventReceiveSocket[]>("Die", m_dieReceiveSockets);
                if (m_receiveSocketsByHp != null)
                    for (var i = 0; i < m_receiveSocketsByHp.Length; i++)
                    {
                        // HP groups are labelled by threshold, so two groups with the same
                        // m_hpRate share a label. Attack and defeat groups are labelled by index
                        // instead.
                        var title = string.Format("HP rate {0}", m_receiveSocketsByHp[i].m_hpRate);
                        yield return new KeyValuePair<string, EventReceiveSocket[]>(title, m_receiveSocketsByHp[i].m_receiveSockets);
                    }
                if (m_specificAttackEventReceiveSockets != null)
                    for (var i = 0; i < m_specificAttackEventReceiveSockets.Length; i++)
                    {
                        var title = string.Format("Specific attack {0}", i);
                        yield return new KeyValuePair<string, EventReceiveSocket[]>(title, m_specificAttackEventReceiveSockets[i].m_receiveSockets);
                    }
                if (m_specificDefeatEventReceiveSockets != null)
                    for (var i = 0; i < m_specificDefeatEventReceiveSockets.Length; i++)
                    {
                        var title = string.Format("Specific defeat {0}", i);
                        yield return new KeyValuePair<string, EventReceiveSocket[]>(title, m_specificDefeatEventReceiveSockets[i].m_receiveSockets);
                    }
                if (m_creatureStateChangeEventReceiveSockets != null)
                    for (var i = 0; i < m_creatureStateChangeEventReceiveSockets.Length; i++)
                    {
                        var stateType = m_creatureStateChangeEventReceiveSockets[i].m_creatureStateType;
                        // The label carries both the index and the state, e.g. "Creature
                        // StateChange 1 X" for a state named X at index 1.
                        var title = string.Format("Creature StateChange {0} {1}", i, stateType);
                        yield return new KeyValuePair<string, EventReceiveSocket[]>(title, m_creatureStateChangeEventReceiveSockets[i].m_receiveSockets);
                    }
            }
        }

        /// <summary>
        /// Replaces every non-null socket array with the result of
        /// EventReceiverSocketsCleaner.Cleaning. Null outer arrays, null group entries and null
        /// inner arrays are passed over and left as they are.
        /// </summary>
        public void EventReceiverSocketsCleaning()
        {
            if (m_initReceiveSockets != null)
            {
                m_initReceiveSockets = EventReceiverSocketsCleaner.Cleaning(m_initReceiveSockets);
            }
            if (m_rescueReceiveSockets != null)
            {
                m_rescueReceiveSockets = EventReceiverSocketsCleaner.Cleaning(m_rescueReceiveSockets);
            }
            if (m_dieReceiveSockets != null)
            {
                m_dieReceiveSockets = EventReceiverSocketsCleaner.Cleaning(m_dieReceiveSockets);
            }
            if (m_receiveSocketsByHp != null)
                for (int i = 0; i < m_receiveSocketsByHp.Length; i++)
                {
                    var socketsByHp = m_receiveSocketsByHp[i];
                    if (socketsByHp == null || socketsByHp.m_receiveSockets == null)
                    {
                        continue;
                    }
                    socketsByHp.m_receiveSockets = EventReceiverSocketsCleaner.Cleaning(socketsByHp.m_receiveSockets);
                }
            if (m_specificAttackEventReceiveSockets != null)
                for (int i = 0; i < m_specificAttackEventReceiveSockets.Length; i++)
                {
                    var socketsByAttack = m_specificAttackEventReceiveSockets[i];
                    if (socketsByAttack == null || socketsByAttack.m_receiveSockets == null)
                    {
                        continue;
                    }
                    socketsByAttack.m_receiveSockets = EventReceiverSocketsCleaner.Cleaning(socketsByAttack.m_receiveSockets);
                }
            if (m_specificDefeatEventReceiveSockets != null)
                for (int i = 0; i < m_specificDefeatEventReceiveSockets.Length; i++)
                {
                    var socketsByDefeat = m_specificDefeatEventReceiveSockets[i];
                    if (socketsByDefeat == null || socketsByDefeat.m_receiveSockets == null)
                    {
                        continue;
                    }
                    socketsByDefeat.m_receiveSockets = EventReceiverSocketsCleaner.Cleaning(socketsByDefeat.m_receiveSockets);
                }
            if (m_creatureStateChangeEventReceiveSockets != null)
                for (int i = 0; i < m_creatureStateChangeEventReceiveSockets.Length; i++)
                {
                    var socketsByState = m_creatureStateChangeEventReceiveSockets[i];
                    if (socketsByState == null || socketsByState.m_receiveSockets == null)
                    {
                        continue;
                    }
                    socketsByState.m_receiveSockets = EventReceiverSocketsCleaner.Cleaning(socketsByState.m_receiveSockets);
                }
        }
    }
}
