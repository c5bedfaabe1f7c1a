/*
 * Runs a two-outcome groggy phase in which attackers register hits until a required count is
 * reached or a timer runs out. Start sets the duration on the controlling client, plays the groggy
 * animation, spawns the effect, shows a raid notice and sends a DealResultPacket. Update drives a
 * Phase machine: in Groggy, ProcessGroggyPhase refreshes the HUD progress bar and, only under
 * local control, chooses success or failure; later phases wait on timers or IsAnimationOver before
 * setting Finished. Outside code feeds m_count and m_waitingAttackers through
 * NotifyIamAttackingWaiting and NotifyIamAttackingMore, and the notify helpers tell locally
 * controlled attackers the result once.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

namespace CreatureStates
{
    public class Groggy2State : ICreatureState
    {
        /// <summary>
        /// Success runs Groggy, SuccessStart, SuccessStart2, SuccessLoop, SuccessEnd, SuccessEnd2;
        /// failure runs Groggy, FailStart and, for chapter bosses only, Fail.
        /// </summary>
        private enum Phase
        {
            Groggy,
            SuccessStart,
            SuccessStart2,
            SuccessLoop,
            SuccessEnd,
            SuccessEnd2,
            FailStart,
            Fail
        }

        private Phase m_phase = Phase.Groggy;
        /// <summary>
        /// Accepted hits so far; NotifyIamAttackingMore stops counting at Groggy2RegistCount, so it
        /// never goes past that value.
        /// </summary>
        private int m_count;
        /// <summary>
        /// Latched once m_elapsedTime reaches m_groggyTime and never reset, so a failure is still
        /// chosen on any later frame while the count is short.
        /// </summary>
        private bool m_isGroggyTimeOver;
        /// <summary>
        /// Shared by both notify helpers so attackers hear only the first outcome; the call in End
        /// does nothing after a success or failure has already notified.
        /// </summary>
        private bool m_notified;

        private readonly CreatureScript m_creature;
        private readonly CreatureScript m_attacker;
        private readonly bool m_isLongRange;
        /// <summary>
        /// The constructor value is kept on clients that do not control the creature; Start
        /// replaces it on the controlling client.
        /// </summary>
        private float m_groggyTime;

        protected IEffectHandle m_groggyEffect;

        private float m_elapsedTime;

        /// <summary>
        /// Keyed by attacker NetID; the int is that attacker's accepted hit count, and the whole
        /// map goes to SetGroggy2SuccessHp on success.
        /// </summary>
        private readonly Dictionary<NetID, Tuple<CreatureScript, int>> m_waitingAttackers =
            new Dictionary<NetID, Tuple<CreatureScript, int>>();

        /// <summary>
        /// One timer shared by SuccessStart, SuccessLoop and FailStart; it is zeroed when
        /// SuccessStart ends so SuccessLoop measures ground time from zero.
        /// </summary>
        private float m_elapsedTimeAfterGroggy;

        public Groggy2State(CreatureScript creature, CreatureScript attacker, bool isLongRange, float groggyTime)
        {
            m_creature = creature;
            m_attacker = attacker;
            m_isLongRange = isLongRange;
            m_groggyTime = groggyTime;
        }

        public CreatureStateType Type
        {
            get { return CreatureStateType.Groggy2; }
        }

        public int Priority
        {
            get { return 34; }
        }

        public bool Finished { get; private set; }

        public bool CanWarp
        {
            get { return false; }
        }

        public void Start()
        {
            if (m_creature.IsUnderMyControl)
            {
                // Only the controlling client recalculates: the base GroggyTime is scaled by 100
                // plus the attacker's IncGroggyTimePercent, so a bonus of 20 passes 120 to
                // PercentValue.
                m_groggyTime = m_creature.GroggyTime;

                if (!Util.IsNull(m_attacker))
                {
                    m_groggyTime = CommonMath.PercentValue(m_groggyTime,
                        100f + m_attacker.Stat.IncGroggyTimePercent.Float);
                    Util.ShowGroggyLog(m_creature.Name, m_creature.GroggyTime, m_groggyTime,
                        m_attacker.Stat.IncGroggyTimePercent.Float);
                }
            }

            m_creature.GroggyType = GroggyType.Groggy;
            m_creature.PlayAnimation("groggy", false);

            // CreateEffect picks its prefab by GroggyType, so GroggyType must be set first.
            CreateEffect();

            var message = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RaidBossIsGroggyState),
                m_creature.RealName);
            Util.ShowRaidMessage(message, false, 2, NoticeDialogType.Type4);

            // Sent last so the packet carries the final, attacker-adjusted m_groggyTime.
            SendPacket();
        }

        private void CreateEffect()
        {
            // Removing any current effect first means this state holds at most one effect handle.
            DestroyEffect();

            var groggyEffectPrefab = Engine.Instance.DataManager.GetGroggyEffectPrefab(m_creature.GroggyType);
            m_groggyEffect = Util.CreateGroggyEffect(m_creature, groggyEffectPrefab);
        }

        private void DestroyEffect()
        {
            if (m_groggyEffect == null)
            {
                return;
            }

            m_groggyEffect.Destroy();
            m_groggyEffect = null;
        }

        private void SendPacket()
        {
            var dealResult = new DealResultPacket(m_creature.NetID, m_creature.Position, m_creature.RotationY,
                DefeatType.None, GroggyType.Groggy, m_isLongRange, m_groggyTime, false);

            m_creature.SendPacket(dealResult);
        }

        public void Update()
        {
            if (Finished)
            {
                return;
            }

            // Refreshed every frame so changes to EtcSpeed take effect during the state.
            m_creature.AnimationSpeed = m_creature.Stat.EtcSpeed.Float;

            switch (m_phase)
            {
                case Phase.Groggy:
                    ProcessGroggyPhase();
                    break;
                case Phase.SuccessStart:
                    m_elapsedTimeAfterGroggy += Engine.Instance.DeltaTime;

                    // Waits GroggySkillSuccessDelay before resetting the creature's groggy value
                    // and starting the non-looping success animation.
                    if (m_elapsedTimeAfterGroggy > m_creature.GroggySkillSuccessDelay)
                    {
                        m_creature.InitGroggyValue();

                        m_creature.PlayAnimation("groggy_success", false);
                        m_phase = Phase.SuccessStart2;
                        m_elapsedTimeAfterGroggy = 0;
                    }
                    break;
                case Phase.SuccessStart2:
                    // Moves to the ground loop only once groggy_success has finished, then shows
                    // the knock-down raid notice.
                    if (m_creature.IsAnimationOver)
                    {
                        m_phase = Phase.SuccessLoop;
                        m_creature.PlayAnimation("groggy_success_loop");

                        var message =
                            string.Format(
                                UIStringDatas.GetStringData(UIStringDatas.StringData.RaidBossIsKnockDown),
                                m_creature.RealName);
                        Util.ShowRaidMessage(message, false, 2, NoticeDialogType.Type4);
                    }
                    break;
                case Phase.SuccessLoop:
                    m_elapsedTimeAfterGroggy += Engine.Instance.DeltaTime;

                    // The loop lasts GroggySkillSuccessGroundTime, counted from the zero set when
                    // SuccessStart ended.
                    if (m_elapsedTimeAfterGroggy > m_creature.GroggySkillSuccessGroundTime)
                    {
                        m_phase = Phase.SuccessEnd;
                    }
                    break;
                case Phase.SuccessEnd:
                    if (m_creature.IsAnimationOver)
                    {
                        m_creature.PlayAnimation("groggy_success_end");
                        m_phase = Phase.SuccessEnd2;
                    }
                    break;
                case Phase.SuccessEnd2:
                    if (m_creature.IsAnimationOver)
                    {
                        Finished = true;
                    }
                    break;
                case Phase.FailStart:
                {
                    // Chapter bosses wait GroggySkillFailDelay and play groggy_fail; every other
                    // type finishes at once and uses its rage skill.
                    if (m_creature.CreatureType == CreatureType.ChapterBossMonster)
                    {
                        m_elapsedTimeAfterGroggy += Engine.Instance.DeltaTime;
                        if (m_elapsedTimeAfterGroggy > m_creature.GroggySkillFailDelay)
                        {
                            m_creature.PlayAnimation("groggy_fail", false);
                            m_phase = Phase.Fail;
                        }
                    }
                    else
                    {
                        Finished = true;
                        m_creature.UseRageSkill();
                    }
                }
                    break;
                case Phase.Fail:
                {
                    if (m_creature.IsAnimationOver)
                    {
                        Finished = true;
                    }
                }
                    break;
            }
        }

        private void ProcessGroggyPhase()
        {
            // Computed before the timer update below, and tested first, so if the count is reached
            // on the same frame the time runs out, success wins.
            var isGroggy2Finish = m_count >= m_creature.Groggy2RegistCount;

            // Fraction of required hits, e.g. 3 of 5 gives 0.6 for the HUD bar.
            var progress = (float)m_count / m_creature.Groggy2RegistCount;
            // The HUD can be absent, so every HUD call in this class is guarded.
            if (Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                Engine.Instance.UIContainer.CombatHUDScene.SetTargetGroggySkillProgress(true, progress);
            }

            // Clients that do not control the creature only show progress; the timer and the
            // outcome choice run here only under local control.
            if (m_creature.IsUnderMyControl)
            {
                if (!m_isGroggyTimeOver)
                {
                    m_elapsedTime += Engine.Instance.DeltaTime;
                    if (m_elapsedTime >= m_groggyTime)
                    {
                        m_isGroggyTimeOver = true;
                    }
                }

                if (isGroggy2Finish)
                {
                    SuccessGroggy2Skill();
                }
                else if (m_isGroggyTimeOver)
                {
                    FailGroggy2Skill();
                }
            }
        }

        public void SuccessGroggy2Skill()
        {
            // Hands over the per-attacker hit counts for the success HP change.
            m_creature.SetGroggy2SuccessHp(m_waitingAttackers);

            m_creature.GroggyType = GroggyType.None;
            // Leaving Phase.Groggy stops Update from calling ProcessGroggyPhase again.
            m_phase = Phase.SuccessStart;

            NotifyAttackersGroggySuccess();

            if (Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                // The empty raid message replaces the groggy notice shown in Start.
                Util.ShowRaidMessage(string.Empty, false, 2, NoticeDialogType.Type4);
                Engine.Instance.UIContainer.CombatHUDScene.SetTargetGroggySkillProgress(false, 0);
                Engine.Instance.UIContainer.CombatHUDScene.SetGroggySuccessDialog(
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GroggyAttackSuccess), 3);
            }

            m_creature.SendPacket(new NotifyGroggySuccessPacket(m_creature.NetID));
        }

        /// <summary>
        /// Mirrors SuccessGroggy2Skill but enters FailStart, tells attackers GroggySkillFail and
        /// sends a fail packet.
        /// </summary>
        public void FailGroggy2Skill()
        {
            m_creature.GroggyType = GroggyType.None;
            m_phase = Phase.FailStart;

            NotifyAttackersGroggyFail();

            if (Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                Util.ShowRaidMessage(string.Empty, false, 2, NoticeDialogType.Type4);
                Engine.Instance.UIContainer.CombatHUDScene.SetTargetGroggySkillProgress(false, 0);
                Engine.Instance.UIContainer.CombatHUDScene.SetGroggySuccessDialog(
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GroggyAttackFailed), 3);
            }

            m_creature.SendPacket(new NotifyGroggyFailPacket(m_creature.NetID));
        }

        private void NotifyAttackersGroggyFail()
        {
            if (m_notified)
            {
                return;
            }

            m_notified = true;

            // Skips attackers that are gone or not under local control, so each client notifies
            // only its own creatures.
            foreach (var tuple in m_waitingAttackers.Values)
            {
                var attacker = tuple.Value1;
                if (Util.IsNull(attacker))
                {
                    continue;
                }

                if (attacker.IsUnderMyControl == false)
                {
                    continue;
                }

                attacker.GroggySkillFail();
            }
        }

        private void NotifyAttackersGroggySuccess()
        {
            if (m_notified)
            {
                return;
            }

            m_notified = true;

            foreach (var tuple in m_waitingAttackers.Values)
            {
                var attacker = tuple.Value1;
                if (Util.IsNull(attacker))
                {
                    continue;
                }

                if (attacker.IsUnderMyControl == false)
                {
                    continue;
                }

                attacker.NotifyWaitOver();
            }
        }

        /// <summary>
        /// Registers an attacker with zero hits; a null attacker is ignored.
        /// </summary>
        public void NotifyIamAttackingWaiting(CreatureScript attacker)
        {
            if (Util.IsNull(attacker))
            {
                return;
            }

            var dictionary = m_waitingAttackers;
            if (dictionary != null)
            {
                AddWaitingAttacker(attacker);
            }
        }

        private void AddWaitingAttacker(CreatureScript attacker)
        {
            // A repeat registration keeps the existing hit count.
            if (m_waitingAttackers.ContainsKey(attacker.NetID))
            {
                return;
            }

            m_waitingAttackers.Add(attacker.NetID, new Tuple<CreatureScript, int>(attacker, 0));
        }

        /// <summary>
        /// Counts one hit unless the required count is already met, in which case neither the total
        /// nor the attacker's tally changes.
        /// </summary>
        public void NotifyIamAttackingMore(CreatureScript attacker)
        {
            if (m_count >= m_creature.Groggy2RegistCount)
            {
                return;
            }

            m_count++;

            var dictionary = m_waitingAttackers;
            if (dictionary != null)
            {
                AddWaitingAttacker(attacker);
                // A first hit from an unregistered attacker adds it with 0 and then raises its
                // tally to 1.
                m_waitingAttackers[attacker.NetID].Value2++;
            }
        }

        /// <summary>
        /// Clears the groggy type, resets animation speed, lowers the shared groggy creature count,
        /// removes the effect and HUD bar, and sends the wait-over notice if no outcome was
        /// notified yet.
        /// </summary>
        public void End()
        {
            m_creature.GroggyType = GroggyType.None;
            m_creature.AnimationSpeed = 1;

            Engine.Instance.CombatRecorder.GroggyCreatureCount--;
            DestroyEffect();

            if (Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                Engine.Instance.UIContainer.CombatHUDScene.SetTargetGroggySkillProgress(false, 0);
            }

            NotifyAttackersGroggySuccess();
        }
    }
}
