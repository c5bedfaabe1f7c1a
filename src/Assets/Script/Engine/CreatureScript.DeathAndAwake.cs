/*
 * Runs a creature's response to defeat, deep sleep, death, falling, shield and HP damage,
 * sticking, dust dissolve and body pushing, and sets up the creature in Awake. Hit and death entry
 * points do the local side effects first: blood effects, option-buff conditions, group, event and
 * dialog notifications. They then hand the state transition to m_stateManager. Damage goes through
 * SetShieldHpWithDamage, which passes any overflow to SetHpWithDamage. Awake gathers the sibling
 * components, and for non-mockup creatures it calls InitInstances. InitInstances loads the motion
 * effect, motion sound, camera, skill, orb and give-birth resources before it builds the
 * CreatureAnimationManager that consumes them. Each resource loader first releases its previous
 * asset handle through the matching Dispose helper.
 */
using Assets.Script.Common;
using Assets.Script.Engine.AI;
using Assets.Script.Engine.Effect;
using Assets.Script.Engine.Option;
using Assets.Script.Logic;
using ServerLibrary;
using ServerLibrary.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ResourceProcessScript;

using ResourceProcessScript;

namespace Assets.Script.Engine
{
    public sealed partial class CreatureScript : NetIDScript,
        IMotionEffectOwner, IMotionSoundOwner, ITransform, IPathAgent, ITarget
    {
        #region OnDealResult

        /// <summary>
        /// OnDealResult와 OnDealResult2를 그냥 합쳤음
        /// </summary>
        /// <param name="rotationY"></param>
        /// <param name="defeatType"></param>
        /// <param name="groggyType"></param>
        /// <param name="isLongRange"></param>
        /// <param name="attacker"></param>
        public void OnDealResult(float rotationY, DefeatType defeatType, GroggyType groggyType, bool isLongRange, CreatureScript attacker,
            float flyingTimeRate = 0, float flyingHeight = 0, bool isFlyingSmash = false, float groundTime = 0, 
            bool standImmediate = false, bool freezeHighPriority = false)
        {
            // 회전값을 고정 시킨다. UT-1181
            if (HasTurn)
                rotationY = RotationY;

            // 골든토드 회전값을 고정시킨다. UT-1193
            if (CreatureType == CreatureType.GoldenToad && defeatType < DefeatType.KnockBackLight)
            {
                // Defeat types whose enum value is below KnockBackLight leave the golden toad
                // facing its current direction. This relies on the declaration order of
                // DefeatType.
                rotationY = RotationY;
            }

            // The state manager gets the rotation after the overrides above, so turning creatures
            // and light hits on the golden toad never change facing. Blood, buffs and defeat
            // counting follow the state change.
            m_stateManager.OnDealResult(rotationY, defeatType, groggyType, isLongRange, attacker,
                                        flyingTimeRate, flyingHeight, isFlyingSmash, groundTime, standImmediate, freezeHighPriority);


            // Two checks must both pass: the creature-level rule (statues and disabled blood never
            // bleed) and the defeat-type rule.
            if (ShouldShowBlood() && DefeatTypeHelper.ShouldShowBlood(defeatType))
            {
                // These defaults (-1 and no position) reach PlayBloodEffect unchanged when the
                // attacker is missing.
                int damageAttackID = -1;
                Vector3? ownerPosition = null;
                if (!Util.IsNull(attacker))
                {
                    damageAttackID = attacker.ClassID;
                    // For long-range hits ownerPosition stays null, so the blood effect gets no
                    // attacker position, even when an attacker exists.
                    if (!isLongRange)
                        ownerPosition = attacker.Position;
                }

                // Height is passed so the effect can be placed relative to this creature's body.
                m_animationManager.PlayBloodEffect(attacker, damageAttackID, ownerPosition, Height);
            }

            // 디피트 될때.
            OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.Defeat, 0);

            // On top of the general Defeat condition above, BossMonster and RaidBossMonster
            // attackers each trigger one more condition. Other attacker types add nothing.
            if (attacker != null)
            {
                if (attacker.CreatureType == CreatureType.BossMonster)
                    OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.DefeatFromBoss, 0);
                else if (attacker.CreatureType == CreatureType.RaidBossMonster)
                    OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.DefeatFromRaidBoss, 0);
            }




            // Uses the field, not the BuffManager property, so a missing manager is skipped here
            // rather than recreated.
            if (m_buffManager != null) m_buffManager.CountingDefeat();
        }

        /// <summary>
        /// Shared blood gate for defeat, deep sleep and death. It returns false for statues or when
        /// m_disableBloodEffect is set.
        /// </summary>
        bool ShouldShowBlood()
        {
            if (CreatureType == CreatureType.Statue)
                return false;
            if (m_disableBloodEffect)
                return false;

            return true;
        }
        #endregion

        public float CurrentAttackNonInvincibleRadius { get; set; }

        /// <summary>
        /// 눕혀주기
        /// </summary>
        public bool IsLayDown { get; set; }

        /// <summary>
        /// 타격 처리 안되게
        /// </summary>
        public bool NoBeHit { get { return m_noBeHit; } set { m_noBeHit = value; } }

        #region DeepSleep

        /// <summary>
        /// Sets IsDeepSleep before the state manager runs. Blood plays only when the attacker NetID
        /// resolves to a creature in the repository, and no attacker position is passed, unlike a
        /// short-range defeat.
        /// </summary>
        public void DeepSleep(float rotationY, NetID attackerNetID)
        {
            IsDeepSleep = true;

            CreatureScript attacker = Engine.Instance.CreatureRepository.Get(attackerNetID);
            if (attacker != null)
            {
                int damageAttackID = attacker.ClassID;

                if (ShouldShowBlood())
                {
                    m_animationManager.PlayBloodEffect(attacker, damageAttackID, null, Height);
                }
            }

            m_stateManager.DeepSleep(rotationY, attackerNetID);
        }

        #endregion DeepSleep

        #region Die

        /// <summary>
        /// 사망 할 때 호출함
        /// </summary>
        /// <param name="defeatType"></param>
        /// <param name="attacker"></param>
        /// <param name="killRecording">죽음을 기록 하냐</param>
        /// <param name="playAnimation">죽음 애니메이션 재생하냐</param>
        /// <param name="showBloodEffect">핏자국 내뿜을지</param>
        public void Die(DefeatType defeatType = DefeatType.None, CreatureScript attacker = null, bool killRecording = true, bool playAnimation = true, bool showBloodEffect = true)
        {
            // Makes repeated Die calls no-ops once the state machine is in Dead, so blood, group
            // notification and kill recording are not repeated.
            if (this.CurrentStateType == CreatureStateType.Dead)
                return;

            // HP is zeroed before anything else. From here on, DestroyShield returns early because
            // of its Hp.IsZero check.
            Hp = new Hp(0);

            int damageAttackID = -1;
            NetID attackerNetID = NetID.Invalid;
            if (!Util.IsNull(attacker))
            {
                damageAttackID = attacker.ClassID;
                // The attacker's ParentNetID, not its own NetID, is what the state manager
                // receives as the attacker identity.
                attackerNetID = attacker.ParentNetID;
            }

            // The caller's showBloodEffect flag can only suppress blood. It cannot force blood on
            // a creature that ShouldShowBlood rejects.
            if (showBloodEffect && ShouldShowBlood())
            {
                m_animationManager.PlayBloodEffect(attacker, damageAttackID, null, Height);
            }

            // The group action script learns of the death before the state transition starts.
            if (m_groupActionScript != null)
                m_groupActionScript.OnDie(this.NetID);

            m_stateManager.Die(defeatType, attackerNetID, killRecording, playAnimation);
        }

        /// <summary>
        /// Overload for callers that hold only a NetID. When the repository yields no creature, the
        /// main Die sees no attacker and sends NetID.Invalid and a damage ID of -1.
        /// </summary>
        public void Die(DefeatType defeatType, NetID attackerId, bool killRecording, bool playAnimation, bool showBloodEffect)
        {
            CreatureScript attacker = Engine.Instance.CreatureRepository.Get(attackerId);
            Die(defeatType, attacker, killRecording, playAnimation, showBloodEffect);
        }
        #endregion Die

        /// <summary>
        /// Ends the creature the same way for falls: navigation is switched off, the marker and
        /// indicator are hidden, and the creature counts as dead. It does not go through
        /// m_stateManager.Die.
        /// </summary>
        public void StartFalling()
        {
            if (m_navMeshAgent != null)
                m_navMeshAgent.enabled = false;

            MarkDisabled = true;
            HideIndicator = true;
            IsFalling = true;
            IsDead = true;

            // The argument tells Clear whether this is a player creature, the same as in OnDie.
            this.BuffManager.Clear(this.CreatureType == CreatureType.Player);

            if (m_giveBirthScript != null)// 낙사용
                m_giveBirthScript.OnDead();

            if (m_decalScript != null)
            {
                // The decal goes back to the pool and the field is cleared, so a later call finds
                // nothing left to destroy.
                GameObjectPool.Destroy(m_decalScript.gameObject);
                m_decalScript = null;
            }
        }

        #region OnDie
        /// <summary>
        /// Applies the side effects of a finished death: flags, buff clearing, avoidance off,
        /// camera animation, then notifications to the event, buff-event, dialog and give-birth
        /// scripts. After that come the Die option buffs, respawn counting, the blood decal and the
        /// raid message.
        /// </summary>
        public void OnDie()
        {
            IsDead = true;
            MarkDisabled = true;
            HideIndicator = true;
            this.BuffManager.Clear(this.CreatureType == CreatureType.Player);
            EnableAvoidance(false);

            PlayDieCameraAnimation();
            KillEternalEffectForMonster();

            if (m_eventScript != null)
                m_eventScript.OnDie(this);

            if (m_buffEventScript != null)
                m_buffEventScript.OnDie(this);

            if (m_battleDialogScript != null)
                m_battleDialogScript.CreateDialogWhenDead();

            if (m_giveBirthScript != null)
                m_giveBirthScript.OnDead();

            OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.Die, 0);

            // Drops by one on each OnDie call. Nothing here stops it from going below zero.
            --RespawnCount;
            SprayBlood();

            if (CreatureType == CreatureType.Player)
            {
                // Players are announced by Name, while bosses use RealName and are announced only
                // when m_mosterKillComplete is set.
                var nameLabel = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.PlayerIsDeath), Name);
                Util.ShowRaidMessage(nameLabel);
            }
            else if (CreatureTypeHelper.IsBoss(CreatureType))
            {
                // 보스 처치시 메세지 출력
                if (m_mosterKillComplete)
                { 
                    // 처치 메시지 출력
                    var nameLabel = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.MonsterKillComplete), RealName);
                    Util.ShowRaidMessage(nameLabel);
                    // The boss kill message also removes the respawn gauge from the combat HUD.
                    Engine.Instance.UIContainer.CombatHUDScene.respawnGaugeDestroy();
                }
            }
        }
        #endregion

        /// <summary>
        /// Leaves a blood decal unless dead-blood is disabled or the engine has no decal maker. The
        /// decal sits Volume units above Center and faces opposite the creature. For example,
        /// RotationY 30 gives a yaw of 210.
        /// </summary>
        void SprayBlood()
        {
            if (m_disableBloodEffectDead)
                return;

            if (Engine.Instance.BloodDecalMaker == null)
                return;

            Engine.Instance.BloodDecalMaker.AddBloodDecal(
                 Center + Vector3.up * Volume,
                 Quaternion.Euler(0, RotationY + 180, 0),
                 Volume
            );
        }

        /// <summary>
        /// Marks the hostage as rescued through the m_hostageRescued field. Then it tells the event
        /// script and the dialog script, if present. RescueCompleted is a separate flag and is not
        /// touched.
        /// </summary>
        public void SetRescued()
        {
            Rescued = true;

            if (m_eventScript != null)
                m_eventScript.OnRescued(this);

            if (m_battleDialogScript != null)
                m_battleDialogScript.CreateDialogWhenRescued();
        }

        public bool RescueCompleted { get; set; }

        public bool Rescued { get { return m_hostageRescued; } set { m_hostageRescued = value; } }

        public SelfDestroyScript GetSelfDestroyScript()
        {
            return m_selfDestoryScript;
        }

        public GiveBirthScript GetGiveBirthScript()
        {
            return m_giveBirthScript;
        }

        #region ShieldDestroy
        /// <summary>
        /// Does nothing without a shield or when HP is already zero. It spawns the break effect at
        /// the shield's position, destroys the shield object and sends ShieldBrokenPacket. The
        /// packet goes out only when a shield object still existed.
        /// </summary>
        public void DestroyShield()
        {
            if (!m_hasShield)
                return;

            if (Hp.IsZero())//마지막 유닛이 사망했을때는 실드도 제거 할 필요가 없다 이미 객체가 사망처리되서 삭제되고 있기 때문에 불필요한 처리 방지
            {
                return;
            }

            if (m_shieldObject != null)
            {
                if (m_shieldDestroyEffect != null)
                {
                    // The effect is spawned before the shield is destroyed, because its position
                    // is read from the shield's transform.
                    GameObjectPool.Instantiate(m_shieldDestroyEffect, m_shieldObject.transform.position, Quaternion.identity);
                }

                GameObject.Destroy(m_shieldObject);

                // Clearing the reference right after sending means a second call skips both the
                // effect and the packet.
                SendPacket(new ShieldBrokenPacket(NetID));

                m_shieldObject = null;
            }
        }

        /// <summary>
        /// Returns true only when this hit brings the shield to zero. For example, shield 30 and
        /// damage 50 give -20: 20 goes on to HP, the shield is set to 0 and destroyed, and the
        /// method returns true. While the engine's NoDamage halt is active, nothing changes and it
        /// returns false.
        /// </summary>
        bool SetShieldHpWithDamage(int damage, CreatureScript attacker)
        {
            if (Engine.Instance.NoDamage.Halt)
            {
                return false;
            }

            // The subtraction can go negative. The negative part is the overflow that reaches HP
            // below.
            m_shieldHp = new Hp(m_shieldHp.RawValue - damage);

            if (m_shieldHp.RawValue < 0)
            {
                SetHpWithDamage(-m_shieldHp.RawValue, attacker);
                m_shieldHp = new Hp(0);
            }

            if (m_shieldHp.IsZero())
            {
                DestroyShield();

                return true;
            }

            return false;
        }
        /// <summary>
        /// 실드가 없을때만 체력을 줄인다 - 다른 클라이언트에서 체력이 다를수 있는 여지를 없애기 위해
        /// </summary>
        /// <param name="damage"></param>
        void SetHpWithDamage(int damage, CreatureScript attacker)
        {
            // Lowers HP, clamped at MinHp. It then checks HP-threshold buffs, keeps HP at 1 while
            // the immortal lock is held, and notifies the attacker. The NoDamage halt returns
            // before any of this.
            if (Engine.Instance.NoDamage.Halt)
            {
                return;
            }

            // 이렇게 하면 MinHp가 음수일 떄, Hp가 음수영역까지 떨어지지 않을 수 있으니까, 중요한 값을 관리하는게 아니면 됨.
            int MIN_HP = MinHp;
            // For example, Hp 100, damage 150 and MinHp 0 give 0. With MinHp -50 the result is
            // -50.
            Hp = new Hp(Math.Max(MIN_HP, Hp.RawValue - damage));

            // Hp 즉발 버프를 검사한다.
            if (m_buffAutomata != null)
                m_buffAutomata.UpdateHpThresholdBuff(damage);

            // hp가 0이하인데 면역이 걸려있다면 hp를 1로 고정시킨다.
            if (Hp.RawValue <= 0 && m_immortalLockor.IsLocked)
            {
                // This runs after the threshold-buff update, so threshold buffs see the damaged
                // value before it is raised to 1.
                Hp = new Hp(1);
            }

            if (!Util.IsNull(attacker))
            {
                // The attacker's AI, not this creature's, is told which NetID it damaged.
                attacker.NotifyDamaged(NetID);
            }                
        }

        /// <summary>
        /// Forwards to the AI when one exists. Creatures without AI ignore the notification.
        /// </summary>
        public void NotifyDamaged(NetID netID)
        {
            if (m_ai != null)
            {
                m_ai.NotifyDamaged(netID);
            }
        }
        #endregion ShieldDestroy
        /// <summary>
        /// Statues and creatures with a locked position are never stuck. Everything else is
        /// delegated with the weapon bone and defeat type.
        /// </summary>
        public void StartSticked(CreatureScript attacker, WeaponBoneType weaponBoneType, DefeatType defeatType, bool isWeak = false)
        {
            if (this.CreatureType == CreatureType.Statue)
                return;
            if (m_lockPosition)
            {
                return;
            }
            m_stateManager.StartSticked(attacker, weaponBoneType, defeatType, isWeak);
        }

        public void EndSticked()
        {
            m_stateManager.EndSticked();
        }

        #region ResetDust / StratDissolve
        /// <summary>
        /// Undoes the dust dissolve on every skinned renderer, including inactive ones.
        /// Dust-capable materials get the keyword off, the texture removed and progress set to 0.
        /// Materials that have only the alpha property get full alpha.
        /// </summary>
        void ResetDust()
        {
            var renderers = transform.GetComponentsInChildren<SkinnedMeshRenderer>(true);

            foreach (var renderer in renderers)
            {
                if (renderer.material.HasProperty(ShaderProperties.DustProgressProperty))
                {
                    renderer.material.DisableKeyword("TO_DUST_ON");
                    renderer.material.SetTexture(ShaderProperties.DustTexProperty, null);
                }

                if (renderer.material.HasProperty(ShaderProperties.DustProgressProperty))
                {
                    renderer.material.SetFloat(ShaderProperties.DustProgressProperty, 0);
                }

                else if (renderer.material.HasProperty(ShaderProperties.ControlAlphaProperty))
                {
                    renderer.material.SetFloat(ShaderProperties.ControlAlphaProperty, 1);
                }

            }

        }

        /// <summary>
        /// Waits waitTime seconds, then dissolves over toDustTime seconds. For example, with
        /// toDustTime 2 at 0.5 s elapsed, progress is 0.25 and alpha is 0.75² = 0.5625. When
        /// toDustTime is 0 or less, only the wait happens.
        /// </summary>
        IEnumerator PlayDustProgressMaterialEffectCoroutine(float waitTime, float toDustTime, bool showDustEffect = true)
        {
            yield return new WaitForSeconds(waitTime);

            if (toDustTime > 0.0f)
            {
                // The renderer list is captured once, so children added during the dissolve are
                // not animated.
                var renderers = this.transform.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                foreach (var renderer in renderers)
                {
                    if (renderer.material.HasProperty(ShaderProperties.DustProgressProperty))
                    {
                        renderer.material.EnableKeyword("TO_DUST_ON");
                        renderer.material.SetTexture(ShaderProperties.DustTexProperty, Engine.Instance.DataManager.m_dustTexture);
                    }
                }

                var startTime = Time.time;

                while (true)
                {
                    var elapsedTime = Time.time - startTime;
                    // The loop stops as soon as the time is exceeded. No final frame writes
                    // progress 1 or alpha 0.
                    if (elapsedTime > toDustTime)
                    {
                        yield break;
                    }

                    var dustProgress = elapsedTime / toDustTime;
                    var alpha = 1.0f - dustProgress;
                    // Squaring makes alpha fall faster toward the end than a linear fade.
                    alpha *= alpha;

                    foreach (var renderer in renderers)
                    {
                        if (renderer.material.HasProperty(ShaderProperties.DustProgressProperty))
                        {
                            renderer.material.SetFloat(ShaderProperties.DustProgressProperty, dustProgress);
                        }
                        else if (renderer.material.HasProperty(ShaderProperties.ControlAlphaProperty))
                        {
                            renderer.material.SetFloat(ShaderProperties.ControlAlphaProperty, alpha);
                        }

                    }

                    // One iteration per frame, with progress based on Time.time rather than frame
                    // count.
                    yield return null;
                }
            }
        }
        #endregion ResetDust

        #region Weapon (transform & length property)
        /// <summary>
        /// 무기 트랜스폼
        /// </summary>
        public Transform Weapon1Transform
        {
            get
            {
                // Without a configured bone, the creature's own transform stands in for the
                // weapon.
                if (m_weaponBoneInfo1.m_bone == null)
                    return transform;

                return m_weaponBoneInfo1.m_bone;
            }
        }
        public Transform Weapon2Transform
        {
            get
            {
                if (m_weaponBoneInfo2.m_bone == null)
                    return transform;

                return m_weaponBoneInfo2.m_bone;
            }
        }

        /// <summary>
        /// 무기 시작 위치
        /// </summary>
        public Vector3 Weapon1StartPoint
        {
            get
            {
                if (m_weaponBoneInfo1.m_bone == null)
                    return transform.position;

                // The offset is applied along the normalized direction in the bone's local space,
                // and TransformPoint turns it into a world position.
                var offsetV = m_weaponBoneInfo1.m_offset * m_weaponBoneInfo1.m_direction.normalized;
                return m_weaponBoneInfo1.m_bone.TransformPoint(offsetV);
            }
        }
        /// <summary>
        /// 무기 끝 위치
        /// </summary>
        public Vector3 Weapon1EndPoint
        {
            get
            {
                if (m_weaponBoneInfo1.m_bone == null)
                    return transform.position;

                // The end point lies offset + length along the direction. For example, offset 0.1,
                // length 1.2 and direction (0,2,0) give local (0,1.3,0).
                var offsetV = (m_weaponBoneInfo1.m_offset + m_weaponBoneInfo1.m_length) * m_weaponBoneInfo1.m_direction.normalized;
                return m_weaponBoneInfo1.m_bone.TransformPoint(offsetV);
            }
        }
        /// <summary>
        /// 무기 시작 위치
        /// </summary>
        public Vector3 Weapon2StartPoint
        {
            get
            {
                if (m_weaponBoneInfo2.m_bone == null)
                    return transform.position;

                // Same construction as weapon 1, using m_weaponBoneInfo2.
                var offsetV = m_weaponBoneInfo2.m_offset * m_weaponBoneInfo2.m_direction.normalized;
                return m_weaponBoneInfo2.m_bone.TransformPoint(offsetV);
            }
        }
        /// <summary>
        /// 무기 끝 위치
        /// </summary>
        public Vector3 Weapon2EndPoint
        {
            get
            {
                if (m_weaponBoneInfo2.m_bone == null)
                    return transform.position;

                var offsetV = (m_weaponBoneInfo2.m_offset + m_weaponBoneInfo2.m_length) * m_weaponBoneInfo2.m_direction.normalized;
                return m_weaponBoneInfo2.m_bone.TransformPoint(offsetV);
            }
        }
        #endregion

        /// <summary>
        /// Read straight from the animation manager, so it needs InitInstances to have run.
        /// </summary>
        public int AnimationID { get { return m_animationManager.AnimationID; } }

        #region Skill Dry
        /// <summary>
        /// Returns null for index -1 or for indices at or past SkillLength. Otherwise it reads the
        /// skill array of the loaded skill script instance.
        /// </summary>
        public AttackTable.Attack GetSkill(int skillIndex)
        {
            if (skillIndex == -1)
            {
                return null;
            }
            if (skillIndex >= this.SkillLength)
            {
                return null;
            }

            return m_skillScriptInstance.m_skills[skillIndex];
        }

        /// <summary>
        /// Null when no skill script instance was loaded.
        /// </summary>
        public AttackTable.Attack GetAttack()
        {
            if (m_skillScriptInstance == null)
                return null;

            return m_skillScriptInstance.m_normalAttack;
        }

        public void OnAILevelChanged()
        {
            if (m_ai != null)
            {
                m_ai.OnAILevelChanged();
            }
        }

        public AttackTable.Attack GetCounterAttack()
        {
            return m_skillScriptInstance.m_counterAttack;
        }
        public void CancelAttackCombo()
        {
            m_stateManager.CancelAttackCombo();
        }

        public void NormalAttackDontStopToEnd()
        {
            m_stateManager.NormalAttackDontStopToEnd();
        }

        /// <summary>
        /// Lazy accessor: a missing manager is recreated on first access, so callers of this
        /// property always go through RecreateBuffManager when needed.
        /// </summary>
        public IBuffManager BuffManager
        {
            get
            {
                if (m_buffManager == null)
                {
                    RecreateBuffManager();
                }
                return m_buffManager;
            }
        }
        #endregion

        //밀기기능
        bool CanPush(CreatureScript otherCreature)
        {
            //보스는 밀지않는다.
            //플레이어가 보스를 미는것은 허용한다.

            if (IsMySelf && otherCreature != null)
            {
                //플레이어는 보스를 민다.
                if (IsMySelf && otherCreature.CreatureType == CreatureType.BossMonster)
                    return true;

                if (IsMySelf && otherCreature.CreatureType == CreatureType.RaidBossMonster)
                    return true;

                if (IsMySelf && otherCreature.CreatureType == CreatureType.ChapterBossMonster)
                    return true;

                if (IsMySelf && otherCreature.CreatureType == CreatureType.Tank)
                    return true;
            }

            // 몬스터가 밀어낸다
            if (this.CreatureType == CreatureType.Monster)
                return true;

            // Pairs the rules above don't cover cannot push. For example, a local creature whose
            // type isn't Monster and that meets an ordinary Monster gets false.
            return false;
        }

        // 움직이는 캐릭터가 범위 내로 들어왔을때
        void PushCharacterIsOverlap(Collider other)
        {
            // Push handling is skipped for show-window creatures and for creatures this client
            // doesn't control. Only monsters and the local creature push.
            if (m_isShowWindowCreature)
                return;

            if (!IsUnderMyControl)
                return;

            if (CreatureType != CreatureType.Monster && !IsMySelf)
                return;

            // 자신이 없거나 꺼져있으면 즉시 리턴
            if (m_controller == null || !m_controller.enabled )
                return;

            // Only character-controller colliders take part. Any other collider type ends the
            // check.
            var otherController = other as CharacterController;
            if (otherController == null)
                return;

            if (otherController.enabled == false)
                return;

            //상대방이 자기 자신일 경우 무시
            if (m_controller == otherController)
                return;

            // Can be null when the controller belongs to an object without a CreatureScript;
            // CanPush then skips the player's rules that read otherCreature.CreatureType.
            var otherCreature = otherController.gameObject.GetComponent<CreatureScript>();

            // 밀림 규칙들을 산정한다.
            if (!CanPush(otherCreature))
                return;

            // 전진하면서 침범한 움직이는 캐릭터에게 밀림을 추가한다.

            //우선 2차원에서 간단하게 연산하자.
            Vector2 otherNextPos = new Vector2(otherController.transform.position.x, otherController.transform.position.z);
            Vector2 curNextPos = new Vector2(m_controller.transform.position.x, m_controller.transform.position.z);
            Vector2 dir = curNextPos - otherNextPos;

            //이미 거리가 충분할 때 리턴
            float sqrDistance = dir.sqrMagnitude;
            // The overlap test uses the squared value of (sum of radii − 0.1), so a small touch
            // tolerance is not corrected.
            float sumRadius = otherController.radius + m_controller.radius;

            const float EPSILON = 0.1f;
            float compareSqrDistance = sumRadius - EPSILON;
            compareSqrDistance *= compareSqrDistance;
            // For example, radii 0.5 and 0.5 give a threshold of 0.9² = 0.81. Centers 0.8 apart
            // give 0.64, which falls below the threshold, so this creature is pushed.
            if (sqrDistance > compareSqrDistance)
                return;

            //양쪽 중심 점 사이의 거리에서 반지름의 합을 뺀 값만큼 밀려난다.
            float distance = Mathf.Sqrt(sqrDistance);
            if (distance > 0)
            {
                dir /= distance;
            }
            else
            {
                // Centers at the same spot have no direction, so +x is used to separate them.
                dir = Vector2.right;
            }

            //밀려나는 거리 : distance보다 크면 중심점이 같은 위치에 있을 확률이 높다.
            float pushDistance = Mathf.Max(0, (sumRadius - distance));

            // 밀림은 상하 이동은 배제.
            Vector2 comparePositionV = curNextPos + dir * pushDistance * 0.2f;
            // Only this creature moves, by a fifth of the overlap per call, on the XZ plane with
            // its height kept. For example, a 0.2 overlap moves it 0.04.
            Position = new Vector3(comparePositionV.x, this.Position.y, comparePositionV.y);
        }


        /// <summary>
        /// Enter, stay and controller-hit callbacks all share the same push logic, so overlap is
        /// corrected every frame while it lasts.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            PushCharacterIsOverlap(other);
        }

        void OnTriggerStay(Collider other)
        {
            PushCharacterIsOverlap(other);
        }

        void OnControllerColliderHit(ControllerColliderHit hit)
        {
            PushCharacterIsOverlap(hit.collider);
        }

