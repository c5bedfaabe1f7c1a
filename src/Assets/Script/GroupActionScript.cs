/*
 * Runs scripted group behaviour for the creatures under this object. Each GroupAction pairs a
 * trigger condition with socket events and group events, and when the condition is met the events
 * are run on the listed monsters. Update polls the animation-delay, HP-rate and elapsed-time
 * conditions every frame. The public On* methods are called from outside when a monster plays an
 * animation, uses a skill, is hit, dies or finishes spawning, when the player uses a skill, or
 * when a monster enters a dummy trigger. Every fired condition goes through TryAct, and Act moves,
 * buffs, spawns or animates the event monsters, recording per-monster progress in m_monsterInfos
 * for Update to follow up.
 */
namespace Assets.Script
{
    using Common;
    using Engine;
    using Logic.Stage;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Random = UnityEngine.Random;

    /// <summary>
    /// Also exposes each action's socket array through IEventReceiverContainer, so the arrays can
    /// be listed under a label and cleaned.
    /// </summary>
    public class GroupActionScript : MonoBehaviour, IEventReceiverContainer
    {

        /// <summary>
        /// Creatures found among this object's children in Awake; each one is told to report back
        /// to this component.
        /// </summary>
        CreatureScript[] m_monsters;

        /// <summary>
        /// Progress of each monster put to work by Act or GoToDummyTarget, keyed by NetID. All
        /// actions share this one dictionary, so the Any and All checks over it in OnArriveAcrion
        /// span every action's entries.
        /// </summary>
        public Dictionary<ServerLibrary.Packets.NetID, MonsterInfo> m_monsterInfos = new Dictionary<ServerLibrary.Packets.NetID, MonsterInfo>();
        /// <summary>
        /// Skill requests from Skill, held until the end of Update so they never run inside the
        /// caller's own call.
        /// </summary>
        private readonly List<Tuple<ServerLibrary.Packets.NetID, int>> m_hasToSkill = new List<Tuple<ServerLibrary.Packets.NetID, int>>();
        /// <summary>
        /// Animation requests from Animation, drained the same way as the skill queue.
        /// </summary>
        private readonly List<Tuple<ServerLibrary.Packets.NetID, string>> m_hasToAnim = new List<Tuple<ServerLibrary.Packets.NetID, string>>();

        public GroupAction[] m_groupActions;
        /// <summary>
        /// Seconds of engine DeltaTime summed by Update since this component began updating; Delay
        /// conditions compare against it.
        /// </summary>
        private float m_elapsedTime;

        private void Awake()
        {
            m_monsters = GetComponentsInChildren<CreatureScript>();
            foreach (CreatureScript monster in m_monsters)
            {
                monster.SetGroupAction(this);
            }
            // Every watched monster starts as false, meaning not dead and not yet spawned; OnDie
            // and OnSpawnEnd flip entries to true. Dictionary.Add throws if a condition lists the
            // same NetID twice.
            foreach (GroupAction groupAction in m_groupActions)
            {
                foreach (CreatureScript monster in groupAction.m_condition.m_monsters)
                {
                    groupAction.m_monsterDictionary.Add(monster.NetID, false);
                }

                // Monsters that a Spawn event will bring in are collected in DoNotSpawnList.
                foreach (GroupEvent groupEvent in groupAction.m_groupEvents)
                {
                    foreach (CreatureScript monster in groupEvent.m_monsters)
                    {
                        if (groupEvent.m_eventType == EventType.Spawn)
                        {
                            groupAction.DoNotSpawnList.Add(monster.NetID);
                        }
                    }
                }
            }

            // Registers with the player as well as with the child creatures.
            Engine.Engine.Instance.Player.SetGroupAction(this);
        }

