/*
 * Drives a creature's per-frame behaviour and the setup around it: choosing and building its AI,
 * picking which NavMesh areas it may walk, deciding whom it may attack or buff, riding, equipment
 * loading, light quality and the groggy gauge. Unity calls Update each frame. It moves the
 * creature, runs AI and transformation unless a state program is active, then ticks effects,
 * buffs, states, animation, cooldowns, weapon trails, stats, invincibility and groggy in a fixed
 * order. LateUpdate then snaps a stuck creature onto its carrier and releases any postponed
 * animation lock. The flags m_monsterWayWalkable and m_onlyExplorationBattleZoneWalkable are
 * shared inputs to SetWalkableMask, and every method that changes them calls it again so the
 * agent's areaMask stays in step.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Engine.Effect;
using Assets.Script.Engine.WeaponTrail;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;

using Assets.Script.Engine.AI;
using static Assets.Script.Engine.Option.OptionBuff;
using System;
using System.Collections;
using Assets.Script.Common;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets.Guild;
using System.Xml.Linq;
using ResourceProcessScript;

namespace Assets.Script.Engine
{
    public sealed partial class CreatureScript : NetIDScript, IMotionEffectOwner, IMotionSoundOwner, ITransform, IPathAgent, ITarget
    {
        /// <summary>
        /// NavMesh area bits (1, 8, 16, 32 and 64 are area indices 0, 3, 4, 5 and 6) combined with
        /// | into m_navMeshAgent.areaMask; for example Walkable | ExplorationBattleZone | Climbing
        /// = 1 | 32 | 64 = 97.
        /// </summary>
        private const int WalkableAreaMask = 1;
        private const int MonsterWayAreaMask = 8;
        private const int FallingAreaMask = 16;
        private const int ExplorationBattleZoneAreaMask = 32;
        private const int ClimbingAreaMask = 64;

        /// <summary>
        /// Builds the list of items to show on the model and hands it to EquipItems. In the
        /// tutorial the local player gets nothing equipped here. noPet is passed straight through
        /// to EquipItems.
        /// </summary>
        private void InitEquipItems(bool noPet) {
            if(Engine.Instance.CombatType == CombatType.Tutorial && IsMySelf) {
                return;
            }

            List<InventoryItem> equipItems = new List<InventoryItem>();

            // The list is a copy, so removing expired items does not change
            // m_creatureInfo.EquipItems.
            if(m_creatureInfo.EquipItems != null) {
                equipItems.AddRange(m_creatureInfo.EquipItems);

                equipItems.RemoveAll(item => item.IsExpired());
            }

            // Window (lobby or preview) creatures never get team costumes. In guild warfare every
            // creature gets them. In other modes they are added only on low graphics quality.
            if(!IsShowWindowCreature) {
                switch(Engine.Instance.CombatType) {
                    case CombatType.GuildWarFare:
                        //팀닉 이펙트 보여주기 요청으로인해 self 나 네트워크에서도 팀원 의상 보여 줌
                        DummyItem[] dummyItems = Engine.Instance.DataManager.GetTeamCostumeItems(Engine.Instance.CombatType, IsMyTeam, ClassID).ToArray();
                        foreach(DummyItem costumeItem in dummyItems) {
                            if(costumeItem == null) {
                                continue;
                            }

                            // equipItems.Count is read on each pass, so each added costume gets
                            // the next index after the real items; for example with 3 real items
                            // the costumes get 3, 4, and so on.
                            equipItems.Add(DummyItem.GetEquipInventoryItem(equipItems.Count, costumeItem, StackItemTableID.Invalid));
                        }
                        break;

                    default:
                        if(Options.GraphicQuality == GraphicQualityOption.Low) {
                            dummyItems = Engine.Instance.DataManager.GetTeamCostumeItems(Engine.Instance.CombatType, IsMyTeam, ClassID).ToArray();
                            foreach(DummyItem costumeItem in dummyItems) {
                                if(costumeItem == null) {
                                    continue;
                                }

                                equipItems.Add(DummyItem.GetEquipInventoryItem(equipItems.Count, costumeItem, StackItemTableID.Invalid));
                            }
                        }
                        break;
                }

            }

            if(IsMySelf) {
                bool isLobby = IsShowWindowCreature;  //이거는 게임시작하자마자로비에서 보여지는 포탈캐릭터.
                // The local player also applies its per-class hide options for helmet, cloak,
                // costume pieces and pet. The lobby character loads with LoadPolicy.Block, and
                // in-game copies load with AsyncAll.
                this.EquipItems(equipItems.ToArray(), isLobby ? LoadPolicy.Block : LoadPolicy.AsyncAll, Options.GetInvisibleHelmet(ClassID), Options.GetInvisibleCloak(ClassID),
                                Options.GetInvisibleCostumeWeapon(ClassID), Options.GetInvisibleCostumeArmor(ClassID),
                                Options.GetInvisibleCostumeUnderwear(ClassID), Options.GetInvisiblePet(ClassID), noPet);
            }
            else {
                // Other creatures ignore the hide options and load with AsyncAsset.
                this.EquipItems(equipItems.ToArray(), LoadPolicy.AsyncAsset, noPet);
            }
        }

        private void OnExtractExpiredItems() {
        }

        /// <summary>
        /// Coroutine, so it must be started with StartCoroutine. The 0.2 second wait means the
        /// steal of Start-condition buffs happens between StartApply(true) and StartApply(false).
        /// </summary>
        private IEnumerator ApplyStartConditionBuff() {
            m_optionBuffContainer.StartApply(true);
            yield return new WaitForSeconds(0.2f);

            //레이드에서 시작후 버프만 빼앗은것들을 처리하기위해 일단 한번 훔치고 적용
            //그버프는 버프 Info에 SkillInfo가 세팅되어있지않은것을 확인하여 처리한다.
            m_optionBuffContainer.StealBuffFrom(new ApplyCondition[] { ApplyCondition.Start });
            m_optionBuffContainer.StartApply(false);
        }

        /// <summary>
        /// The unrevised limit is stored before the null check, so RefreshLightQuality can later
        /// re-run it against whatever graphics option is current at that time.
        /// </summary>
        public void ChangeLimitLightQuality(CreatureShaderUtil.LightQuality limitLightQuality) {
            m_limitLightQuality = limitLightQuality;

            CreatureShaderUtil.LightQuality revisedQuality = ReviseLightQuality(limitLightQuality);

            if(gameObject == null) {
                return;
            }

            //메쉬에 쉐이더 적용
            CreatureShaderUtil.ChangeLimitLightQuality(gameObject, revisedQuality);

            //웨폰 이펙트에 쉐이더 적용
            if(m_equipScript != null) {
                // Weapon effects get the same revised quality as the body meshes, so both match.
                m_equipScript.ChangeLimitLightQuality(revisedQuality);
            }
        }

        public void RefreshLightQuality() {
            ChangeLimitLightQuality(m_limitLightQuality);
        }

        /// <summary>
        /// Maps the requested limit through the current graphics option. High upgrades
        /// OnePixelLight to ManyPixelLight. Low forces OnlyVertexLight whatever was asked. Any
        /// other option returns the request unchanged.
        /// </summary>
        private static CreatureShaderUtil.LightQuality ReviseLightQuality(CreatureShaderUtil.LightQuality limitLightQuality) {
            switch (Engine.Instance.GraphicOption)
            {
                case GraphicQualityOption.High:
                    if (limitLightQuality == CreatureShaderUtil.LightQuality.OnePixelLight) limitLightQuality = CreatureShaderUtil.LightQuality.ManyPixelLight;
                    break;
                case GraphicQualityOption.Low:
                    limitLightQuality = CreatureShaderUtil.LightQuality.OnlyVertexLight;
                    break;
            }
            return limitLightQuality;
        }

        public void Threaten() {
            m_stateManager.Threaten();
        }

        public void Advance() {
            m_stateManager.Advance();
        }

        /// <summary>
        /// Recomputes the agent's area mask from combat type, creature type and the two walkability
        /// flags.
        /// </summary>
        public void SetWalkableMask() {
            if(m_navMeshAgent == null) {
                return;
            }

            // An agent whose mask is exactly monster-way (8) or exactly climbing (64) is left
            // alone. A mixed mask such as 8 | 16 = 24 is still recomputed.
            if(m_navMeshAgent.areaMask == MonsterWayAreaMask || m_navMeshAgent.areaMask == ClimbingAreaMask) {
                return;
            }

            switch(Engine.Instance.CombatType) {
                case CombatType.Exploration:
                    switch (CreatureType)
                    {
                        case CreatureType.Player:
                            // When restricted to the battle zone, only the local player is
                            // confined to area 32. Other players keep 97 so their replicated
                            // positions can still be reached.
                            if (m_onlyExplorationBattleZoneWalkable) {
                                if(IsMySelf) {
                                    m_navMeshAgent.areaMask = ExplorationBattleZoneAreaMask;
                                }
                                else {
                                    m_navMeshAgent.areaMask = WalkableAreaMask | ExplorationBattleZoneAreaMask | ClimbingAreaMask;
                                }
                            }
                            else {
                                m_navMeshAgent.areaMask = WalkableAreaMask | ExplorationBattleZoneAreaMask | ClimbingAreaMask;
                            }
                            break;

                        // Non-players in exploration stay inside the battle zone (32), plus
                        // monster-way when enabled (32 | 8 = 40).
                        default: {
                            if(m_monsterWayWalkable) {
                                m_navMeshAgent.areaMask = ExplorationBattleZoneAreaMask | MonsterWayAreaMask;
                            }
                            else {
                                m_navMeshAgent.areaMask = ExplorationBattleZoneAreaMask;
                            }
                        }
                            break;
                    }
                    break;
                default:
                    // Outside exploration the mask is walkable | climbing = 65, or 73 with
                    // monster-way. Any falling bit added by SetEnableFalling is dropped here.
                    int walkableMask = WalkableAreaMask | ClimbingAreaMask;
                    if (m_monsterWayWalkable) walkableMask |= MonsterWayAreaMask;
                    m_navMeshAgent.areaMask = walkableMask;
                    break;
            }
        }



        public void SetEnableOnlyExplorationBattleZone(bool enable) {
            m_onlyExplorationBattleZoneWalkable = enable;
            SetWalkableMask();
        }

        public void SetEquippedTitle(int equippedTitle) {
            this.m_markScript.SetEquippedTitle(equippedTitle);
        }

     

        public void SetRoyalRankIcon(int royalRank) {
            this.m_markScript.SetRoyalRankIcon(royalRank);
        }

        public void SetReagueRank(int reagueRank) {
        }

        /// <summary>
        /// Turns monster-way walking off only if the creature is not standing on a monster-way
        /// polygon within 0.2 units. The return value is whether monster-way stays enabled: false
        /// if it was already off or was just turned off, and true if the creature is still on a
        /// monster-way path.
        /// </summary>
        public bool DisableMonsterWay() {
            if(!m_monsterWayWalkable) {
                return false;
            }

            NavMeshHit result;
            if(!NavMesh.SamplePosition(Position, out result, 0.2f, MonsterWayAreaMask)) {
                m_monsterWayWalkable = false;
                SetWalkableMask();
            }

            return m_monsterWayWalkable;
        }

        public void EnableMonsterWay() {
            m_monsterWayWalkable = true;
            SetWalkableMask();
        }

        /// <summary>
        /// m_ridable is set before the state manager is told, and on Unride it is cleared only
        /// after, so the reference stays set while the state manager handles either change.
        /// </summary>
        public void Ride(CreatureScript ridable) {
            m_ridable = ridable;
            m_stateManager.Ride(ridable);
        }

        public void Unride() {
            m_stateManager.Unride();
            m_ridable = null;
        }

        /// <summary>
        /// Called on the mount. Does nothing for creatures without a ridable component. While
        /// ridden, the mount's own AI is paused and the rider and on-flag are recorded.
        /// </summary>
        public void OnRiderOnOff(bool isRiderOn, CreatureScript rider) {
            if(m_ridableScript == null) {
                return;
            }

            if(isRiderOn) {
                m_ridableScript.OnPlayerGotRidden();
                m_stateManager.RidableGetOn();
                if(m_ai != null) {
                    m_ai.Paused = true;
                }
            }
            else {
                m_ridableScript.OnPlayerGotUnridden();
                m_stateManager.RidableGetOff();
                if(m_ai != null) {
                    m_ai.Paused = false;
                }
            }

            m_ridableScript.IsRiderOn = isRiderOn;
            m_ridableScript.Rider = rider;
        }

        public bool IsRiderOn
        {
            get
            {
                if (m_ridableScript == null)
                    return false;

                return m_ridableScript.IsRiderOn;
            }
        }

        public float GroggySkillSuccessGroundTime { get { return m_groggySkillSuccessGroundTime; } }

        /// <summary>
        /// Null unless a rider is currently on this mount.
        /// </summary>
        public CreatureScript Rider
        {
            get
            {
                if(IsRiderOn) {
                    return m_ridableScript.Rider;
                }

                return null;
            }
        }

        public bool IsRiding
        {
            get
            {
                return m_isRiding;
            }
            // The collider is switched off while riding and back on when dismounting.
            set
            {
                m_collider.enabled = !value;
                m_isRiding = value;
            }
        }

        /// <summary>
        /// Returns false for null, excluded, self, other exploration zone, falling, dead,
        /// climbing-spawn or stuck targets. It also returns false for spawning targets only while
        /// they are invincible, and for monsters in the air. Anything left is decided by the team
        /// rule in IsEnemy.
        /// </summary>
        public bool IsAttackable(CreatureScript creature) {
            if(Util.IsNull(creature)){
                return false;
            }

            if(creature.ExcludeToBeTarget) {
                return false;
            }

            if(NetID == creature.NetID) {
                return false;
            }

            if(ExplorationZoneID != creature.ExplorationZoneID) {
                return false;
            }

            if(creature.IsFalling) {
                return false;
            }

            if(creature.IsDead) {
                return false;
            }

            if(creature.CurrentStateType == CreatureStateType.ClimbingSpawn) {
                return false;
            }

            if(creature.CurrentStateType == CreatureStateType.Sticked) {
                return false;
            }

            //무적기가 있는 동안만 스폰 타겟 제외, 끝나면 다시 타겟된다.
            if(creature.CurrentStateType == CreatureStateType.Spawn && creature.IsInvincible) {
                return false;
            }

            //몬스터는 질주,전투소환 중에 타겟팅 되지 않음.
            if(creature.CurrentStateType == CreatureStateType.InTheAir && creature.CreatureType == CreatureType.Monster) {
                return false;
            }

            return IsEnemy(creature);
        }

        /// <summary>
        /// The same state exclusions as IsAttackable, applied to this creature as the receiver. A
        /// spawning invincible creature still accepts buffs and blocks only debuffs.
        /// </summary>
        public bool CanApplyBuff(bool isDebuff) {
            if(IsFalling) {
                return false;
            }

            if(IsDead) {
                return false;
            }

            if(CurrentStateType == CreatureStateType.ClimbingSpawn) {
                return false;
            }

            if(CurrentStateType == CreatureStateType.Sticked) {
                return false;
            }

            if(CurrentStateType == CreatureStateType.Spawn && isDebuff && IsInvincible) {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 로컬AI플레이어가 노드 주위에 belowGround보다 낮은 곳에 있는지 알려준다.
        /// </summary>
        public bool CheckFalling() {
            // Only creatures this client controls are checked. Others always report false.
            if(!IsUnderMyControl) {
                return false;
            }

            NavMeshHit navMeshHit;
            // Samples all areas (-1) within 0.2 units and reports falling only when the nearest
            // polygon's area is exactly the falling area (16).
            if(NavMesh.SamplePosition(Position, out navMeshHit, 0.2f, -1) && navMeshHit.mask == FallingAreaMask) {
                return true;
            }
            return false;
        }

        public void SetEnableFalling(bool fallingEnabled) {
            if(m_navMeshAgent == null) {
                return;
            }

            if(fallingEnabled) {
                // Adds the falling bit to the current mask. Turning it off rebuilds the mask from
                // scratch instead of clearing the bit.
                m_navMeshAgent.areaMask |= FallingAreaMask;
            }
            else {
                SetWalkableMask();
            }
        }

        public void SetUserID(UserID userID) {
            UserID = userID;
        }

        public void SetUserName(string userName) {
            UserName = userName;
        }

        public void SetGuildName(string guildName) {
            GuildName = guildName;
        }

        public void SetGuildMarkInfo(GuildEmblemMiniInfo markInfo) {
            GuildMarkInfo = markInfo;
        }

        /// <summary>
        /// Attaches the ground decal once. Later calls and creatures marked m_noShadow do nothing.
        /// The creature's own prefab wins, then the ally decal for the local team, then the enemy
        /// decal in network play, and otherwise a plain shadow.
        /// </summary>
        public void AttachCreatureDecal() {
            if(m_decalScript != null) {
                return;
            }

            if(m_noShadow) {
                return;
            }

            GameObject decalObj = null;

            // Prefab 설정되어 있으면 Prefab 이용한다.
            if(m_shadowDecalPrefab != null) {
                decalObj = GameObjectPool.Instantiate(m_shadowDecalPrefab, Position, transform.rotation);
            }
            else if(IsMyTeam) {
                decalObj = GameObjectPool.Instantiate(Engine.Instance.DataManager.m_allieDecal, Position, transform.rotation);
            }
            else if(CombatTypeHelper.IsNetworkPlay(Engine.Instance.CombatType)) {
                decalObj = GameObjectPool.Instantiate(Engine.Instance.DataManager.m_enemyDecal, Position, transform.rotation);
            }
            else {
                decalObj = GameObjectPool.Instantiate(Engine.Instance.DataManager.m_shadowDecal, Position, transform.rotation);
            }

            m_decalScript = decalObj.GetComponent<CreatureDecalScript>();
            if(m_decalScript == null) {
                // A pooled decal object without CreatureDecalScript is treated as a setup error
                // and throws, leaving m_decalScript null.
                throw new Exception("DecalScript Not exist");
            }

            m_decalScript.Initialize(this);
        }

        public void SetCreatureEventScript(CreatureEventScript creatureEventScript) {
            // A null argument keeps any event script already set.
            if(creatureEventScript == null) {
                return;
            }

            m_eventScript = creatureEventScript;
        }

        /// <summary>
        /// In FreeForAll everyone except itself and its own parent is an enemy. Otherwise the
        /// IsMyTeam flags are compared, so two creatures that are both outside the local team count
        /// as allies of each other.
        /// </summary>
        public bool IsEnemy(CreatureScript target) {

            if(NetID == target.NetID) {
                return false;
            }

            if(Engine.Instance.CombatType == CombatType.FreeForAll) {
                if(IsChild) {
                    if(ParentNetID == target.NetID) {
                        return false;
                    }
                }
                return true;
            }

            return (IsMyTeam == target.IsMyTeam) ? false : true;
        }

        public void SetSkillCoolTime(CoolTime coolTime) {
            if(m_cooltimeManager != null)
                m_cooltimeManager.RefreshCoolTime(coolTime);
        }

        public void PauseAI(bool pause) {
            if(m_ai == null)
                return;

            m_ai.Paused = pause;
        }

        /// <summary>
        /// The previous warning marker is removed first, so at most one exists, and a null target
        /// simply clears it without a message or packet.
        /// </summary>
        public void NotifyTargetChange(ITarget target) {
            DisposeTargetWarningEffect();

            if (Util.IsNull(target)) {
                return;
            }

            string localizedText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RaidBossIsLookPlayer), RealName, target.Name);
            Util.ShowRaidMessage(localizedText, false);

            switch (Engine.Instance.CombatType) {
                case CombatType.Coop:
                case CombatType.EliteRaid:
                case CombatType.Exploration:
                    // Only these modes record the new target engine-wide in CurrentTargetNetID.
                    Engine.Instance.CurrentTargetNetID = target.NetID;
                    break;
            }

            if(Engine.Instance.DataManager.m_targetWarningEffectSmall != null) {
                // The warning effect is attached to the target itself, and only when the target is
                // a CreatureScript; other ITarget kinds get the message and packet but no marker.
                var creatureTarget = target as CreatureScript;
                if(creatureTarget != null) {
                    var effectAttachInfo = new EffectAttachInfo(Engine.Instance.DataManager.m_targetWarningEffectSmall);
                    effectAttachInfo.Dettach = true;
                    effectAttachInfo.Important = true;

                    effectAttachInfo.SetLocalCoordTransform(Vector3.zero, Quaternion.identity, false);
                    m_targetWarningEffectHandle = creatureTarget.AttachEffect(effectAttachInfo);
                }
            }

            // The server is told of the new target on every non-null change.
            SendPacket(new NotifyTargetChangePacket(NetID, target.NetID));
        }

        /// <summary>
        /// Destroys the marker on the current target, if any, and forgets the handle.
        /// </summary>
        private void DisposeTargetWarningEffect() {
            if(m_targetWarningEffectHandle != null) {
                m_targetWarningEffectHandle.Destroy(false);
                m_targetWarningEffectHandle = null;
            }
        }

        // Serve 성 타이틀 씬에서 플레이어 캐릭터 AI 조작 함수.
        public void InitAI(SystemAIType systemAIType, Vector3 masterPositionOffset, int pvpAIIndex = 0) {
            // Creatures controlled elsewhere get NullAI, and no manager is created for them.
            if(!IsUnderMyControl) {
                m_ai = new NullAI();
                return;
            }

            switch (systemAIType)
            {
                case SystemAIType.Player:
                    m_aiManager = new DummyAIManager();
                    m_ai = new PlayerAI(this, m_aiManager);
                    break;
                case SystemAIType.Statue:
                    m_aiManager = new AIManager(this);
                    m_ai = new StatueAI(this, m_aiManager);
                    break;
                // The PvP bot anchors on the center stone position when one is tagged in the
                // scene. The local player becomes its master only when the bot is on the other
                // team and the mode is not FreeForAll. The masterPositionOffset parameter is not
                // read here.
                case SystemAIType.PvpPlayer:
                    m_aiManager = new DummyAIManager();
                    Vector3? masterPosition = null;
                    GameObject centerStone = GameObject.FindGameObjectWithTag("CenterStone");
                    if (centerStone != null)
                        masterPosition = GetValidPosition(centerStone.transform.position);
                    CreatureScript masterCreature = Engine.Instance.Player;

                    //Bot_1대1 면 해당 부분 SetMaster는 실행 시키지 않는다. 
                    if (IsMyTeam || Engine.Instance.CombatType == CombatType.FreeForAll)
                        masterCreature = null;
                    
                    m_ai = new PvpPlayerAI(this, m_aiManager, new AIMasterScript(masterCreature), masterPosition, pvpAIIndex);
                    break;
                case SystemAIType.GoldenToad:
                    m_aiManager = new AIManager(this);
                    m_ai = new GoldenToadAI(this, m_aiManager, new AIMasterScript(Engine.Instance.Player));
                    break;
                default:
                    m_ai = new NullAI();
                    break;
            }
        }

        /// <summary>
        /// Always replaces the AI manager with a fresh one before building the AI from
        /// m_combatAIType.
        /// </summary>
        public void InitAI() {
            if(!IsUnderMyControl) {
                m_ai = new NullAI();
                return;
            }

            CreateAIManager();

            InitAI(m_combatAIType);
        }

        private void CreateAIManager() {
            AIManager aiManager = new AIManager(this);

            m_aiManager = aiManager;
        }

        /// <summary>
        /// Disposes any previous AI and reuses the current manager if there is one, creating one
        /// only if it is missing. Unlike the other overloads, this one does not check
        /// IsUnderMyControl. Most types follow all players as masters.
        /// </summary>
        public void InitAI(NormalCombatAIType aiCombatType) {
            if(m_ai != null) {
                m_ai.Dispose();
                m_ai = null;
            }

            if(m_aiManager == null) {
                CreateAIManager();
            }

            List<CreatureScript> masterCreatures = Engine.Instance.Players;
            switch (aiCombatType)
            {
                case NormalCombatAIType.BossMonster:
                    m_ai = new BossMonsterAI(this, m_aiManager, new AIMasterScript(masterCreatures));
                    break;
                case NormalCombatAIType.SimpleMonster:
                case NormalCombatAIType.SemiBossMonster:
                    m_ai = new SimpleMonsterAI(this, m_aiManager, new AIMasterScript(masterCreatures));
                    break;
                case NormalCombatAIType.Monster2:
                case NormalCombatAIType.Monster3:
                    m_ai = new MonsterAI2(this, m_aiManager, new AIMasterScript(masterCreatures));
                    break;
                case NormalCombatAIType.Monster4:
                    m_ai = new MonsterAI4(this, m_aiManager, new AIMasterScript(masterCreatures));
                    break;
                case NormalCombatAIType.Monster5:
                    m_ai = new MonsterAI5(this, m_aiManager, new AIMasterScript(masterCreatures));
                    break;
                case NormalCombatAIType.Monster6:
                    m_ai = new MonsterAI6(this, m_aiManager, new AIMasterScript(masterCreatures));
                    break;
                case NormalCombatAIType.DefenceMonster:
                    m_ai = new DefenceMonsterAI(this, m_aiManager, false);
                    break;
                case NormalCombatAIType.DefenceMonsterAttackCoreOnly:
                    m_ai = new DefenceMonsterAI(this, m_aiManager, true);
                    break;
                case NormalCombatAIType.RaidBossMonster:
                    // Raid AI is built only for creatures of type RaidBossMonster. Anything else
                    // logs an error and gets NullAI.
                    if (CreatureType == CreatureType.RaidBossMonster) {
                        m_ai = new RaidBossMonsterAI(this, m_aiManager, new AIMasterScript(masterCreatures));
                    }
                    else {
                        Debug.LogError("Creature Type is not Raid for Raid AI");
                        m_ai = new NullAI();
                    }
                    break;
                case NormalCombatAIType.StandMonster:
                    m_ai = new StandMonsterAI(this, m_aiManager, new AIMasterScript(masterCreatures));
                    break;
                case NormalCombatAIType.Friend:
                    Vector3 masterOffset = Vector3.zero;
                    if (m_keepMasterPositionOffset)
                    {
                        masterOffset = m_masterPositionOffset;
                    }
                    // m_AIPCEogeuroRange + 1 is passed as a range, so Friend and SupportFriend use
                    // one unit more than DefenceFriend, which passes the value unchanged.
                    m_ai = new FriendAI(this, m_aiManager, new AIMasterScript(masterCreatures), masterOffset, 
                        true, false, m_AIPCEogeuroRange + 1.0f, true, m_keepMasterPositionOffset, true);
                    break;
                case NormalCombatAIType.FriendExtra:
                    m_ai = new FriendAI(this, m_aiManager, new AIMasterScript(masterCreatures), 
                        Vector3.zero, false, true, 30f);
                    break;
                case NormalCombatAIType.DefenceFriend: {
                    // Direction from the master to this creature: the player, or the core when one
                    // exists, in which case the core also becomes the only master. y is zeroed so
                    // the direction stays horizontal.
                    Vector3 masterDirection = Position - Engine.Instance.Player.Position;
                    if (Engine.Instance.Core != null) {
                        masterCreatures = new List<CreatureScript>() { Engine.Instance.Core };
                        masterDirection = Position - Engine.Instance.Core.Position;
                    }
                    masterDirection.y = 0.0f;
                    m_ai = new FriendAI(this, m_aiManager, new AIMasterScript(masterCreatures), 
                            masterDirection, false, false, m_AIPCEogeuroRange, false, false, false, RotationY);
                    break;
                }
                case NormalCombatAIType.Hostage:
                    m_ai = new HostageAI(this, m_aiManager, new AIMasterScript(masterCreatures), Vector3.zero, true);
                    break;
                case NormalCombatAIType.HostageRun:
                    m_ai = new HostageRunAI(this, m_aiManager, new AIMasterScript(masterCreatures), Vector3.zero);
                    break;
                case NormalCombatAIType.SelfDestroy:
                    Vector3 masterPositionOffset = Vector3.zero;
                    if (m_keepMasterPositionOffset)
                        masterPositionOffset = m_masterPositionOffset;
                    m_ai = new SelfDestroyCreatureAI(this, m_aiManager, new AIMasterScript(masterCreatures), masterPositionOffset);
                    break;
                case NormalCombatAIType.GoldenToad:
                    m_ai = new GoldenToadAI(this, m_aiManager, new AIMasterScript(Engine.Instance.Player));
                    break;
                case NormalCombatAIType.GoldenToadMonster:
                    m_ai = new GoldenToadMonsterAI(this, m_aiManager, new AIMasterScript(Engine.Instance.Player));
                    break;
                case NormalCombatAIType.SupportFriend:
                    Vector3 supportMasterOffset = Vector3.zero;
                    if (m_keepMasterPositionOffset)
                    {
                        supportMasterOffset = m_masterPositionOffset;
                    }
                    m_ai = new SupportFriendAI(this, m_aiManager, new AIMasterScript(masterCreatures), supportMasterOffset,
                        true, false, m_AIPCEogeuroRange + 1.0f, true, m_keepMasterPositionOffset, true);
                    break;
                case NormalCombatAIType.Statue:
                    // Statue always gets a new manager, replacing the one set up above.
                    m_aiManager = new AIManager(this);
                    m_ai = new StatueAI(this, m_aiManager);
                    break;
                default:
                    m_ai = new NullAI();
                    break;
            }
        }

        public float HpRate
        {
            get
            {
                // Current HP over total max HP; for example 250 of 1000 gives 0.25, which Update
                // feeds to the turn animator every frame.
                return ((float)m_hp.RawValue / (float)this.Stat.TotalMaxHp.Int);
            }
        }

        /// <summary>
        /// Enabling is refused while dead, but disabling always goes through. The global
        /// OnAllCharacterController switch can force the controller off even when enable is true.
        /// </summary>
        public void EnableAvoidance(bool enable) {
            if(enable && IsDead) {
                return;
            }

            if(m_controller == null) {
                return;
            }

            enable &= Engine.Instance.OnAllCharacterController;
            m_controller.enabled = enable;
        }

        /// <summary>
        /// The pet, if any, plays the matching result too.
        /// </summary>
        public void Victory(bool hasLoop, int number) {
            m_stateManager.Victory(hasLoop, number);

            if(m_petManager != null) {
                m_petManager.Victory();
            }
        }

        public void Lose() {
            m_stateManager.Lose();

            if(m_petManager != null) {
                m_petManager.Lose();
            }
        }

        public void SelectScene() {
            m_stateManager.SelectScene();
        }

        /// <summary>
        /// A mount reports its rider's state programs instead of its own. Otherwise it returns true
        /// if any registered program is still running.
        /// </summary>
        public bool IsDoingStateProgram() {
            if (IsRiderOn)
                return Rider.IsDoingStateProgram();

            if(m_stateProgramScripts.Count == 0)
                return false;

            foreach(var scripter in m_stateProgramScripts) {
                if(scripter.IsDoing)
                    return true;
            }
            return false;
        }

        public void SetStateProgramScript(CreatureStateProgramScript creatureStateProgramScript) {
            m_stateProgramScripts.Add(creatureStateProgramScript);
        }

        /// <summary>
        /// True in groggy states or while a skill runs. Update then skips transformation, except
        /// for statues, and skips the AI manager's Process call; m_ai.Update still runs.
        /// </summary>
        private bool CanSkipTransformationAndAI {
            get {
                // 스턴 상태 or 스턴형태 몹 스킬 예비동작 중에는 AI 동작 없음
                if(CurrentStateType == CreatureStateType.GroggyDown) {
                    return true;
                }

                if(CreatureStateTypeHelper.IsGroggyState(CurrentStateType)) {
                    return true;
                }

                //공허보스 전투소환 도중 AI돌지 않도록 요청
                if(IsSkilling) {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Position is updated first, so AI and states in this frame see the new position. When a
        /// state program is running, transformation and all AI are skipped for the frame, but
        /// everything below still ticks.
        /// </summary>
        private void Update() {
            UpdatePosition();

            if(m_indicator != null) {
                m_indicator.Update();
            }

            bool isDoingStateProgram = IsDoingStateProgram();
            //AI 처리
            if (!isDoingStateProgram)
            {
                //몬스터 변신처리
                if (CreatureType == CreatureType.Statue || !CanSkipTransformationAndAI)
                {
                    if (m_creatureTransformationScript != null)
                    {
                        m_creatureTransformationScript.Process();
                    }
                }

                if (!CanSkipTransformationAndAI && m_aiManager != null)
                {
                    m_aiManager.Process(Engine.Instance.DeltaTime);
                }

                //플레이어 AI 처리
                if (m_ai != null)
                {
                    m_ai.Update();
                }
            }

            // 이펙트 업데이트
            if (m_effectAttacher != null)
            {
                m_effectAttacher.Update();
            }

            // 버프 처리
            if (m_buffManager != null)
            {
                m_buffManager.Update(Engine.Instance.DeltaTime);
            }

            if (m_buffAutomata != null)
            {
                m_buffAutomata.Update();
            }

            // 상태 처리
            if (m_stateManager != null)
            {
                m_stateManager.Update();
            }

            //애니메이션 처리
            if (m_animationManager != null)
            {
                m_animationManager.Update();
            }

            //Skill CoolTime Update
            if (m_cooltimeManager != null)
            {
                m_cooltimeManager.Update();
            }

            //Character의 머리에 조명 부피를 표시하기 위해 조명을 붙여준다.
            if (m_characterLight != null)
                m_characterLight.transform.position = Position + new Vector3(0, m_characterLightHeight, 0);

            //HP 체력 상태에 따른 애니메이션 설정
            if (m_turnAnimatorManager != null)
            {
                m_turnAnimatorManager.Update(HpRate);
            }
            
            //그로기 타겟을 설정시켜주는 곳.
            if(GroggyTargetFinder != null) {
                GroggyTargetFinder.Process();
            }
            
            UpdateExecuteBuff();

            foreach(IWeaponTrailDrawer weaponTrailer in m_weaponTrailDrawers.Values) {
                // Trails advance by scaled time, so they slow down or speed up with the animation;
                // for example with AnimationSpeed 0.5 a 0.02 second frame advances them 0.01.
                weaponTrailer.Update(Engine.Instance.DeltaTime * AnimationSpeed);
            }

            // 공격 타입 처리
            if (m_attackSequencer != null)
            {
                m_attackSequencer.Update();
            }

            // 커맨드 입력 처리
            if (m_commandSkillManager != null)
            {
                m_commandSkillManager.Update();
            }

            // 각종 스탯 처리
            m_stat.Update();

            // 수비 몬스터 경로 처리
            if (m_defenceMonsterWalkingManager != null)
            {
                m_defenceMonsterWalkingManager.Update();
            }

            // Root Motion 정지 처리
            UpdateStopRootMotion();

            //LookTarget Camera 카메라 처리
            UpdateCameraTarget(Engine.Instance.DeltaTime);

            //무적기. 무적기가 있는 캐릭터에만 카운팅한다.
            m_invincibleLocker.Update(Engine.Instance.DeltaTime);

            // hit indicator
            if (m_hitOrInvincibleIndicator != null)
            {
                m_hitOrInvincibleIndicator.Update(DisplayInvincible);
            }

            ProcessGroggy();
            
            ProcessStandAloneDealProcessor();

            UpdateCoopIndicator();
        }

        /// <summary>
        /// Runs after all Update calls and Unity's animation pass for the frame, so the stuck pose
        /// overrides them, and any postponed lock lasts until this point.
        /// </summary>
        private void LateUpdate() {
            LateUpdateStickedTransform();
            RemovePostponeAlwaysAnimationHandle();
        }

        private void LateUpdateStickedTransform() {
            if(m_stickedTransform == null) {
                return;
            }

            // Keeps the creature at a fixed local offset and rotation relative to the transform it
            // is stuck to. The world position is computed through TransformPoint, and the rotation
            // is the carrier's rotation times the stored local rotation.
            this.transform.position = m_stickedTransform.TransformPoint(m_stickLocalPosition);
            this.transform.rotation = m_stickedTransform.rotation * m_stickLocalRotation;
        }

        /// <summary>
        /// Replaces any earlier postponed lock with a new one, which LateUpdate releases in the
        /// same frame.
        /// </summary>
        private void CreatePostponeAlwaysAnimation() {
            RemovePostponeAlwaysAnimationHandle();
            m_postponeAlwaysAnimationHandle = LockAlwaysAnimation();
        }

        private void RemovePostponeAlwaysAnimationHandle() {
            if(m_postponeAlwaysAnimationHandle == null) {
                return;
            }

            UnLockAlwaysAnimation(m_postponeAlwaysAnimationHandle);
            m_postponeAlwaysAnimationHandle = null;
        }

        private void ProcessStandAloneDealProcessor() {
            if(m_standAlondDealProcessors.Count == 0) {
                return;
            }

            // Next is read before Remove, because a removed LinkedList node no longer links to its
            // successor. This lets finished processors be removed while the loop walks the list.
            LinkedListNode<CreatureStates.StandAloneDealProcessor> iterator = m_standAlondDealProcessors.First;
            while(iterator != null) {
                LinkedListNode<CreatureStates.StandAloneDealProcessor> nextIterator = iterator.Next;
                CreatureStates.StandAloneDealProcessor processor = iterator.Value;

                processor.Update();

                if(processor.IsEnd) {
                    m_standAlondDealProcessors.Remove(iterator);
                }

                iterator = nextIterator;
            }
        }
        /// <summary>
        /// Keeps the groggy gauge up to date and sends the fill amount to the HUD. It only runs
        /// when m_useGroggyValue is true.
        /// </summary>
        private void ProcessGroggy()
        {
            if (m_useGroggyValue == false)
                return;

            if (GroggyType == GroggyType.Groggy)
            {
                m_elapsedGroggyTime += Engine.Instance.DeltaTime;
                // While groggy, the gauge stays full during the refill delay, then empties
                // linearly over the rest of m_groggyTime. For example with max 100, time 5 and
                // delay 1, after 3 seconds the elapsed value is 2, the limit is 4, and 100 - 100 *
                // 2 / 4 gives 50.
                float elapsedGroggyTime = m_elapsedGroggyTime - m_groggyGaugeRefillDelay;

                //숫자 미표시 시간 미만일 때는 현재가 숨김
                if (elapsedGroggyTime < 0)
                {
                    m_groggyValue = m_groggyMaxValue;
                }
                else
                {
                    float limitTime = m_groggyTime - m_groggyGaugeRefillDelay;
                    // A groggy time no longer than the delay empties the gauge at once, which also
                    // avoids dividing by zero or a negative limit.
                    if (limitTime <= 0)
                    {
                        m_groggyValue = 0;
                    }
                    else
                    {
                        m_groggyValue = Math.Min(m_groggyMaxValue, (int)(m_groggyMaxValue - m_groggyMaxValue * elapsedGroggyTime / limitTime));
                    }
                }
            }
            else
            {
                m_elapsedGroggyTime = 0f;
            }

            m_groggyDecreaseElpasedTime += Engine.Instance.DeltaTime;

            // Subtracting 1 keeps the leftover fraction, so decay happens once per accumulated
            // second. Outside groggy states the value drops by m_groggyRefillPercentPerSecond
            // percent, truncated; for example 10 percent takes 50 to 45, but takes 9 to 9.
            if (m_groggyDecreaseElpasedTime > 1f)
            {
                m_groggyDecreaseElpasedTime -= 1f;
                if (!CreatureStateTypeHelper.IsGroggyState(CurrentStateType))
                {
                    m_groggyValue -= (int)(m_groggyValue * m_groggyRefillPercentPerSecond / 100f);
                    if (m_groggyValue < 0)
                    {
                        m_groggyValue = 0;
                    }
                }
            }

            // For example 45 of 100 sends 0.45 to the combat HUD.
            float fGroggyFillAmount = m_groggyValue / (float)m_groggyMaxValue;

            if (Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                Engine.Instance.UIContainer.CombatHUDScene.SetTargetGroggyData(true, fGroggyFillAmount);
            }
        }
        private void UpdateExecuteBuff() {
        }

        /// <summary>
        /// World yaw of the neck bone in degrees, as Unity's eulerAngles reports it, in the range 0
        /// to 360.
        /// </summary>
        private float NeckRotationY {
            get {
                return m_neckTransform.rotation.eulerAngles.y;
            }
        }

        /// <summary>
        /// World yaw of the spine bone in degrees, in the same 0 to 360 range as NeckRotationY.
        /// </summary>
        private float SpineRotationY {
            get {
                return m_spineTransform.rotation.eulerAngles.y;
            }
        }
    }
}