#region Init
        /// <summary>
        /// 초기화(ControllerScript의 Awake에서 호출.)
        /// </summary>
        private void Awake()
        {
            // Mockup creatures skip most of setup, including the hider, always-animation, resource
            // loading, components, the cover material driver and village NPC init. They still get
            // the tag, layer, sequencer, team flags and start position.
            UserID = UserID.Invalid;

            if (IsMockup == false)
                m_creatureHider = new CreatureHider(this);

            if (!IsMockup)
                AlwaysAnimation(true);

            useGUILayout = false;

            if (!IsMockup)
                InitInstances();

            // Component
            gameObject.tag = "Creature";
            // Every creature goes on the layer named "Creature".
            gameObject.layer = LayerMask.NameToLayer( "Creature");

            if (!IsMockup)
            {
                m_collider = gameObject.GetComponent<CapsuleCollider>();
                CalcHeightAndRadius();

                // Bosses and tanks get the second EffectAttacher argument set to true.
                m_effectAttacher = new EffectAttacher(transform, CreatureTypeHelper.IsBoss(CreatureType) || CreatureType == CreatureType.Tank);

                m_hitOrInvincibleIndicator = new HitOrInvincibleIndicator(gameObject, true);

                m_equipScript = gameObject.GetComponent<EquipmentScript>();
                if (m_equipScript != null)
                {
                    m_equipScript.Init(IsMySelf, this.LockAlwaysAnimation, this.UnLockAlwaysAnimation);
                }
            }

            if (CreatureType == CreatureType.Player)
            {
                // Equipment slot arrays exist only for players and share the same length.
                m_equipItems = new InventoryItem[19];
                m_equipItemsInvisible = new bool[19];
            }
            
            if (!IsMockup)
            {
                m_markScript = GetComponent<CreatureMarkScript>();
                if (m_markScript != null)
                {
                    m_markScript.SetOwner(this);
                }

                m_eventScript = GetComponent<CreatureEventScript>();

                m_buffEventScript = GetComponent<CreatureBuffEventScript>();

                m_battleDialogScript = GetComponent<BattleDialogScript>();
                if (m_battleDialogScript != null)
                    m_battleDialogScript.SetOwner(this);

                //매니저 시작은 CreatureManagerScript에서 한다.
                m_controller = gameObject.GetComponent<CharacterController>();
                m_selfDestoryScript = gameObject.GetComponent<SelfDestroyScript>();
                m_clearStageDialogScript = gameObject.GetComponent<ClearStageDialogScript>();
                if (m_clearStageDialogScript != null)
                    m_clearStageDialogScript.SetOwner(this);

                if (m_turnAnimatorByHp != null)
                {
                    m_turnAnimatorManager = new TurnAnimatorManager(m_turnAnimatorByHp);
                }

                m_navMeshAgent = gameObject.GetComponent<NavMeshAgent>();

                if (m_navMeshAgent != null)
                {
                    // The nav agent only plans paths: it does no automatic repathing, no obstacle
                    // avoidance and has priority 0.
                    m_navMeshAgent.autoRepath = false;
                    m_navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                    m_navMeshAgent.avoidancePriority = 0;
                    if (m_controller == null)
                    {
                        // A controller is added only when the nav agent has none to pair with. It
                        // copies the agent's size and centers the capsule at half height, so
                        // height 2 gives center y 1 with the bottom at the pivot.
                        m_controller = gameObject.AddComponent<CharacterController>();
                        m_controller.radius = m_navMeshAgent.radius;
                        m_controller.height = m_navMeshAgent.height;
                        m_controller.center = new Vector3(0, m_controller.height / 2, 0);
                    }
                }

                m_navMeshObstacle = gameObject.GetComponent<NavMeshObstacle>();

                m_ridableScript = gameObject.GetComponent<CreatureRidableScript>();

                if (m_ridableScript != null)
                {
                    m_ridableScript.SetOwner(this);

                    // Ridable creatures can never fall and can never become invincible.
                    this.m_cannotFall = true;
                    this.m_cannotBeInvincible = true;
                }



                CreateTrailDrawer();
            }
            m_attackSequencer = new AttackSequencer();


            IsMySelf = false;
            // The team flag comes from the creature type alone. IsMySelf starts false here.
            IsMyTeam = !CreatureTypeHelper.IsEnemyType(this.m_creatureType);

            if (!IsMockup)
                m_coverMaterialDriver = new CoverMaterialDriver(this.gameObject);

            m_rootTransform = GetRootTransform();

            if (!IsMockup)
                InitVillageNpc();

            // Each boss creature writes its position into the engine, so with several bosses the
            // last one to run Awake wins.
            StartPosition = Position;
            if (CreatureTypeHelper.IsBoss(CreatureType))
            {
                Engine.Instance.FindBossSpawnPosition = true;
                Engine.Instance.BossSpawnPosition = Position;
            }

            m_stateProgramScripts = new List<CreatureStateProgramScript>();

            if (!IsMockup)
            {
                m_creatureTransformationScript = GetComponent<CreatureTransformationScript>();
                m_creatureImmuneScript = GetComponent<CreatureImmuneScript>();

                m_patternBulletScript = GetComponent<PatternBulletScript>();

                if (m_creatureTransformationScript != null)
                {
                    m_creatureTransformationScript.Init(this);
                }
                m_monsterSkillCooltimeManager = GetComponent<MonsterSkillCooltimeManager>();
            }
        }
        /// <summary>
        /// Looks for Bip001, then Bip002, directly under the creature. Failing that, it searches
        /// the same names under a child named Root. It returns null when none exist.
        /// </summary>
        Transform GetRootTransform()
        {
            //기본 뼈대 찾기
            Transform rootTransform = transform.FindChild("Bip001") ?? transform.FindChild("Bip002");
            if (rootTransform != null)
                return rootTransform;

            //보편적으로 루트라는 식별자를 추가로 체크
            Transform rootPrefabTransform = transform.FindChild("Root");
            if (rootPrefabTransform != null)
                return rootPrefabTransform.FindChild("Bip001") ?? rootPrefabTransform.FindChild("Bip002");

            return null;
        }

        /// <summary>
        /// Runs once: an existing animation manager means the resources are already loaded.
        /// Show-window creatures use their own replacement instead of asking the engine by ClassID.
        /// </summary>
        void InitInstances()
        {
            if (m_animationManager != null)
            {
                return;
            }

            CreatureContentsReplacement replacement;
            if (IsShowWindowCreature)
            {
                replacement = m_showWindowReplacement;
            }
            else
            {
                replacement = Engine.Instance.GetCreatureContentsReplacement(ClassID);
            }

            InitMotionEffectInstance(replacement);
            InitMotionSoundInstance(replacement);
            InitCameraAttachmentInstance(replacement);
            InitSkillScriptInstance(replacement);
            InitArchmageOrbScriptInstance(replacement);

            RuntimeAnimatorController animator = GetAnimator(replacement);

            // A give-birth script already set is kept, and only a missing one is loaded from the
            // replacement. Either way, the script gets this creature as its owner.
            if (m_giveBirthScript == null)
                InitGiveBirthScriptInstance(replacement);

            if (m_giveBirthScript != null)
                m_giveBirthScript.SetOwner(this);

            // The animation manager is built last because it takes the motion effect and motion
            // sound instances created above.
            m_animationManager = new CreatureAnimationManager(this, animator, m_motionEffectInstance, m_motionSoundInstance, m_animationSpeedRate);
        }

        /// <summary>
        /// Each Dispose helper releases its handle in delayed mode and clears the field, so
        /// repeated calls do nothing.
        /// </summary>
        void DisposeMotionEffectAssetHandle()
        {
            if (m_motionEffectAssetHandle == null)
                return;

            m_motionEffectAssetHandle.Dispose(DeleteMode.Delay);
            m_motionEffectAssetHandle = null;
        }

        void DisposeMotionSoundAssetHandle()
        {
            if (m_motionSoundAssetHandle == null)
                return;

            m_motionSoundAssetHandle.Dispose(DeleteMode.Delay);
            m_motionSoundAssetHandle = null;
        }

        void DisposeCameraAttachmentAssetHandle()
        {
            if (m_cameraAttachAssetHandle == null)
                return;

            m_cameraAttachAssetHandle.Dispose(DeleteMode.Delay);
            m_cameraAttachAssetHandle = null;
        }

        void DisposeAnimatorAssetHandle()
        {
            if (m_animatorAssetHandle == null)
                return;

            m_animatorAssetHandle.Dispose(DeleteMode.Delay);
            m_animatorAssetHandle = null;
        }

        void DisposeArchmageOrbScriptHandle()
        {
            if (m_archmageOrbScriptAssetHandle == null)
                return;

            m_archmageOrbScriptAssetHandle.Dispose(DeleteMode.Delay);
            m_archmageOrbScriptAssetHandle = null;
        }

        void DisposeSkillScriptAssetHandle()
        {
            if (m_skillScriptAssetHandle == null)
                return;

            m_skillScriptAssetHandle.Dispose(DeleteMode.Delay);
            m_skillScriptAssetHandle = null;
        }

        void DisposeGiveBirthAssetHandle()
        {
            if (m_giveBirthAssetHandle == null)
                return;

            m_giveBirthAssetHandle.Dispose(DeleteMode.Delay);
            m_giveBirthAssetHandle = null;
        }

        /// <summary>
        /// Picks one of three sources in priority order. An assigned prefab is instantiated
        /// directly. An empty prefab name means the creature's own MotionEffectScript is used,
        /// owned by itself. Otherwise the named asset is loaded synchronously through an asset
        /// handle.
        /// </summary>
        void InitMotionEffectInstance(CreatureContentsReplacement replacement)
        {
            //딜레이 딜리트 된 에셋 핸들 참조 지움
            DisposeMotionEffectAssetHandle();

            // 프리팹이 할당되었다면 프리팹 인스턴스를 생성한다. (스크립트 인스턴스가 아니라 프리팹)
            if (m_motionEffectPrefab != null)
            {
                // Returns early, so no asset handle is kept when the prefab comes from the field.
                CreateMotionEffectInstance(m_motionEffectPrefab);

                return;
            }

            // 프리팹이 없다면 프리팹(에셋 번들)를 얻어온다.
            string motionEffectPrefabName = Engine.Instance.GetMotionEffectPrefabName(replacement, this);

            // motionEffectName이 빈 문자열이라는 것은 몬스터 자체에 들어있다는 것을 의미한다.
            if (string.IsNullOrEmpty(motionEffectPrefabName))
            {
                // 몬스터 자체 모션이펙트 스크립트를 얻어온다.
                m_motionEffectInstance = gameObject.GetComponent<MotionEffectScript>();
                if (m_motionEffectInstance != null)
                {
                    // 몬스터 자체 모션이펙트 스크립트는 본인을 참조한다.
                    m_motionEffectInstance.SetOwner(this);
                }

                return;
            }

            // 없으면 만들고, .. 어찌되었건, 핸들을 조건 없이 받아온다.
            m_motionEffectAssetHandle = AssetBundleUtil.GetAssetHandle<GameObject>(motionEffectPrefabName, LoadPolicy.Block, false, true, DeleteMode.Delay);

            // The handle is kept in the field so it can be released later by
            // DisposeMotionEffectAssetHandle.
            if (m_motionEffectAssetHandle != null)
            {
                GameObject originalMotionEffectPrefab = m_motionEffectAssetHandle.GetAsset<GameObject>();
                // 오브젝트 생성 및 스크립트 컴포넌트 셋팅.
                CreateMotionEffectInstance(originalMotionEffectPrefab.GetComponent<MotionEffectScript>());
            }
        }

        /// <summary>
        /// Follows the same three-way choice as the motion effect: assigned prefab, then the
        /// creature's own MotionSoundScript when the name is empty, then a blocking asset-handle
        /// load.
        /// </summary>
        void InitMotionSoundInstance(CreatureContentsReplacement replacement)
        {
            //딜레이 딜리트 된 에셋 핸들 참조 지움
            DisposeMotionSoundAssetHandle();

            if (m_motionSoundPrefab != null)
            {
                CreateMotionSoundInstance(m_motionSoundPrefab);

                return;
            }

            string motionSoundPrefabName = Engine.Instance.GetMotionSoundPrefabName(replacement, this);

            if (string.IsNullOrEmpty(motionSoundPrefabName))
            {
                m_motionSoundInstance = gameObject.GetComponent<MotionSoundScript>();
                if (m_motionSoundInstance != null)
                {
                    m_motionSoundInstance.SetOwner(this);
                }

                return;
            }

            // Loaded with blocking policy and delayed deletion, matching the delayed dispose that
            // runs at the start of this method.
            m_motionSoundAssetHandle = AssetBundleUtil.GetAssetHandle<GameObject>(motionSoundPrefabName, LoadPolicy.Block, false, true, DeleteMode.Delay);

            if (m_motionSoundAssetHandle != null)
            {
                GameObject originalMotionSoundPrefab = m_motionSoundAssetHandle.GetAsset<GameObject>();
                // The instance is created from the MotionSoundScript component found on the loaded
                // prefab.
                CreateMotionSoundInstance(originalMotionSoundPrefab.GetComponent<MotionSoundScript>());
            }
        }
#endregion

    }
}