        private void Update()
        {
            // Time comes from the engine's DeltaTime, not Unity's Time class, so all countdowns
            // here follow the engine clock.
            float deltaTime = Engine.Engine.Instance.DeltaTime;

            m_elapsedTime += deltaTime;

            // Disabled actions and actions without a condition monster are skipped entirely,
            // including their arrival and run-away handling.
            foreach (GroupAction groupAction in m_groupActions)
            {
                if (groupAction.Disabled)
                {
                    continue;
                }

                if(groupAction.m_condition.m_monster == null)
                {
                    continue;
                }

                // Once OnPlayAnimation sets IsAnimConditionSatisfied, m_animationDelay counts down
                // here and the action fires when it reaches zero. The delay is not restored after
                // firing, so a later matching animation fires on the very next frame. Example: a
                // delay of 0.5 at 60 frames per second fires about 30 frames after the animation.
                if (groupAction.m_condition.m_conditionType == ConditionType.Animation && groupAction.IsAnimConditionSatisfied)
                {
                    groupAction.m_condition.m_animationDelay -= deltaTime;
                    if (groupAction.m_condition.m_animationDelay <= 0)
                    {
                        TryAct(groupAction);
                        groupAction.IsAnimConditionSatisfied = false;
                    }
                }
                if (groupAction.m_condition.m_conditionType == ConditionType.HpRate)
                {
                    // The check flag is set before TryAct, so HpRate and Delay each fire at most
                    // once, even if the action turns out to be disabled.
                    if (groupAction.m_condition.m_monster.HpRate <= groupAction.m_condition.m_hpRate && !groupAction.m_condition.HpRateCheck)
                    {
                        groupAction.m_condition.HpRateCheck = true;
                        TryAct(groupAction);
                    }
                }
                if (groupAction.m_condition.m_conditionType == ConditionType.Delay)
                {
                    // m_delay is measured from the start of this component's updates, not from any
                    // other event.
                    if (groupAction.m_condition.m_delay <= m_elapsedTime && !groupAction.m_condition.DelayCheck)
                    {
                        groupAction.m_condition.DelayCheck = true;
                        TryAct(groupAction);
                    }
                }

                // Runs every frame for each active action, so arrival handling and hold-time
                // countdowns keep ticking while any tracked monster has arrived.
                OnArriveAcrion(groupAction);

                RunAwayUpdate(groupAction);
            }

            // Queued requests run only after every action has been checked. Both lists are then
            // cleared, so each request is tried in a single frame only.
            foreach (Tuple<ServerLibrary.Packets.NetID, int> skill in m_hasToSkill)
            {
                ProcessSkill(skill.Value1, skill.Value2);
            }

            foreach (Tuple<ServerLibrary.Packets.NetID, string> anim in m_hasToAnim)
            {
                ProcessAnimation(anim.Value1, anim.Value2);
            }

            m_hasToSkill.Clear();
            m_hasToAnim.Clear();
        }

        /// <summary>
        /// While a RunAway event is active, turns each of its monsters every frame toward the
        /// direction stored in Directions. That direction is the XZ vector away from the player,
        /// taken when Act ran, so the heading stays fixed for the whole flight.
        /// </summary>
        private void RunAwayUpdate(GroupAction groupAction)
        {
            foreach (GroupEvent groupEvent in groupAction.m_groupEvents)
            {
                foreach (CreatureScript monster in groupEvent.m_monsters)
                {
                    if (groupEvent.m_eventType == EventType.RunAway && groupEvent.IsRunAway)
                    {
                        Vector2 dir = groupEvent.Directions[monster.NetID];
                        monster.InputRotationY = dir.ToDegree();
                    }
                }
            }
        }

        /// <summary>
        /// Queues a follow-up skill for the monster; ProcessSkill runs it at the end of Update.
        /// </summary>
        public void Skill(ServerLibrary.Packets.NetID netID, int skillIndex)
        {
            m_hasToSkill.Add(new Tuple<ServerLibrary.Packets.NetID, int>(netID, skillIndex));
        }

