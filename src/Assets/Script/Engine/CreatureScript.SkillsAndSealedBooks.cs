/*
 * Handles a creature's skill choice, riding and combat state, event forwarding, debug overlays and
 * sealed books, as one part of the partial CreatureScript. Monster skills come from a random pick
 * between two button slots, and each slot is checked against level, use count and cooldown. Event,
 * AI, group action, pet, ridable and state calls are passed to their helper objects and do nothing
 * when that helper is null. Sealed books live in m_creatureInfo.SealedBookInfos. A book must first
 * be added by SealedBookNewerOpen before the stone and socket methods can find it by ID, and each
 * change then refreshes m_sealedBookOptionManager with the whole list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using Assets.Script.Engine.WeaponTrail;

using ServerLibrary.Packets;
using Assets.Script.Engine.Option;
using Assets.Script.Common;
using ResourceProcessScript;

using ResourceProcessScript;

namespace Assets.Script.Engine
{
    public sealed partial class CreatureScript : NetIDScript, IMotionEffectOwner, IMotionSoundOwner, ITransform, IPathAgent, ITarget
    {
        public string CurrentAnimationName { get { return m_animationManager.CurrentAnimationName; } }
        public NormalCombatAIType CombatAIType { get { return m_combatAIType; } }
        /// <summary>
        /// Returns 0 when no skill script instance is attached, so callers can read it before the
        /// skill script exists.
        /// </summary>
        public int SkillLength { get { return (m_skillScriptInstance == null) ? 0 : m_skillScriptInstance.SkillLength; } }

        // 코드에 의한 사망처리 무시시키는 옵션구현 : 몬스터가 이걸 참조할 필요는 없다.
        public bool Respawn { get; set; }

        /// <summary>
        /// Only disables each drawer in m_weaponTrailDrawers. The dictionary keeps its entries, so
        /// the same drawers stay registered and can be used again later.
        /// </summary>
        public void DisableTrailDrawers()
        {
            foreach (IWeaponTrailDrawer drawer in m_weaponTrailDrawers.Values)
            {
                drawer.Disable();
            }
        }

        // 확률에 따라 몬스터가 스킬을 사용하는 조건으로 사용중. m_combatAISkillIndices 을 참조하지 않는다.
        // 몬스터는 최대 2가지 종류만 사용하므로 0,1 혹은 1,0 만 탐색한다.
        public bool FindAvailableSkillID(out int skillID, out CombatButtonType buttonType)
        {
            // With integer arguments, Random.Range leaves out the upper bound, so buttonIndex is 0
            // or 1 with equal odds. That picks which of the two slots is tried first.
            int buttonIndex = UnityEngine.Random.Range(0, 2);
            buttonType = AttackTable.ButtonMapping.GetButtonType(buttonIndex);
            skillID = ButtonMapping.SkillIDs[buttonIndex];

            int needLevel;
            // A slot passes only if all three checks succeed: required level first, then use count
            // and cooldown. The needLevel output is not used here.
            if (CheckSkillRequireLevel(buttonType, skillID, out needLevel))
            {
                if (CheckSkillUseCount(buttonType) && CheckSkillCoolTime(buttonType))
                    return true;
            }

            // Tries the other slot. For example, if 1 was drawn and failed, (1 + 1) % 2 gives 0,
            // so both slots are checked at most once each.
            buttonIndex = (buttonIndex + 1) % 2;
            buttonType = AttackTable.ButtonMapping.GetButtonType(buttonIndex);
            skillID = ButtonMapping.SkillIDs[buttonIndex];

            if (CheckSkillRequireLevel(buttonType, skillID, out needLevel))
            {
                if (CheckSkillUseCount(buttonType) && CheckSkillCoolTime(buttonType))
                    return true;
            }
            // When neither slot passes, both outputs are reset so the caller never sees the values
            // left from the second attempt.
            skillID = -1;
            buttonType = CombatButtonType.None;
            return false;
        }

        public void CreateIndicator(Vector3 destination)
        {
            // Indicators exist only for the local player's own creature. The call is ignored for
            // every other creature.
            if (!IsMySelf) return;

            m_indicator = new TriggerIndicator(destination);
        }
        public void DeleteIndicator()
        {
            if (!IsMySelf) return;

            // The UI is hidden before the reference is dropped. A second call finds null and does
            // nothing.
            if (m_indicator != null)
            {
                m_indicator.HideIndicatorUI();
                m_indicator = null;
            }
        }
        public CreatureInfo ExtractInfo()
        {
            // Builds a snapshot of this creature from its current fields. MaxHp is always filled
            // as -1 here rather than taken from m_stat. Equipment goes through
            // ExtractEquippedItems, and mastered skills come from the skill grown manager.
            return new CreatureInfo
            {
                CreatureType = this.m_creatureType,
                CreatureName = this.Name,
				UserName = this.UserName,
				GuildName = this.GuildName,
				GuildEmblemMiniInfo = GuildMarkInfo,
                ClassID = this.m_classID,
                NetID = new NetID(m_netID),
                MaxHp = -1,
                Level = m_stat.Level,
                Exp = m_stat.Exp,
                EquipItems = this.ExtractEquippedItems(),
                MasteredSkillGrownIDs = m_skillGrownManager.ExtractMasteredSkillGrownIDs(),
                EquippedTitle = this.EquippedTitle,
                RoyalRank = this.RoyalRank
            };
        }
        private InventoryItem[] ExtractEquippedItems()
        {
            List<InventoryItem> equippedItems = new List<InventoryItem>();
            // Empty and expired slots are skipped, so the result can be shorter than m_equipItems
            // and does not keep slot positions. For example, slots [A, null, B expired, C] give
            // [A, C].
            for (int i = 0; i < m_equipItems.Length; ++i)
            {
                InventoryItem item = m_equipItems[i];
                if (item != null && !item.IsExpired())
                    equippedItems.Add(item);
            }
            return equippedItems.ToArray();
        }

        #region Groggy
        public GroggyInfo GroggyInfo
        {
            get { return m_groggyInfo; }
        }
        #endregion Groggy

        #region Ridable

        public int LevelTableID
        {
            get { return m_levelTableID; }
        }

        public Vector3 SaddlePosition
        {
            get
            {
                // A creature with no ridable script reports the zero vector as its saddle
                // position.
                if (m_ridableScript == null)
                {
                    return Vector3.zero;
                }
                else
                {
                    return m_ridableScript.SaddlePosition;
                }
            }
        }

        public bool FixSpawnRotation
        {
            get { return m_fixSpawnRotation; }
        }

        public bool IsShowWindowCreature
        {
            get { return m_isShowWindowCreature; }
        }

        public float AttackRange
        {
            get
            {
                // While skilling, the range comes from the skill at m_skillingIndex. Otherwise it
                // comes from the normal attack. Both branches read m_skillScriptInstance, so this
                // getter needs that instance to be set.
                if (IsSkilling)
                {
                    return m_skillScriptInstance.m_skills[m_skillingIndex].Range;
                }

                return m_skillScriptInstance.m_normalAttack.Range;

            }
        }

        public ITarget WaitingAttackingTarget
        {
            get;
            set;
        }

        public float Groggy2RegistCount
        {
            get { return m_groggy2RegistCount; }
        }

        public bool ExcludeGainExp
        {
            get { return m_excludeGainExp; }
            set { m_excludeGainExp = value; }
        }

        public int[] RidableSkillIndices
        {
            get
            {
                // Returns null rather than an empty array when the creature is not ridable, so
                // callers must check for null.
                if (m_ridableScript == null)
                {
                    return null;
                }

                return m_ridableScript.SkillIndices;
            }
        }

        public CreatureScript RidingCreature
        {
            get { return m_ridable; }
        }

        public float DamageRateFromOtherPlayerWhenInvincible
        {
            get;
            set;
        }

        #endregion Ridable

        #region CallSpecificEventFunction
        /// <summary>
        /// Each Call method in this region passes the event on to m_eventScript with this creature
        /// as the first argument. Nothing happens when no event script is attached.
        /// </summary>
        public void CallSpecificAttackEvent(CreatureScript target)
        {
            if (m_eventScript == null)
                return;

            m_eventScript.OnSpecificAttack(this, target);
        }

        public void CallSpecificAttackEventHitOnce()
        {
            if (m_eventScript == null)
                return;

            m_eventScript.OnSpecificAttackHitOnce(this);
        }

        public void CallSpecificAttackBeforeHit()
        {
            if (m_eventScript == null)
                return;

            m_eventScript.OnSpecificAttackBeforeHit(this);
        }

        public void CallSpecificDefeatEvent(CreatureScript attacker)
        {
            if (m_eventScript == null)
                return;

            m_eventScript.OnSpecificDefeat(this, attacker);
        }

        public void CallStateChange(CreatureStateType creatureStateType)
        {
            if (m_eventScript == null)
                return;

            m_eventScript.OnStateChange(this, creatureStateType);
        }
        #endregion CallSpecificEventFunction

        private void RemoveFromRepository()
        {
            // Removes the creature only if it was added earlier and the repository still exists.
            // m_ai is cleared in every case, so later ComeBack, UseTheSkill and
            // ClearPreviousTarget calls do nothing.
            if (m_addToRepository && Engine.Instance.CreatureRepository != null)
            {
                Engine.Instance.CreatureRepository.Remove(NetID);
            }

            m_ai = null;
        }

        public void ComeBack(bool value)
        {
            // Passed to the AI. Creatures without AI, or whose AI was cleared on removal, ignore
            // it.
            if (m_ai != null)
            {
                m_ai.ComeBack(value);
            }
        }

        public void UseTheSkill(int skillIndex)
        {
            if (m_ai != null)
            {
                m_ai.UseTheSkill(skillIndex);
            }
        }

        public void UseRageSkill()
        {
            // Only a creature this client controls may start the rage skill. If that skill is
            // already the current skilling index, the call returns so the running skill is not
            // restarted.
            if (IsUnderMyControl == false) return;

            int skillIndex = ButtonMapping.RageSkill;
            if (m_skillingIndex == skillIndex)
                return;

            // A missing skill logs an error and returns before the AI, the group action or the
            // state manager are touched.
            AttackTable.Attack skill = GetSkill(skillIndex);
            if (skill == null)
            {
                Debug.LogError(String.Format("Skill index {0} for {1} does not exist. ", skillIndex, name));
                return;
            }

            if (m_ai != null)
            {
                // The AI is paused for 2 seconds before the skill is forced, so its own decisions
                // are held back while the rage skill starts.
                m_ai.PauseForTime(2f);
            }

            if (m_groupActionScript != null)
            {
                // The group action is told about the skill before the state manager forces it.
                m_groupActionScript.OnUseSkill(skillIndex, NetID);
            }

            // Forces the skill with no button, -1 and no extra target data, as a plain Skill
            // attack.
            m_stateManager.ForceSkill(skill, skillIndex, AttackType.Skill, CombatButtonType.None, -1, null, false, 0f);
        }

        public void UseStrikerSkill(int skillIndex)
        {
            if (IsUnderMyControl == false) return;

            AttackTable.Attack skill = GetSkill(skillIndex);

            if (skill == null)
            {
                Debug.LogError(String.Format("Skill index {0} for {1} does not exist. ", skillIndex, name));
                return;
            }

            // Unlike UseRageSkill, there is no check against the current skilling index, no AI
            // pause and no group action notice. The skill's priority is set to Rare and it is then
            // forced as a tag striker skill.
            skill.Priority = AttackTable.AttackPriority.Rare;

            m_stateManager.ForceSkill(skill, skillIndex, AttackType.TagStrikerSkill, CombatButtonType.None, -1, null, false, 0f);
        }

        // 그로기 스킬 발동 조건이 실패면 호출해줍니다. state의 modifyAction()을 동작시키기 위해..
        public void GroggySkillFail()
        {
            m_stateManager.GroggySkillFail();
        }

        public bool CheckMonsterSkillCoolTime(int skillIndex)
        {
            // With no cooldown manager, every monster skill counts as available.
            if (m_monsterSkillCooltimeManager == null)
                return true;

            return m_monsterSkillCooltimeManager.IsAvailable(skillIndex);
        }

        public void OnHitStart(int skillIndex)
        {
            // Hit start and end are passed only to the ridable script. Creatures that are not
            // ridable ignore them.
            if (m_ridableScript != null)
                m_ridableScript.OnHitStart(skillIndex);
        }

        public void OnHitEnd(int skillIndex)
        {
            if (m_ridableScript != null)
                m_ridableScript.OnHitEnd(skillIndex);
        }

        public void InitGroggyValue()
        {
            // Resets the accumulated groggy value to zero.
            m_groggyValue = 0;
        }

        public bool IsDeepSleep { get; set; }
        public bool RaidCounterAttackEnabled { get { return m_raidCounterAttackEnabled; } }
        public int RaidCounterAttackPercent { get { return m_raidCounterAttackPercent; } }

        public bool CurrentAttackNullifyInvincible
        {
            get;
            set;
        }

        public void ForceNextState(bool crossFadeOff = false)
        {
            // Cross-fade is turned off before the update, so the transition made in this same
            // update already uses that setting.
            if (crossFadeOff == true)
            {
                CrossFadeOffOnce();
            }

            // Runs the state manager's Update right away instead of waiting for the next frame, so
            // a pending state change happens now.
            m_stateManager.Update();
        }

        public bool GuardCounter(float rotationY, CreatureScript attacker)
        {
            return m_stateManager.GuardCounter(rotationY, attacker);
        }

        public float AudioVolumeForCreature
        {
            get
            {
                // Other players are scaled by the configured other-player volume, except in
                // player-vs-player fight combat types. The local creature, monsters and PvP fights
                // use full volume 1.
                if (IsOtherPlayer && CombatTypeHelper.IsPlayerVSFightType(Engine.Instance.CombatType) == false)
                {
                    return Engine.Instance.DataManager.m_otherPlayerVolume;
                }

                return 1f;
            }
        }

        private bool IsOtherPlayer
        {
            get
            {
                // True only for a Player-type creature that is not the local player's own
                // creature.
                if (this.CreatureType != CreatureType.Player)
                    return false;
                return !IsMySelf;
            }
        }

        public float GroggyPossibleDistanceOffset { get { return m_groggyPossibleDistanceOffset; } }

        public bool DoNotSendPacket { get; set; }

        // 몬스터는 사용하지 않음
        public HashSet<NetID> ElectricShockAttacker { get; private set; }

        public bool WasGroggyRidableState { get; set; }

        public void JumpAcross(Vector3 destination)
        {
            m_stateManager.JumpAcross(destination);
        }

        public void ShowBossDirection()
        {
            // Nothing is shown unless boss direction is enabled and its data exists. It also stops
            // when the combat HUD scene is missing.
            if (m_bossDirectionEnabled == false || m_bossDirectionData == null)
                return;

            CombatHUDScene hudScene = Engine.Instance.UIContainer.CombatHUDScene;
            if (hudScene == null)
                return;

            // When this creature is the boss, its own NameID is used. Otherwise the boss name ID
            // comes from the direction data.
            int nameID = m_bossDirectionData.targetIsBoss == true ? NameID : m_bossDirectionData.bossName;
            if (m_bossDirectionData.playMusic == true)
                Engine.Instance.PlayBossEncounterSound();

            hudScene.ShowDirectionDialog(m_bossDirectionData.delay, nameID, m_bossDirectionData.interpolationTime,
                                         m_bossDirectionData.targetIsRanker, Name);
        }

        /// <summary>
        /// Uses the same guards as ShowBossDirection, so a creature that never showed the dialog
        /// does not close another one.
        /// </summary>
        public void HideBossDirection()
        {
            if (m_bossDirectionEnabled == false || m_bossDirectionData == null)
                return;

            CombatHUDScene hudScene = Engine.Instance.UIContainer.CombatHUDScene;
            if (hudScene == null)
                return;

            hudScene.CloseDirectionDialog();
        }

        public Vector3 GetValidPosition(Vector3 destination)
        {
            NavMeshHit hitinfo;

            // This fixed mask is used only when the creature has no NavMeshAgent. Otherwise the
            // agent's own area mask replaces it.
            int navMeshLayerMask = 65;

            if (m_navMeshAgent != null)
                navMeshLayerMask = m_navMeshAgent.areaMask;

            // Looks for the nearest navmesh point within 20 units. If none is found, the
            // destination is returned unchanged, so the result is not always on the navmesh.
            if (NavMesh.SamplePosition(destination, out hitinfo, 20f, navMeshLayerMask) == true)
                destination = hitinfo.position;

            return destination;
        }

        public int GetEquippedWeaponEffectType()
        {
            // Without an equipment script there is no weapon effect type: -1 is neither 0 nor 1.
            if (m_equipScript == null)
                return -1;

            // Visible weapons are checked in the order they are drawn, the highest floor first:
            // team weapon, look costume, stat costume, then the weapon itself. A hidden slot is
            // skipped even when an item is in it.
            EquipIndex[] weaponSlots = { EquipIndex.TeamWeapon, EquipIndex.LookCostumeWeapon, EquipIndex.StatCostumeWeapon, EquipIndex.Weapon };
            // The first slot that is both filled and visible wins. For example, a hidden team
            // weapon plus a look costume weapon returns the look costume's effect type, even when
            // the Weapon slot also holds an item.
            foreach (EquipIndex slot in weaponSlots)
            {
                InventoryItem weapon = m_equipItems[(int)slot];
                if (weapon != null && m_equipItemsInvisible[(int)slot] == false)
                {
                    return weapon.Info.EffectType;
                }
            }

            // When no weapon slot is both filled and visible, the equipment script's naked weapon
            // effect type is used.
            return m_equipScript.m_nakedWeaponEffectType;
        }

        public void SetNavMeshAgentOffset(float offset)
        {
            // Has no effect for creatures without a NavMeshAgent.
            if (m_navMeshAgent != null)
                m_navMeshAgent.baseOffset = offset;
        }

        public void ShowGuardEffect()
        {
            // Guard effects need the motion effect instance. Without one, show and hide do
            // nothing.
            if (m_motionEffectInstance == null)
                return;

            m_motionEffectInstance.ShowGuardEffect();
        }

        public void HideGuardEffect()
        {
            if (m_motionEffectInstance == null)
                return;

            m_motionEffectInstance.HideGuardEffect();
        }

        public void SetGroupAction(GroupActionScript groupActionScript)
        {
            // Stores the script that OnSpawnEnd, OnTriggerEnterMonster, OnActingEnd and
            // UseRageSkill report to. Passing null detaches the creature from the group action.
            m_groupActionScript = groupActionScript;
        }

        public void SetStartPosition(Vector3 position)
        {
            StartPosition = position;
        }

        public void OnSpawnEnd(NetID netID)
        {
            if (m_groupActionScript != null)
            {
                m_groupActionScript.OnSpawnEnd(netID);
            }
        }

        public void OnTriggerEnterMonster(NetID netID, DummyTargetScript dummyTargetScript)
        {
            if (m_groupActionScript != null)
            {
                m_groupActionScript.OnTriggerEnterMonster(netID, dummyTargetScript);
            }
        }

        /// <summary>
        /// Reports the finished animation to the group action. If it matches the animation expected
        /// in this creature's entry, the entry's remaining count goes down by one.
        /// </summary>
        public void OnActingEnd(string animationName)
        {
            if (m_groupActionScript != null)
            {
                m_groupActionScript.Animation(NetID, animationName);

                // The lookup by NetID expects this creature's entry to be present in
                // m_monsterInfos.
                if (m_groupActionScript.m_monsterInfos[NetID].m_animationName == animationName)
                {
                    m_groupActionScript.m_monsterInfos[NetID].m_animationCount--;
                }
            }
        }

        public void ClearPreviousTarget(ITarget target)
        {
            if (m_ai != null)
            {
                m_ai.ClearPreviousTarget(target);
            }
        }

        public void SetPetInGameMode(bool enable)
        {
            // The pet methods below pass their argument straight to the pet manager and do nothing
            // when there is none.
            if (m_petManager != null)
                m_petManager.SetPetInGameMode(enable);
        }

        public void SetPetHideMode(bool visible)
        {
            if (m_petManager != null)
                m_petManager.HidePet(visible);
        }

        public Transform GetPetTransform()
        {
            return m_petManager != null ? m_petManager.GetTransform() : null;
        }

        public void ForceSetPlayPetAnimation(string animationName)
        {
            if (m_petManager != null)
                m_petManager.ForceSetPlayAnimation(animationName);
        }

        public bool IsMyTransform(Transform compareTransform)
        {
            // Compares by reference identity, not with Unity's overloaded equality, so only this
            // exact Transform object matches.
            return ReferenceEquals(compareTransform, transform);
        }

        //포효 탈을 타고 있던 유저가 벗었을때 인공지능 초기화
        public void SwitchToDefaultTargetFinder()
        {
            // Has no effect once m_ai has been cleared or was never set.
            if (m_ai != null)
            {
                m_ai.CreateDefaultTargetFinder();
            }
        }

        public AttackTable.Attack GetAttackStateInfo()
        {
            // Returns null outside the Attack state. The cast below relies on the current state
            // object being an AttackState whenever the type is Attack.
            if (CurrentStateType != CreatureStateType.Attack)
                return null;

            CreatureStates.AttackState attackState = (CreatureStates.AttackState)m_stateManager.CurrentState;
            return attackState.AttackInfo;
        }

        public Vector3 SkillTargetPosition
        {
            get;
            set;
        }

        public float AnimatorSpeed { get { return m_animationManager.AnimaorSpeed; } }

        #region LicensedValue
        public float OneForAllTimeStamp
        {
            get;
            set;
        }

        public bool CanChangeRaidTarget
        {
            get;
            set;
        }
        #endregion LicensedValue

        public OptionGroup CurrentOptionGroup
        {
            get;
            set;
        }

        public List<ITarget> HitIgnoreTargets { get { return m_hitIgnoreTargets; } }
        public bool IsTankSiegeMode
        {
            get;
            set;
        }

        public bool IsGateAttackable
        {
            get;
            set;
        }

        public bool IsAttachSticked
        {
            get;
            set;
        }

        public void SetEnableLod(bool enable)
        {
            // Reloads part assets only when the LOD setting actually changes. Setting the same
            // value again does not start another reload. The reload uses asynchronous asset
            // loading.
            if (m_equipScript != null && m_equipScript.UseLod != enable)
            {
                m_equipScript.UseLod = enable;
                m_equipScript.ReloadPartsAssets(LoadPolicy.AsyncAsset);
            }
        }
        public void ReleaseInTheAir()
        {
            m_stateManager.ReleaseInTheAir();
        }

        public void ReleaseFreeze()
        {
            m_stateManager.ReleaseFreeze();
        }

        #region StatOnGUI
        // 캐릭터 스탯 정보 보여주기
        private void OnGUI()
        {
            // 다른 캐릭터 스탯 보기
            if (Engine.Instance.IsShowStatMode)
            {
                // PickCreature only acts for the local player's own creature. Other creatures call
                // it, but it has no effect for them.
                PickCreature();

                // 본인이 아닌 캐릭터를 클릭하면 스킵
                if (!ReferenceEquals(Engine.Instance.Player, this))
                {
                    return;
                }

                // Until a creature is clicked, the panel shows the local player's own stats.
                if (m_creatureForStat == null)
                {
                    m_creatureForStat = Engine.Instance.Player;
                }

                // Offsets scale with the screen. On a 1920x1080 screen x = 96 and y = 216. Unity's
                // Rect takes x, y, width and height, so the last two arguments are sizes.
                float x = Screen.width * 0.05f;
                float y = Screen.height * 0.2f;

                GUIStyle style = new GUIStyle(GUI.skin.label) { fontStyle = FontStyle.Bold };
                string result = string.Format("Name : [{0}]\n", m_creatureForStat.Name);

                style.fontSize = 18;
                style.normal.textColor = new Color(255, 0, 255);

                // The name line is drawn 20 pixels above the first stat block.
                GUI.Label(new Rect(x, y - 20, x + 300, y + 200), result, style);

                // The four stat blocks form a two-by-two grid: this one at (x, y), the next beside
                // it at x + 350, and the last two 250 pixels lower.
                result = string.Format("Offence : [{0}]\nInc Skill Damage Percent : [{1}]\nInc Damage Percent : [{2}]\nAttack Stability Percent: [{3}]\nInc HitRate Percent : [{4}]\nCritical Percent : [{5}]\nInc Critical Damage Percent : [{6}]\nDamage Reflect Percent : [{7}]\nDamage Reflect Short Percent : [{8}]\nDamage Reflect Long Percent : [{9}]\nAttack Speed : [{10}]\n",
                m_creatureForStat.Stat.FinalOffenceValue,
                m_creatureForStat.Stat.IncSkillDamagePercent.Raw,
                m_creatureForStat.Stat.IncDamagePercent.Raw,
                m_creatureForStat.Stat.AttackStabilityPercent.Raw,
                m_creatureForStat.Stat.IncHitRatePercent.Raw,
                m_creatureForStat.Stat.CriticalHitPercent.Raw,
                m_creatureForStat.Stat.IncCriticalDamagePercent.Raw,
                m_creatureForStat.Stat.ReflectPercent.Raw,
                m_creatureForStat.Stat.ReflectShortPercent.Raw,
                m_creatureForStat.Stat.ReflectLongPercent.Raw,
                m_creatureForStat.Stat.AttackSpeed.Raw);

                style.fontSize = 17;
                style.normal.textColor = new Color(255, 0, 0);

                GUI.Label(new Rect(x, y, x + 300, y + 200), result, style);

                result = string.Format("Defence : [{0}]\nDec Damage Percetn : [{1}]\nDec Critical Damage Percent : [{2}]\nCritical Registance Percent : [{3}]\nAvoid Percent : [{4}]\nDebuff Immun Percent : [{5}]\nFire Elemental Value : [{6}]\nWood Elemental Value : [{7}]\nWater Elemental Value : [{8}]",
                m_creatureForStat.Stat.FinalDefenceValue,
                m_creatureForStat.Stat.DecDamagePercent.Raw,
                m_creatureForStat.Stat.DecCriticalDamagePercent.Raw,
                m_creatureForStat.Stat.CriticalResistPercent.Raw,
                m_creatureForStat.Stat.AvoidPercent.Raw,
                m_creatureForStat.Stat.DebuffImmunPercent.Raw,
                m_creatureForStat.FireElementalValue,
                m_creatureForStat.WoodElementalValue,
                m_creatureForStat.WaterElementalValue);

                style.normal.textColor = new Color(0, 255, 0);

                GUI.Label(new Rect(x, y + 250, x + 300, y + 510), result, style);

                result = string.Format("Move Speed : [{0}]\nInc Special Rune Percent : [{1}]\nReduce Aggro Percent : [{2}]\nExperience : [{3}]\nInc Gold Percent : [{4}]\nMax Groggy Value : [{5}]\nInc Groggy Percent : [{6}]\nInc Groggy Down Percent : [{7}]",
                m_creatureForStat.Stat.MoveSpeed.Raw,
                m_creatureForStat.Stat.IncSpecialRunePercent.Raw,
                m_creatureForStat.Stat.ReduceAggroPercent.Raw,
                m_creatureForStat.Stat.Exp.RawValue,
                m_creatureForStat.Stat.IncGoldPercent.Raw,
                m_creatureForStat.Stat.MaxGroggyValue,
                m_creatureForStat.Stat.IncGroggyPercent.Raw,
                m_creatureForStat.Stat.IncGroggyDownPercent.Raw);

                style.normal.textColor = new Color(0, 0, 255);

                GUI.Label(new Rect(x + 350, y + 250, x + 550, y + 510), result, style);

                result = string.Format("Inc Konckdown Time : [{0}]\nInc Appear Ridable Percent : [{1}]\nInc Additional Deal Radius : [{2}]\nInc Support Soldier MaxHp Percent : [{3}]\nInc Support Soldier Offence Percent : [{4}]\nInc Support Soldier Defence Percent : [{5}]\nDec Long Damage Percent : [{6}]\nDec Short Damage Percent : [{7}]\nDec Cooltime Percent : [{8}]\n",
                m_creatureForStat.Stat.IncKnockdownTime.Raw,
                m_creatureForStat.Stat.IncAppearRidablePercent.Raw,
                m_creatureForStat.Stat.IncAppearRidablePercent.Raw,
                m_creatureForStat.Stat.IncSupportSoldierMaxHpPercent.Raw,
                m_creatureForStat.Stat.IncSupportSoldierOffencePercent.Raw,
                m_creatureForStat.Stat.IncSupportSoldierDefencePercent.Raw,
                m_creatureForStat.Stat.DecLongDamagePercent.Raw,
                m_creatureForStat.Stat.DecShortDamagePercent.Raw,
                m_creatureForStat.Stat.DecCooltimePercent.Raw);

                style.normal.textColor = new Color(0, 255, 255);

                GUI.Label(new Rect(x + 350, y, x + 550, y + 200), result, style);

            }
            // 콤보 체크
            if (Engine.Instance.IsShowCombo)
            {
                // The combo display is separate from stat mode and reads the combo count from the
                // player combat UI manager.
                float x = Screen.width * 0.05f;
                float y = Screen.height * 0.2f;

                GUIStyle style = new GUIStyle(GUI.skin.label) { fontStyle = FontStyle.Bold };
                string result = string.Format("ComboCount : [{0}]", Engine.Instance.PlayerCombatUIManager.ComboCount);

                style.fontSize = 22;
                style.normal.textColor = new Color(200, 0, 0);

                GUI.Label(new Rect(x + 780, y + 160, x + 980, y + 360), result, style);
            }
            if (Engine.Instance.IsShowAllDamage)
            {
                float x = Screen.width * 0.05f;
                float y = Screen.height * 0.2f;

                GUIStyle style = new GUIStyle(GUI.skin.label) { fontStyle = FontStyle.Bold };

                style.fontSize = 22;
                style.normal.textColor = new Color(200, 0, 0);

                // The loop includes ShowDamageCheatIndex itself, so index + 1 rows are drawn. Each
                // row sits 20 pixels below the last, column 0 holds damage, column 1 holds combo,
                // and row numbers start at 1.
                for (int i = 0; i <= Engine.Instance.ShowDamageCheatIndex; i++)
                {
                    string result = string.Format("{0} : Damage : [{1}], Combo : [{2}]", i + 1, Engine.Instance.DamageAndComboCheatArray[i, 0], Engine.Instance.DamageAndComboCheatArray[i, 1]);
                    GUI.Label(new Rect(x + 620, y + 180 + (i * 20), x + 820, y + 380 + (i * 20)), result, style);
                }
            }
        }
        #endregion StatOnGUI

        #region AutoCounter
        private void AutoCounter()
        {
            // Runs only once AutoCounterTime has reached 8.
            if (AutoCounterTime < 8.0f)
                return;

            // Looks for an enemy within 20 units; nothing happens when none is found.
            ITarget target = TargetFinder.GetEnemy(this, 20.0f, null);
            if (target == null)
                return;
            // Resolves the found target to its CreatureScript by NetID, then counters facing the
            // current RotationY.
            CreatureScript creatureTarget = Engine.Instance.CreatureRepository.Get(target.NetID);
            GuardCounter(RotationY, creatureTarget);
            // The timer is reset after every attempt, whatever GuardCounter returned, so the next
            // automatic counter needs another 8.
            AutoCounterTime = 0;
        }
        #endregion AutoCounter

        private void PickCreature()
        {
            // Only the local player's own creature reads input here.
            if (IsMySelf)
            {
                Vector3? inputPos = null;

                if (Input.GetMouseButtonDown(0))
                {
                    inputPos = Input.mousePosition;
                }

                // A touch replaces a mouse click from the same frame, so on touch devices the
                // first touch decides the pick.
                if (Input.touchCount > 0)
                {
                    inputPos = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
                }

                if (inputPos != null)
                {
                    Ray ray = UnityEngine.Camera.main.ScreenPointToRay((Vector3)inputPos);
                    // RaycastAll does not sort hits by distance. The first hit in the returned
                    // array whose collider has the "Creature" tag is chosen, and it may not be the
                    // nearest one.
                    RaycastHit[] hits = Physics.RaycastAll(ray);

                    foreach (RaycastHit hit in hits)
                    {
                        if (hit.collider.gameObject.CompareTag("Creature"))
                        {
                            m_creatureForStat = hit.transform.GetComponent<CreatureScript>();
                            break;
                        }
                    }
                }
            }

        }

        public void SetDispatch(bool isDispatch)
        {
            // isDispatch picks between two fixed hide values, applied at neutral priority. The
            // mark script is then told about the same dispatch state.
            Hide((CreatureHide)(isDispatch ? 47 : 0), CreatureHidePriority.Neutral);

            if (m_markScript != null)
                m_markScript.SetDispatch(isDispatch);
        }

        /// <summary>
        /// Linear search by book ID that returns the first match, or null when the book has not
        /// been opened.
        /// </summary>
        protected SealedBookInfo FindSealedBook(int bookID)
        {
            for (int i = 0; i < m_creatureInfo.SealedBookInfos.Length; ++i)
            {
                SealedBookInfo sealedBookInfo = m_creatureInfo.SealedBookInfos[i];
                if (sealedBookInfo.SealedBookID == bookID)
                {
                    return sealedBookInfo;
                }
            }

            return null;
        }

        public void SealedBookNewerOpen(int bookID)
        {
            // The new book goes at the old length. For example, with 2 books the array grows to 3
            // and the new entry is index 2. The ID is not checked for duplicates, so opening one
            // ID twice adds two entries and FindSealedBook returns the first.
            int index = m_creatureInfo.SealedBookInfos.Length;
            Array.Resize<SealedBookInfo>(ref m_creatureInfo.SealedBookInfos,
                m_creatureInfo.SealedBookInfos.Length + 1);

            SealedBookTableInfo sealedBookTableInfo = MissionTable.GetSealedBookTableInfo(bookID);

            m_creatureInfo.SealedBookInfos[index] = new SealedBookInfo();
            m_creatureInfo.SealedBookInfos[index].SealedBookID = bookID;
            // The socket count is stored as a byte from the table's count. Socket types are copied
            // one by one from the table.
            m_creatureInfo.SealedBookInfos[index].SealedBookSocketCount = (byte)sealedBookTableInfo.SocketCount;
            int typeCount = sealedBookTableInfo.SocketTypes.Length;
            m_creatureInfo.SealedBookInfos[index].SealedBookSocketType = new int[typeCount];

            for (int i = 0; i < typeCount; ++i)
            {
                m_creatureInfo.SealedBookInfos[index].SealedBookSocketType[i] = sealedBookTableInfo.SocketTypes[i];
            }

            // Every new book gets 5 stone slots, all set to Invalid, whatever its socket count.
            m_creatureInfo.SealedBookInfos[index].SealedBookStones = new StackItemTableID[5];
            for (int i = 0; i < 5; ++i)
            {
                m_creatureInfo.SealedBookInfos[index].SealedBookStones[i] = StackItemTableID.Invalid;
            }
        }

        public void SealedBookStoneAppend(int bookID, int socketPosition, StackItemTableID stackItemTableID)
        {
            SealedBookInfo sealedBook = FindSealedBook(bookID);
            // A stone is placed only when the book exists and socketPosition is below its socket
            // count. The options are then rebuilt from the whole book list.
            if (sealedBook != null && sealedBook.SealedBookSocketCount > socketPosition)
            {
                sealedBook.SealedBookStones[socketPosition] = stackItemTableID;
                m_sealedBookOptionManager.Refresh(m_creatureInfo.SealedBookInfos);
            }
        }

        public void SealedBookStoneChange(int bookID, int socketPosition, StackItemTableID stackItemTableID)
        {
            SealedBookInfo sealedBook = FindSealedBook(bookID);
            // Has the same guard and effect as SealedBookStoneAppend: it overwrites the slot and
            // rebuilds the options.
            if (sealedBook != null && sealedBook.SealedBookSocketCount > socketPosition)
            {
                sealedBook.SealedBookStones[socketPosition] = stackItemTableID;
                m_sealedBookOptionManager.Refresh(m_creatureInfo.SealedBookInfos);
            }
        }

        public void SealedBookStoneRemove(int bookID, int[] socketPosition)
        {
            SealedBookInfo sealedBook = FindSealedBook(bookID);

            // Every listed position is reset to Invalid, and the options are refreshed once after
            // the loop, so removing several stones costs only one refresh.
            if (sealedBook != null)
            {
                for (int i = 0; i < socketPosition.Length; ++i)
                    sealedBook.SealedBookStones[socketPosition[i]] = StackItemTableID.Invalid;
                m_sealedBookOptionManager.Refresh(m_creatureInfo.SealedBookInfos);
            }
        }

        public void SealedBookSocketTypeChange(int bookID, int socketPosition, int socketType)
        {
            SealedBookInfo sealedBook = FindSealedBook(bookID);
            // Changes one socket's type under the same existence and socket-count guard, then
            // refreshes the options.
            if (sealedBook != null && sealedBook.SealedBookSocketCount > socketPosition)
            {
                sealedBook.SealedBookSocketType[socketPosition] = socketType;
                m_sealedBookOptionManager.Refresh(m_creatureInfo.SealedBookInfos);
            }
        }

        public void ClearMotionEffectAndSound()
        {
            // Clears both effects and sounds, and only when an animation manager exists.
            if (m_animationManager != null)
            {
                m_animationManager.ClearMotionEffect();
                m_animationManager.ClearMotionSound();
            }
        }

        public bool GetUsingBless(int index)
        {
            // Reads UsingBless directly by index.
            return m_creatureInfo.UsingBless[index];
        }

        public void UpdateMark()
        {
            if (m_markScript != null)
                m_markScript.ChangeMark();
        }

        public bool IsHitIgnoreTarget(ITarget target)
        {
            // An empty list returns false at once. Entries that Util.IsNull reports are skipped,
            // and the rest are compared by reference.
            return m_hitIgnoreTargets.Count != 0 && m_hitIgnoreTargets.Exists((it) =>
            {
                if (Util.IsNull(it) == true)
                    return false;

                return it == target;
            });
        }

        public bool IsExpiredSealedSocket()
        {
            for (int i = 0; i < m_creatureInfo.SealedBookInfos.Length; i++)
            {
                SealedBookInfo bookInfo = m_creatureInfo.SealedBookInfos[i];
                if (bookInfo == null)
                {
                    continue;
                }

                for (int j = 0; j < bookInfo.SealedBookStones.Length; j++)
                {
                    StackItemInfo stackItemInfo = StackItemTable.GetInfo(bookInfo.SealedBookStones[j]);

                    if (stackItemInfo == null)
                        continue;
                }
            }

            return false;
        }

        #region ITarget
        /// <summary>
        /// Explicit ITarget implementation that returns the creature's own NetID.
        /// </summary>
        NetID ITarget.NetID
        {
            get { return NetID; }
        }
        #endregion
    }
}