        /// <summary>
        /// Runs one queued skill request. The monster must still be in the creature repository,
        /// have a tracked entry with m_skillCount above zero, and be matched by an event's
        /// m_skillIndex. The request is tried once for each matching event in any action with a
        /// condition monster, until the count runs out. Example: a count of 2 with three matching
        /// events gives two successful casts, and the third is skipped.
        /// </summary>
        private void ProcessSkill(ServerLibrary.Packets.NetID netID, int skillIndex)
        {

            foreach (GroupAction groupAction in m_groupActions)
            {
                if (groupAction.m_condition.m_monster == null)
                {
                    continue;
                }
                foreach (GroupEvent groupEvent in groupAction.m_groupEvents)
                {
                    foreach (KeyValuePair<ServerLibrary.Packets.NetID, MonsterInfo> monsterInfo in m_monsterInfos)
                    {
                        if (Engine.Engine.Instance.CreatureRepository.Get(monsterInfo.Key) == null)
                        {
                            continue;
                        }

                        if (groupEvent.m_skillIndex != skillIndex || monsterInfo.Key != netID)
                        {
                            continue;
                        }

                        if (m_monsterInfos[monsterInfo.Key].m_skillCount <= 0)
                        {
                            continue;
                        }

                        CreatureScript creature = Engine.Engine.Instance.CreatureRepository.Get(monsterInfo.Key);
                        bool isSuccess = creature.Skill(groupEvent.m_skillIndex, CombatButtonType.None, -1, Engine.Engine.Instance.Player);
                        if (isSuccess)
                        {
                            // 스킬 발동 성공
                            m_monsterInfos[monsterInfo.Key].m_skillCount--;
                        }
                        else
                        {
                            // 스킬 발동 실패
                            m_monsterInfos[monsterInfo.Key].m_skillCount = 0;
                            // A failed cast zeroes the count, which ends further follow-ups for
                            // this monster, and hands the monster back to its AI.
                            PauseAI(monsterInfo.Key, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same matching as ProcessSkill but keys on the animation name. m_animationCount
        /// is only checked here, never lowered, and the acting is reserved at Extra priority,
        /// whereas Act uses Defeat.
        /// </summary>
        private void ProcessAnimation(ServerLibrary.Packets.NetID netID, string animationName)
        {
            foreach (GroupAction groupAction in m_groupActions)
            {
                if (groupAction.m_condition.m_monster == null)
                {
                    continue;
                }
                foreach (GroupEvent groupEvent in groupAction.m_groupEvents)
                {
                    foreach (KeyValuePair<ServerLibrary.Packets.NetID, MonsterInfo> monsterInfo in m_monsterInfos)
                    {
                        if (Engine.Engine.Instance.CreatureRepository.Get(monsterInfo.Key) == null)
                        {
                            continue;
                        }

                        if (groupEvent.m_animationName != animationName || monsterInfo.Key != netID)
                        {
                            continue;
                        }

                        if (m_monsterInfos[monsterInfo.Key].m_animationCount <= 0)
                        {
                            continue;
                        }

                        Engine.Engine.Instance.CreatureRepository.Get(monsterInfo.Key).ReserveActing(animationName, false, 0f, null, 0f, false, 0f, false, Turn.NotChange, Turn.NotChange, true, false, CreatureStates.StatePriority.Extra);
                    }
                }
            }
        }

        /// <summary>
        /// Queues an animation for ProcessAnimation at the end of Update.
        /// </summary>
        public void Animation(ServerLibrary.Packets.NetID netID, string animationName)
        {
            m_hasToAnim.Add(new Tuple<ServerLibrary.Packets.NetID, string>(netID, animationName));
        }

        /// <summary>
        /// Handles monsters that have reached their move target; nothing happens until at least one
        /// entry in m_monsterInfos has arrived. Entries are matched only by NetID, so a monster
        /// listed in this action's events is handled whichever action created its entry.
        /// </summary>
        private void OnArriveAcrion(GroupAction groupAction)
        {
            if (m_monsterInfos.Count == 0)
            {
                return;
            }
            if (m_monsterInfos.Any(x => x.Value.m_isArrivedCheck) != true)
            {
                return;
            }
            foreach (GroupEvent groupEvent in groupAction.m_groupEvents)
            {
                foreach (CreatureScript monster in groupEvent.m_monsters)
                {
                    if (!m_monsterInfos.ContainsKey(monster.NetID))
                    {
                        continue;
                    }
                    // With m_onArrivedUseSkill set, an arrived monster casts the event skill,
                    // either alone as soon as it arrives or together once all tracked monsters
                    // have arrived.
                    if (groupEvent.m_onArrivedUseSkill)
                    {
                        MonsterInfo monsterInfo = m_monsterInfos[monster.NetID];
                        if (monsterInfo.m_isArrivedCheck != true)
                        {
                            continue;
                        }
                        if (groupEvent.m_useSkillTogether)
                        {
                            UseSkillTogether(groupEvent);
                            // UseSkillTogether sets TogetherSkillFlag only after its pass, so the
                            // action is disabled only once the group cast has happened.
                            if (groupEvent.TogetherSkillFlag)
                            {
                                groupAction.Disabled = true;
                            }
                        }
                        else
                        {
                            if (monsterInfo.m_useSkillFlag)
                            {
                                continue;
                            }
                            else
                            {
                                // If the event's skill index is past the end of the monster's
                                // skill list, the monster is skipped and retried next frame
                                // without setting its flag.
                                if(monster.m_skillScript.SkillLength <= groupEvent.m_skillIndex)
                                {
                                    continue;
                                }
                                monster.Skill(groupEvent.m_skillIndex, CombatButtonType.None, -1, Engine.Engine.Instance.Player);
                                PauseAI(monster.NetID, false);
                                monsterInfo.m_useSkillFlag = true;
                                // The action ends only when every tracked entry, across all
                                // actions, has used its skill.
                                if (m_monsterInfos.All(x => x.Value.m_useSkillFlag))
                                {
                                    groupAction.Disabled = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without an arrival skill, an arrived monster gets its AI back and is
                        // held in place, facing the player, while m_maintainTime lasts.
                        MonsterInfo monsterInfo = m_monsterInfos[monster.NetID];
                        if (monsterInfo.m_isArrivedCheck != true)
                        {
                            continue;
                        }
                        PauseAI(monster.NetID, false);
                        if (monsterInfo.m_maintainTime > 0)
                        {
                            Engine.Engine.Instance.CreatureRepository.Get(monster.NetID).m_lockPosition = true;
                            Engine.Engine.Instance.CreatureRepository.Get(monster.NetID).transform.LookAt(Engine.Engine.Instance.Player.Position);
                            // Counts down once per frame, and the position unlocks on the frame
                            // the time reaches zero or below. Example: 1.0 second at 0.02 per
                            // frame holds the monster for 50 frames.
                            monsterInfo.m_maintainTime -= Engine.Engine.Instance.DeltaTime;
                            if (monsterInfo.m_maintainTime <= 0)
                            {
                                Engine.Engine.Instance.CreatureRepository.Get(monster.NetID).m_lockPosition = false;
                            }
                        }

                        // Once no tracked entry is still holding, and every entry has arrived, all
                        // tracked monsters get their AI back and the action is disabled.
                        if (m_monsterInfos.Any(x => x.Value.m_maintainTime > 0) != true)
                        {
                            // 전부 도착했는가
                            if (m_monsterInfos.All(x => x.Value.m_isArrivedCheck))
                            {
                                foreach (KeyValuePair<ServerLibrary.Packets.NetID, MonsterInfo> monsterInfo2 in m_monsterInfos)
                                {
                                    PauseAI(monsterInfo2.Key, false);
                                }
                                groupAction.Disabled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks the creature up again by NetID. Callers pass true when taking control of a monster
        /// and false when handing it back.
        /// </summary>
        private void PauseAI(ServerLibrary.Packets.NetID netID, bool pauseAI)
        {
            Engine.Engine.Instance.CreatureRepository.Get(netID).PauseAI(pauseAI);
        }

        /// <summary>
        /// Casts the event skill for every event monster that has a tracked entry, but only after
        /// all entries in m_monsterInfos have arrived, and only once per event. TogetherSkillFlag
        /// is set when the loop reaches the last monster in the list, whether or not that monster
        /// had an entry, so later calls return early.
        /// </summary>
        private void UseSkillTogether(GroupEvent groupEvent)
        {
            if (m_monsterInfos.Any(monsterInfo => monsterInfo.Value.m_isArrivedCheck != true))
            {
                return;
            }

            if(groupEvent.TogetherSkillFlag)
            {
                return;
            }

            foreach (CreatureScript monster in groupEvent.m_monsters)
            {
                if (!m_monsterInfos.ContainsKey(monster.NetID))
                {
                    if (monster.Equals(groupEvent.m_monsters.Last()))
                    {
                        groupEvent.TogetherSkillFlag = true;
                    }
                    continue;
                }

                monster.Skill(groupEvent.m_skillIndex, CombatButtonType.None, -1, Engine.Engine.Instance.Player);
                PauseAI(monster.NetID, false);

                if (monster.Equals(groupEvent.m_monsters.Last()))
                {
                    groupEvent.TogetherSkillFlag = true;
                }
            }
        }

        /// <summary>
        /// Only marks the animation condition as met; Update then applies m_animationDelay and
        /// fires the action.
        /// </summary>
        public void OnPlayAnimation(string animationName, CreatureScript monster)
        {
            foreach (GroupAction groupAction in m_groupActions)
            {
                if(groupAction.m_condition.m_monster == null)
                {
                    continue;
                }
                if(groupAction.m_condition.m_monster.NetID != monster.NetID)
                {
                    continue;
                }

                if (groupAction.m_condition.m_conditionType != ConditionType.Animation)
                {
                    continue;
                }
                if (monster.NetID == groupAction.m_condition.m_monster.NetID && groupAction.m_condition.m_animationName == animationName)
                {
                    groupAction.IsAnimConditionSatisfied = true;
                }
            }
        }

        /// <summary>
        /// Counts uses of the condition's skill index by the condition monster. The threshold is
        /// checked on every skill use, so an m_skillCount of zero or less fires on the first skill
        /// of any index. Example: an m_skillCount of 3 fires on the third use of the matching
        /// index.
        /// </summary>
        public void OnUseSkill(int skillIndex, ServerLibrary.Packets.NetID netID)
        {
            foreach (GroupAction groupAction in m_groupActions)
            {
                if(groupAction.m_condition.m_monster == null)
                {
                    continue;
                }
                if (groupAction.m_condition.m_monster.NetID != netID)
                {
                    continue;
                }
                if (groupAction.m_condition.m_conditionType != ConditionType.Skill)
                {
                    continue;
                }
                if (groupAction.IsSkillConditionSatisfied)
                {
                    continue;
                }
                if (groupAction.m_condition.m_skillIndex == skillIndex)
                {
                    groupAction.SkillCount++;
                }
                if (groupAction.SkillCount >= groupAction.m_condition.m_skillCount)
                {
                    groupAction.IsSkillConditionSatisfied = true;
                    TryAct(groupAction);
                }

            }
        }

        /// <summary>
        /// Each hit on the condition monster lowers m_hitCount, and the action fires when the count
        /// drops below zero. Example: an m_hitCount of 2 fires on the third hit. The condition's
        /// own field is consumed, so the count never resets.
        /// </summary>
        public void OnDamaged(ServerLibrary.Packets.NetID netID)
        {
            foreach (GroupAction groupAction in m_groupActions)
            {
                if(groupAction.m_condition.m_monster == null)
                {
                    continue;
                }
                if (groupAction.m_condition.m_monster.NetID != netID)
                {
                    continue;
                }
                if (groupAction.m_condition.m_conditionType != ConditionType.HitCount)
                {
                    continue;
                }
                if (groupAction.IsDamagedConditionSatisfied)
                {
                    continue;
                }
                groupAction.m_condition.m_hitCount--;
                if (groupAction.m_condition.m_hitCount < 0)
                {
                    groupAction.IsDamagedConditionSatisfied = true;
                    TryAct(groupAction);
                }

            }
        }

        /// <summary>
        /// Dead and Count conditions share the death bookkeeping in m_monsterDictionary; deaths of
        /// NetIDs that are not watched are ignored.
        /// </summary>
        public void OnDie(ServerLibrary.Packets.NetID netID)
        {
            foreach (GroupAction groupAction in m_groupActions)
            {
                if (groupAction.m_condition.m_conditionType != ConditionType.Dead && 
                    groupAction.m_condition.m_conditionType != ConditionType.Count)
                {
                    continue;
                }

                if (groupAction.m_monsterDictionary.ContainsKey(netID))
                {
                    groupAction.m_monsterDictionary[netID] = true;
                }
                else
                {
                    continue;
                }

                // Dead fires once every watched monster has died. Later actions still record this
                // death.
                if (groupAction.m_monsterDictionary.All(x => x.Value))
                {
                    if (groupAction.m_condition.m_conditionType != ConditionType.Dead)
                    {
                        continue;
                    }

                    TryAct(groupAction);
                    continue;
                }

                // Count fires when the number of watched monsters still alive equals m_count.
                // Example: five watched monsters with an m_count of 2 fire on the third death.
                // With an m_count of 0 the all-dead branch above is taken first, so Count does not
                // fire.
                if (groupAction.m_monsterDictionary.Count(x => !x.Value) == groupAction.m_condition.m_count)
                {
                    if (groupAction.m_condition.m_conditionType != ConditionType.Count)
                    {
                        continue;
                    }

                    TryAct(groupAction);
                    continue;
                }
            }
        }

        /// <summary>
        /// Fires each PlayerSkill action once, when the player uses that action's m_playerSkill
        /// index.
        /// </summary>
        public void OnUseSkillPlayer(int skillIndex)
        {
            foreach (GroupAction groupAction in m_groupActions)
            {
                if (groupAction.m_condition.m_conditionType != ConditionType.PlayerSkill)
                {
                    continue;
                }
                if (groupAction.IsPlayerSkillConditionSatisfied)
                {
                    continue;
                }
                if (groupAction.m_condition.m_playerSkill == skillIndex)
                {
                    groupAction.IsPlayerSkillConditionSatisfied = true;
                    TryAct(groupAction);
                }
            }
        }

        /// <summary>
        /// Marks a watched monster as spawned, and the action fires once all watched monsters have
        /// reported. With no watched monsters All is true, so the first report of any spawn fires
        /// it.
        /// </summary>
        public void OnSpawnEnd(ServerLibrary.Packets.NetID netID)
        {
            foreach (GroupAction groupAction in m_groupActions)
            {
                if (groupAction.m_condition.m_conditionType != ConditionType.Spawn)
                {
                    continue;
                }

                if (groupAction.IsSpawnConditionSatisfied)
                {
                    continue;
                }

                if (groupAction.m_monsterDictionary.ContainsKey(netID))
                {
                    groupAction.m_monsterDictionary[netID] = true;
                }

                if (groupAction.m_monsterDictionary.All(x => x.Value))
                {
                    groupAction.IsSpawnConditionSatisfied = true;
                    TryAct(groupAction);
                }
            }
        }

        /// <summary>
        /// Coroutine that waits one frame, then fires every PlayerHpRate action whose
        /// m_playerHpRate is at or above the player's HpRate. It keeps no satisfied flag, so
        /// another run fires the action again unless it has been disabled by then.
        /// </summary>
        public IEnumerator TryActDependOnPlayerHp()
        {
            yield return null;
            foreach (GroupAction groupAction in m_groupActions)
            {
                if (groupAction.m_condition.m_conditionType != ConditionType.PlayerHpRate)
                {
                    continue;
                }
                if (groupAction.m_condition.m_playerHpRate < Engine.Engine.Instance.Player.HpRate)
                {
                    continue;
                }

                TryAct(groupAction);
            }
        }

        /// <summary>
        /// Fires a Trigger action once, when its condition monster enters the exact dummy target
        /// instance named in the condition.
        /// </summary>
        public void OnTriggerEnterMonster(ServerLibrary.Packets.NetID netID, DummyTargetScript dummyTargetScript)
        {
            foreach (GroupAction groupAction in m_groupActions)
            {
                if (groupAction.m_condition.m_conditionType != ConditionType.Trigger)
                {
                    continue;
                }
                if (groupAction.IsTriggerConditionSatisfied)
                {
                    continue;
                }
                if(groupAction.m_condition.m_monster.NetID != netID || !ReferenceEquals(groupAction.m_condition.m_dummyTarget, dummyTargetScript))
                {
                    continue;
                }

                groupAction.IsTriggerConditionSatisfied = true;
                TryAct(groupAction);
            }
        }

        /// <summary>
        /// Runs the action whose condition was met, unless it is disabled.
        /// </summary>
        private void TryAct(GroupAction groupAction)
        {
            if (groupAction.Disabled)
            {
                return;
            }

            Act(groupAction);
        }

        /// <summary>
        /// Socket events are activated first, with the player and this object. The action disables
        /// itself only when it has at least one socket, so actions without sockets can fire again.
        /// </summary>
        private void Act(GroupAction groupAction)
        {
            foreach (EventReceiveSocket socket in groupAction.m_socketEvents)
            {
                socket.Activate(Engine.Engine.Instance.Player, gameObject);
                groupAction.Disabled = true;
            }

            foreach (GroupEvent groupEvent in groupAction.m_groupEvents)
            {
                if(groupEvent.m_eventType == EventType.MoveToDummy)
                {
                    GoToDummyTarget(groupEvent);
                    continue;
                }
                else
                {
                    // Each listed monster is handled by its index, which CalcPosition uses to
                    // place it in formation around the condition monster; only Escort uses the
                    // resulting position.
                    for (int i = 0; i < groupEvent.m_monsters.Count; i++)
                    {
                        CreatureScript monster = groupEvent.m_monsters[i];
                        CreatureScript standardMonster = groupAction.m_condition.m_monster;
                        if (monster == null || standardMonster == null)
                        {
                            continue;
                        }

                        Vector3 position = CalcPosition(standardMonster, groupEvent.m_distance, groupEvent.m_spacing, groupEvent.m_monsters.Count, i, groupEvent.m_escortType, groupEvent.m_maxRandomDistance);

                        NavMeshHit navMeshHit;
                        // An Escort target must lie within 0.1 of the nav mesh under area mask 65;
                        // otherwise that monster is left out and gets no entry.
                        if (groupEvent.m_eventType == EventType.Escort)
                        {
                            if (NavMesh.SamplePosition(position, out navMeshHit, 0.1f, 65) == false)
                            {
                                continue;
                            }
                        }

                        // Each Act stores a new MonsterInfo per monster, replacing any entry
                        // already there for that NetID.
                        MonsterInfo monsterInfo = new MonsterInfo(false, groupEvent.m_maintainTime, false, groupEvent.m_skillCount, groupEvent.m_animationCount, groupEvent.m_animationName);
                        m_monsterInfos[monster.NetID] = monsterInfo;

                        switch (groupEvent.m_eventType)
                        {
                            case EventType.Escort:
                            {
                                // AI is paused for the walk. The arrival callback sets
                                // m_isArrivedCheck on this entry, and OnArriveAcrion waits for it
                                // before handing control back.
                                PauseAI(monster.NetID, true);
                                monster.ReserveMoveToPosition(position, () =>
                                {
                                    monsterInfo.m_isArrivedCheck = true;
                                });
                            }
                            break;
                            case EventType.UseSkill:
                            {

                                // The first cast is reserved here and counted against
                                // m_skillCount; any remaining casts are spent by later Skill
                                // requests through ProcessSkill.
                                monster.ReserveSkill(groupEvent.m_skillIndex, CombatButtonType.None, -1, Engine.Engine.Instance.Player);
                                m_monsterInfos[monster.NetID].m_skillCount--;
                            }
                            break;
                            case EventType.Spawn:
                                {
                                    // Looks for a SubStageScript on the parent object; without
                                    // one, nothing spawns.
                                    SubStageScript subStage = transform.parent.GetComponent<SubStageScript>();
                                    if (subStage != null)
                                    {
                                        // Uses the event's own monster at index i.
                                        subStage.InitMonster(monster);
                                        subStage.ActivateMonster(monster);
                                    }
                                }
                                break;
                            case EventType.Buff:
                                {
                                    AttackTable.BuffInfo buffInfo = groupEvent.m_buffInfo;

                                    // ApplyFrom is wrapped in CombinateStart and CombinateEnd,
                                    // with the monster as the buff source.
                                    BuffApplyer.CombinateStart();
                                    BuffApplyer.ApplyFrom(new BuffTypeID(buffInfo.m_buffTypeID),
                                                       buffInfo.m_buffLevelPerTT,
                                                       buffInfo.m_buffProbabilityPerTT,
                                                       buffInfo.m_buffTarget,
                                                       buffInfo.m_buffTargetMask,
                                                       buffInfo.m_buffRange,
                                                       monster,
                                                       0,
                                                       false);
                                    BuffApplyer.CombinateEnd();
                                }
                                break;
                            case EventType.RunAway:
                                {
                                    PauseAI(monster.NetID, true);
                                    // The flee direction is the monster's offset from the player,
                                    // flattened to XZ for Directions. RunAwayUpdate keeps turning
                                    // the monster toward it until StopRunAway clears IsRunAway.
                                    Vector3 directionFromPlayer = monster.Position - Engine.Engine.Instance.Player.Position;
                                    groupEvent.Directions[monster.NetID] = new Vector2(directionFromPlayer.x, directionFromPlayer.z);
                                    monster.ReserveMoveDirection(directionFromPlayer, true);
                                    groupEvent.IsRunAway = true;
                                    StartCoroutine(StopRunAway(monster, groupEvent));
                                }
                                break;
                            case EventType.Animation:
                                {
                                    // Plays the event animation at Defeat priority and lowers the
                                    // entry's m_animationCount, which ProcessAnimation checks for
                                    // later requests.
                                    monster.ReserveActing(groupEvent.m_animationName, false, 0f, null, 0f, false, 0f, false, Turn.NotChange, Turn.NotChange, true, false, CreatureStates.StatePriority.Defeat);
                                    m_monsterInfos[monster.NetID].m_animationCount--;
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the event's m_maintainTime in scaled seconds, clears IsRunAway and resumes AI.
        /// IsRunAway belongs to the event, so the first coroutine to finish stops the turning for
        /// all its monsters, though every monster waits the same time.
        /// </summary>
        private IEnumerator StopRunAway(CreatureScript monster, GroupEvent groupEvent)
        {
            yield return new WaitForSeconds(groupEvent.m_maintainTime);
            groupEvent.IsRunAway = false;
            PauseAI(monster.NetID, false);
        }

        /// <summary>
        /// Sends each dummy target's monster to its dummy position. The monster is appended to
        /// m_monsters so OnArriveAcrion handles it, and that list grows on every call.
        /// Dictionary.Add throws if the NetID already has an entry, unlike the indexer used in Act.
        /// </summary>
        private void GoToDummyTarget(GroupEvent groupEvent)
        {
            for(int i = 0; i < groupEvent.m_dummyTargets.Length; i++)
            {
                CreatureScript monster = groupEvent.m_dummyTargets[i].m_monster;
                Vector3 position = groupEvent.m_dummyTargets[i].m_dummy.Position;

                groupEvent.m_monsters.Add(monster);
                MonsterInfo monsterInfo = new MonsterInfo(false, groupEvent.m_maintainTime, false, 0, 0, string.Empty);
                m_monsterInfos.Add(monster.NetID, monsterInfo);
                PauseAI(monster.NetID, true);
                monster.ReserveMoveToPosition(position, () =>
                {
                    monsterInfo.m_isArrivedCheck = true;
                });
            }
        }

        /// <summary>
        /// Lateral offsets are symmetric about the condition monster. Example: an even count of 4
        /// with spacing 2 gives odd = 2 and offsets -3, -1, 1, 3; an odd count of 3 with spacing 2
        /// gives odd = 1 and offsets 2, 0, -2. The offset is added along world Z for Front and Back
        /// and along world X for Left and Right, while distance follows the monster's facing.
        /// </summary>
        private Vector3 CalcPosition(CreatureScript standardMonster, float distance, float spacing, int monsterCount, int index, EscortType escoteType, float maxRandomDistance)
        {
            Vector3 standardMonsterPosition = standardMonster.Position;

            float spacingCount;
            int odd = monsterCount / 2;
            if (monsterCount % 2 == 0)
            {
                if (index < odd)
                {
                    spacingCount = (index - odd + 1) * spacing - spacing / 2;
                }
                else
                {
                    spacingCount = (index - odd) * spacing + spacing / 2;
                }
            }
            else
            {
                spacingCount = (odd - index) * spacing;
            }

            switch (escoteType)
            {
                case EscortType.Front:
                    standardMonsterPosition += standardMonster.transform.forward * distance;
                    standardMonsterPosition += new Vector3(0, 0, spacingCount);
                    break;
                case EscortType.Back:
                    standardMonsterPosition -= standardMonster.transform.forward * distance;
                    standardMonsterPosition += new Vector3(0, 0, spacingCount);
                    break;
                case EscortType.Left:
                    standardMonsterPosition -= standardMonster.transform.right * distance;
                    standardMonsterPosition += new Vector3(spacingCount, 0, 0);
                    break;
                case EscortType.Right:
                    standardMonsterPosition += standardMonster.transform.right * distance;
                    standardMonsterPosition += new Vector3(spacingCount, 0, 0);
                    break;
                case EscortType.Around:
                    {
                        // Uses integer division: with 4 monsters the angles are 0, 90, 180 and
                        // 270, while with 7 the step is 51, so the angles stop at 306.
                        // monsterCount is at least 1, because Act calls this inside its loop.
                        int degree = 360 / monsterCount * index;
                        standardMonsterPosition = CalcPosition(standardMonster, degree, distance);
                    }
                    break;
                case EscortType.RandomPosition:
                    {
                        // The float Range gives a distance from 0 to maxRandomDistance, and the
                        // int Range gives a whole angle from 0 to 359.
                        float randDistance = Random.Range(0, maxRandomDistance);
                        int rotation = Random.Range(0, 360);
                        standardMonsterPosition = CalcPosition(standardMonster, rotation, randDistance);
                    }
                    break;
            }

            return standardMonsterPosition;
        }

        /// <summary>
        /// Rotates the monster's forward vector by degree about world Y and scales it by distance.
        /// Example: facing +Z with degree 90 and distance 3 gives a point 3 units along +X.
        /// </summary>
        private Vector3 CalcPosition(CreatureScript monster, float degree, float distance)
        {
            var quaternion = Quaternion.Euler(0, degree, 0);
            var start = monster.transform.forward * distance;
            var result = quaternion * start;

            return monster.transform.position + result;
        }

        /// <summary>
        /// Lazily yields one entry per action, labelled "Group Action" with its index, and yields
        /// nothing when m_groupActions is null.
        /// </summary>
        public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
        {
            get
            {
                if(m_groupActions == null)
                {
                    yield break;
                }
                for(int i = 0; i < m_groupActions.Length; i++)
                {
                    var key = string.Format("Group Action {0}", i);
                    yield return new KeyValuePair<string, EventReceiveSocket[]>(key, m_groupActions[i].m_socketEvents);
                }
            }
        }

        /// <summary>
        /// Replaces each action's socket array with what EventReceiverSocketsCleaner.Cleaning
        /// returns, skipping null actions and null arrays.
        /// </summary>
        public void EventReceiverSocketsCleaning()
        {
            if (m_groupActions == null)
            {
                return;
            }

            for (int i = 0; i < m_groupActions.Length; i++)
            {
                var item = m_groupActions[i];
                if (item == null || item.m_socketEvents == null)
                {
                    continue;
                }

                item.m_socketEvents = EventReceiverSocketsCleaner.Cleaning(item.m_socketEvents);
            }
        }
    }
}
