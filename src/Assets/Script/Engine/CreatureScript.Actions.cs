/*
 * Carries out the actions of a creature: movement, standing and turning, scripted "acting"
 * animations, stuns and shocks, attacks and skills, support calls and invincibility locks. Most
 * commands are passed to the state manager, but while riding, movement, standing and attacks go to
 * the mount instead. Movement commands are dropped while the position is locked or the creature is
 * a Statue. MoveRequested is cleared by Stand, Acting and ReserveActing, and Activicon is ignored
 * while it is set. Outgoing packets pass through SendPacket, which drops them silently unless
 * every gate holds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Common;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

namespace Assets.Script.Engine {
    public sealed partial class CreatureScript : NetIDScript, IMotionEffectOwner, IMotionSoundOwner, ITransform, IPathAgent, ITarget {
    	/// <summary>
    	/// Checks the gates in order and returns without a signal on the first one that fails, so
    	/// callers cannot tell whether the packet went out. A packet is sent only for a locally
    	/// controlled creature with a valid NetID that is not a VillageNPC.
    	/// </summary>
    	public void SendPacket(IPacket packet)
    	{
            if (DoNotSendPacket)
                return;
    		
    		if (!IsUnderMyControl)
    			return;
    		
            if (NetID == NetID.Invalid)
    			return;
    		
            if (CreatureType == CreatureType.VillageNPC)
                return;

            // A show-window creature may send only the MultiBattleActivicon packet; every other
            // packet ID is dropped.
            if (m_isShowWindowCreature && packet.ID != PacketID.MultiBattleActivicon)
                return;

            Engine.Instance.SendCreaturePacket(packet);
        }

        /// <summary>
        /// While riding, the getter reports the mount's position, but the setter always writes this
        /// creature's own transform.
        /// </summary>
        public Vector3 Position {
            get {
                if (IsRiding) {
                    return m_ridable.Position;
                }
                return transform.position;
            }
            // Writes are ignored while the position is locked or for a Statue, so assignments such
            // as the one in Push can have no effect.
            set {
                if (m_lockPosition)
                    return;

                if (CreatureType == CreatureType.Statue)
                    return;

                transform.position = value;
            }
        }

        /// <summary>
        /// Picks a fixed slot per requestor from the raw net ID modulo the slot count, so the same
        /// requestor always gets the same position. For example, a RawValue of 7 with 3 slots gives
        /// index 1. With no list or an empty list, it falls back to the transform position.
        /// </summary>
        public Vector3 GetStatuePosition(NetID requestorNetID)
        {
            if (m_statueValidPositions == null || m_statueValidPositions.Count == 0)
            {
                return transform.position;
            }

            int index = requestorNetID.RawValue % m_statueValidPositions.Count;
            return m_statueValidPositions[index];
        }

        /// <summary>
        /// Takes the larger of the x and z local scales, so a scale of (2, 1, 3) counts as 3. Only
        /// localScale is read, so a parent's scale does not enter.
        /// </summary>
        private float XzWorldScale {
            get {
                return Mathf.Max(transform.localScale.x, transform.localScale.z);
            }
        }

        private float YWorldScale {
            get {
                return transform.localScale.y;
            }
        }

        /// <summary>
        /// For example, an m_radius of 0.5 at an xz scale of 2 gives 1.0.
        /// </summary>
        public float Radius {
            get {
                return m_radius * XzWorldScale;
            }
        }

        /// <summary>
        /// This is the collider's own radius scaled the same way as Radius. It is 0 when the
        /// creature has no collider.
        /// </summary>
        public float Volume {
            get {
                if (m_collider == null) {
                    return 0;
                }
                
                return m_collider.radius * XzWorldScale;
            }
        }

        public bool Activate {
            get {
                return gameObject.activeSelf;
            }
            // The setter records the value in m_isActive as well as toggling the GameObject. The
            // getter reads only activeSelf.
            set {
                m_isActive = value;
                gameObject.SetActive(value);
            }
        }

        public Transform Transform {
            get {
                return transform;
            }
        }

        public int Layer {
            get {
                return gameObject.layer;
            }
        }

        /// <summary>
        /// Height scales by the y axis only, unlike Radius.
        /// </summary>
        public float Height {
            get {
                return m_height * YWorldScale;
            }
        }

        public float OriginalHeight {
            get {
                return m_originalHeight * YWorldScale;
            }
        }

        public int ClassID {
            get { return m_classID; }
        }

        public bool CanWarpState {
            get {
                return m_stateManager.CanWarp;
            }
        }


        /// <summary>
        /// The stun is applied facing the current RotationY, with the given remaining time.
        /// </summary>
        public void StunStart(bool isLongRange, bool endWithAnimation, float remainStunTime) {
            m_stateManager.Stun(RotationY, isLongRange, false, remainStunTime);
        }

        public void StunEnd() {
            m_stateManager.StunEnd();
        }

        public void Blocked(float rotationY)
        {
            m_stateManager.Blocked(rotationY);
        }

        public bool Blocking(CreatureScript attacker, float rotationY, bool disableCounterAttack)
        {
            return m_stateManager.Blocking(attacker, rotationY, disableCounterAttack);
        }

        /// <summary>
        /// Brings the creature back to a live, targetable state. It clears the death and falling
        /// flags and turns the collider, nav agent and avoidance back on before resetting Hp.
        /// </summary>
        public void Validate(int hpCoverageValue = CommonMath.MaxManPercentValue, bool hpCoverageManPercent = true) {
            MarkDisabled = false;
            HideIndicator = false;
            CanChangeRaidTarget = true;

            IsDead = false;
            IsFalling = false;
            if (m_collider != null) {
                m_collider.enabled = true;
				
            }
			
            if(m_navMeshAgent != null) {
				m_navMeshAgent.enabled = true;
            }
			
            EnableAvoidance(true);

			// In percent mode, hpCoverageValue is measured against TotalMaxHp, and anything at or
			// above MaxManPercentValue gives full HP. Otherwise the value is taken as an absolute
			// amount, so Validate(500, false) sets Hp to 500.
			if (hpCoverageManPercent)
			{
				if (hpCoverageValue >= CommonMath.MaxManPercentValue)
				{
					Hp = new Hp(Stat.TotalMaxHp.Int);
				}
				else
				{
					Hp = new Hp(CommonMath.ManPercentValue(Stat.TotalMaxHp.Int, hpCoverageValue));
				}
			}
			else
			{
				Hp = new Hp(hpCoverageValue);
			}
        }

        /// <summary>
        /// This only disables the collider and avoidance. The nav agent, flags and Hp are left as
        /// they are, and Validate restores the collider and avoidance.
        /// </summary>
        public void Invalidate() {
            if (m_collider != null) {
                m_collider.enabled = false;
            }
            EnableAvoidance(false);

        }

        public void ForceNullState() {
            if (m_stateManager != null) m_stateManager.ForceNullState();
        }
        

        public void CreateSppechBubbleClearStage() {
            if (m_clearStageDialogScript == null) {
                return;
            }
            m_clearStageDialogScript.CreateBubble();
        }

        public void SetNameMark(string playerName){
            if (m_markScript != null) m_markScript.SetNameMark(playerName);
        }

        /// <summary>
        /// The name is copied to this creature, to the engine's PlayerInfo, and to every non-null
        /// entry in player-info slots 0 through 5.
        /// </summary>
        public void SetMyGuildName(string guildName, string guildMark) {
            if (m_markScript != null) m_markScript.SetGuildName(guildName, guildMark);

            this.GuildName = guildName;
            Engine.Instance.PlayerInfo.GuildName = this.GuildName;
            for (int i = 0; i < 6; i++)
            {
                var creatureScript = Engine.Instance.GetPlayerInfo(i);
                if(creatureScript != null)
                    creatureScript.GuildName = this.GuildName;
            }
        }

        /// <summary>
        /// Propagates the emblem the same way SetMyGuildName propagates the name: to this creature,
        /// to PlayerInfo, and to slots 0 through 5.
        /// </summary>
        public void SetMyGuildMark(GuildEmblemMiniInfo markInfo)
        {
            if (m_markScript != null) m_markScript.SetGuildMark(markInfo);

            this.GuildMarkInfo = markInfo;
            Engine.Instance.PlayerInfo.GuildEmblemMiniInfo = this.GuildMarkInfo;
            for (int i = 0; i < 6; i++)
            {
                var creatureScript = Engine.Instance.GetPlayerInfo(i);
                if (creatureScript != null)
                    creatureScript.GuildEmblemMiniInfo = this.GuildMarkInfo;
            }
        }

        public void Turn(TurnType turnType) {
            m_stateManager.Turn(turnType);
        }


        public void Jump(bool enableFall) {			
            m_stateManager.Jump(enableFall);	
        }

        public void NextStateCrossFadeOff() {
            m_stateManager.NextStateCrossFadeOff();
        }

        public void CrossFadeOffOnce() {
            m_animationManager.CrossFadeOffOnce();
        }
	
        /// <summary>
        /// Clearing MoveRequested here lets Activicon run again. When riding, the mount stands and
        /// the creature's own state manager is not touched.
        /// </summary>
        public void Stand() {
            MoveRequested = false;

            if (IsRiding) {
                m_ridable.Stand();
                return;
            }

            m_stateManager.Stand(null);
        }

        /// <summary>
        /// With checkShouldTurn set and HasTurn true, a large angle plays a turn animation instead
        /// of standing.
        /// </summary>
        public void Stand(float rotationY, bool checkShouldTurn = true) {
            MoveRequested = false;

            if (IsRiding) {
                m_ridable.Stand(rotationY, checkShouldTurn);
                return;
            }


            // If no turn animation is chosen because the angle is within 55 degrees, RaidTurn
            // returns false and the creature stands directly instead.
            if (checkShouldTurn && HasTurn) {
                if (!RaidTurn(rotationY)) m_stateManager.Stand(rotationY);
            }
            else {
                m_stateManager.Stand(rotationY);
            }
        }
        
        /// <summary>
        /// DeltaAngle gives the signed shortest difference from the current facing. For example,
        /// with RotationY 10: a target of 120 gives 110, so RightFast; 80 gives 70, so Right; 50
        /// gives 40, so no turn and false. An angle of exactly 55 gives no turn, and exactly 90
        /// gives Right rather than the fast turn.
        /// </summary>
        public bool GetTurnType(float rotationY, out TurnType turnType) {
            turnType = TurnType.None;
            if (!HasTurn) return false;
            float angle = Mathf.DeltaAngle(RotationY, rotationY);
            if (angle > 90) {
                turnType = TurnType.RightFast;
                return true;
            }
            else if (angle > 55) {
                turnType = TurnType.Right;
                return true;
            }
            else if (angle < -90) {
                turnType = TurnType.LeftFast;
                return true;
            }
            else if (angle < -55) {
                turnType = TurnType.Left;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts the turn only when GetTurnType picks one. A false result tells Stand to stand
        /// directly.
        /// </summary>
        public bool RaidTurn(float rotationY) {
            TurnType outTurn;
            if (GetTurnType(rotationY, out outTurn)) {
                Turn(outTurn);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wraps the single name in a one-element array and forwards every option unchanged.
        /// </summary>
        public void Acting(string animationName, bool forceLifeTime = false, float lifeTime = 0, ITarget transformTarget = null, float moveSpeedPerSec = 0, bool pinRotation = false, float pinRotationAngle = 0f, bool restoreTransform = false, Turn navAgentStateOnActing = Assets.Script.Common.Turn.NotChange, Turn navAgentStateOnEnd = Assets.Script.Common.Turn.NotChange, bool ignoreOldActing = true, bool haltUserControl = false, bool haltBattle = false, bool noDamage = false, bool stopQuake = false, bool characterMarkEnable = true, bool characterSpeechBubbleEnable = true, bool enableAvodiance = true, bool animationCrossFade = true, bool hideEternalEffect = false, Action onEnd = null, bool pinCameraTarget = false, bool isActingAnimationLoop = false)
        {
			Acting (new string [] { animationName }, forceLifeTime, lifeTime, transformTarget, moveSpeedPerSec,
			        pinRotation, pinRotationAngle, restoreTransform, navAgentStateOnActing, navAgentStateOnEnd,
			        ignoreOldActing, haltUserControl, haltBattle, noDamage, stopQuake, characterMarkEnable,
			        characterSpeechBubbleEnable, enableAvodiance, animationCrossFade, hideEternalEffect, onEnd,
			        pinCameraTarget, isActingAnimationLoop);
        }
        
		public void Acting(string[] animationNames, bool forceLifeTime = false, float lifeTime = 0, ITarget transformTarget = null, float moveSpeedPerSec = 0,
		                     bool pinRotation = false, float pinRotationAngle = 0f, bool restoreTransform = false, Turn navAgentStateOnActing = Assets.Script.Common.Turn.NotChange, Turn navAgentStateOnEnd = Assets.Script.Common.Turn.NotChange, 
		                     bool ignoreOldActing = true, bool haltUserControl = false, bool haltBattle = false, bool noDamage = false, bool stopQuake = false, 
		                     bool characterMarkEnable = true, bool characterSpeechBubbleEnable = true, bool enableAvodiance = true, bool animationCrossFade = true, 
		                     bool hideEternalEffect = false, Action onEnd = null, bool pinCameraTarget = false, bool isActingAnimationLoop = false)
        {
            // The move request is cleared before the null check, so it is cleared even when no
            // state manager exists. The state priority is always Extra here.
            MoveRequested = false;

            if (m_stateManager == null) return;

            m_stateManager.Acting(animationNames, forceLifeTime, lifeTime, transformTarget, moveSpeedPerSec, pinRotation, pinRotationAngle,
                restoreTransform, navAgentStateOnActing, navAgentStateOnEnd, ignoreOldActing, haltUserControl, haltBattle, noDamage, stopQuake,
                characterMarkEnable, characterSpeechBubbleEnable, enableAvodiance, animationCrossFade, hideEternalEffect, onEnd, pinCameraTarget, isActingAnimationLoop, global::CreatureStates.StatePriority.Extra);
        }

        /// <summary>
        /// Forwards a subset of Acting's options to the state manager's ReserveActing. Unlike
        /// Acting, the caller chooses the priority, which defaults to Extra.
        /// </summary>
        public void ReserveActing(string[] animationName, bool forceLifeTime = false, float lifeTime = 0f, ITarget transformTarget = null, float moveSpeedPerSec = 0f,
                                        bool pinRotation = false, float pinRotationAngle = 0f, bool restoreTransform = false, Turn navAgentStateOnActing = Assets.Script.Common.Turn.NotChange, Turn navAgentStateOnEnd = Assets.Script.Common.Turn.NotChange, 
                                        bool ignoreOldActing = true, bool pinCameraTarget = false, global::CreatureStates.StatePriority statePriority = global::CreatureStates.StatePriority.Extra)
        {
            MoveRequested = false;
            m_stateManager.ReserveActing(animationName, forceLifeTime, lifeTime, transformTarget, moveSpeedPerSec, pinRotation, pinRotationAngle, restoreTransform, navAgentStateOnActing, navAgentStateOnEnd, ignoreOldActing, pinCameraTarget, statePriority);
        }

        public void ReserveActing(string animationName, bool forceLifeTime = false, float lifeTime = 0f, ITarget transformTarget = null, float moveSpeedPerSec = 0f, 
                                        bool pinRotation = false, float pinRotationAngle = 0f, bool restoreTransform = false, Turn navAgentStateOnActing = Assets.Script.Common.Turn.NotChange, Turn navAgentStateOnEnd = Assets.Script.Common.Turn.NotChange, 
                                        bool ignoreOldActing = true, bool pinCameraTarget = false, global::CreatureStates.StatePriority statePriority = global::CreatureStates.StatePriority.Extra)
        {
            ReserveActing(new string[] { animationName }, forceLifeTime, lifeTime, transformTarget, moveSpeedPerSec, pinRotation, pinRotationAngle, restoreTransform, navAgentStateOnActing, navAgentStateOnEnd, ignoreOldActing, pinCameraTarget, statePriority);
        }

        public void InTheAir(float lifeTime, CreatureScript attacker, float heightOffset, DefeatType defeatType = DefeatType.None, GroggyType groggyType = GroggyType.None)
        {
            m_stateManager.InTheAir(lifeTime, attacker, heightOffset, defeatType, groggyType);
        }


        /// <summary>
        /// This chained overload refuses Statues and immune creatures. The timed overload below
        /// checks immunity only.
        /// </summary>
        public void ElectricShock(CreatureScript originCreature, CreatureScript attacker, int depth) {
            if (CreatureType == CreatureType.Statue)
            {
                return;
            }

            if (CheckElectricShockImmune())
            {
                return;
            }
            m_stateManager.ElectricShock(originCreature, attacker, depth);
        }

        public void ElectricShock(CreatureScript originCreature, float maintainTime)
        {
            if (CheckElectricShockImmune())
            {
                return;
            }
            m_stateManager.ElectricShock(originCreature, maintainTime);
        }

        /// <summary>
        /// Returns true as soon as any immune timing action has the ElectricShock type. Without an
        /// immune script, it returns false.
        /// </summary>
        bool CheckElectricShockImmune()
        {
            if (m_creatureImmuneScript != null)
            {
                foreach (BuffTimingAction timingActionInfo in m_creatureImmuneScript.ImmuneTimingActions)
                {
                    if (timingActionInfo.Type == BuffTimingActionType.ElectricShock)
                    {
                        // 면역대상;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Ignored while a move is requested. Stand, Acting and ReserveActing clear that flag.
        /// </summary>
        public void Activicon(ActiviconState animationState) {
            if (MoveRequested) {
                return;
            }

            m_stateManager.Activicon(animationState);
        }

		/// <summary>
		/// Spawn position and rotation are stored before either spawn path starts. The climbing
		/// path does not receive doNotSendPacket or standSpawn.
		/// </summary>
		public void Spawn(Vector3 position, float rotationY, AttackTable.Deal[] deals = null, Action onSpawnEnd = null, bool doNotSendPacket = false, bool standSpawn = false){
            SpawnPosition = position;
            SpawnRotationY = rotationY;

            if (m_isSpawnClimbing)
            {
                m_stateManager.ClimbingSpawn(position, rotationY, deals, onSpawnEnd);
            }
            else
            {
				m_stateManager.Spawn (position, rotationY, deals, onSpawnEnd, doNotSendPacket, standSpawn);
            }
		}

        public void MoveToPosition(Vector3 destination, bool isRun = true, Action onEnd = null)
        {
            if (m_lockPosition)
                return;

            if (CreatureType == CreatureType.Statue)
                return;

			if (IsRiding) { 
				m_ridable.MoveToPosition(destination, isRun, onEnd);	
				return;
			}

            m_stateManager.MoveToPosition(destination, isRun, onEnd);
        }

        /// <summary>
        /// The state manager's call takes no direction, so the heading reaches it through
        /// InputRotationY, which must be set first. The 2D direction is converted to degrees by
        /// CommonMath.ToDegree.
        /// </summary>
        public void MoveDirection(Vector2 dir, bool isRun) {
            if (m_lockPosition)
                return;

            if (CreatureType == CreatureType.Statue)
                return;

            if (IsRiding) { 
                m_ridable.MoveDirection(dir, isRun);	
                return;
            }
            InputRotationY = CommonMath.ToDegree(dir);
            this.m_stateManager.MoveDirection(isRun);
        }

        /// <summary>
        /// The 2D speed is mapped to x and z with no vertical part. It is first reduced to what the
        /// character controller actually allowed, then applied through the nav agent when on a
        /// NavMesh, or else added to Position, which is ignored for Statues.
        /// </summary>
        public void Push(Vector2 speed)
        {
            if (m_lockPosition)
                return;

            Vector3 speed3 = new Vector3(speed.x, 0, speed.y);
            PushByController(ref speed3);

            if (m_navMeshAgent != null && m_navMeshAgent.isActiveAndEnabled && m_navMeshAgent.isOnNavMesh)
            {
                m_navMeshAgent.Move(speed3);
            }
            else
            {
                Position += speed3;
            }
        }

        /// <summary>
        /// Moves the creature as a trial, measures the real displacement, and restores the old
        /// position, so the caller applies the result itself. For example, a requested (1, 0, 0)
        /// stopped by a wall after 0.4 becomes (0.4, 0, 0). Tanks use the nav agent for this trial
        /// instead of the controller.
        /// </summary>
        void PushByController(ref Vector3 speed3)
        {
            if (m_controller == null || !m_controller.enabled)
            {
                return;
            }

            Vector3 pos = Position;
            if (CreatureType == CreatureType.Tank)
            {
                m_navMeshAgent.Move(speed3);
            }
            else
            {
                m_controller.Move(speed3);
            }
            speed3 = Position - pos;
            Position = pos;
        }

        public void Retreat(float retreatRotationY)
        {
            this.m_stateManager.Retreat(retreatRotationY);
        }

        /// <summary>
        /// While riding, the combo, hit index, target and dash arguments are not used; the mount
        /// performs a plain attack.
        /// </summary>
        public bool Attack(int comboCount = 0, int hitIndex = -1, ITarget target = null, bool dashForAttack = false, float dashTimeForAttack = 0)
        {
            if (IsRiding && m_ridable != null)
                return AttackOnRiding(CombatButtonType.NormalAttack);
            
                        
            return m_stateManager.Attack(GetAttack(), comboCount, hitIndex, target, dashForAttack, dashTimeForAttack);
        }

        /// <summary>
        /// Skill1 and Skill2 map to the mount's first two skill indices. Every other button, even
        /// other skills, becomes a plain mount attack. Returns the mount's result, or false when not riding.
        /// </summary>
        bool AttackOnRiding(CombatButtonType buttonType)
        {
            if (IsRiding && m_ridable != null)
            {
                // RidableSkillIndices must hold at least two entries for the Skill1 and Skill2
                // cases.
                int skillIndex = -1;
                switch (buttonType)
                {
                    case CombatButtonType.Skill1:
                        skillIndex = m_ridable.RidableSkillIndices[0];
                        return m_ridable.Skill(skillIndex, buttonType, -1, null, false, 0);
                    case CombatButtonType.Skill2:
                        skillIndex = m_ridable.RidableSkillIndices[1];
                        return m_ridable.Skill(skillIndex, buttonType, -1, null, false, 0);
                }

                return m_ridable.Attack(0, -1, null, false, 0);
            }

            return false;
        }

        /// <summary>
        /// While riding, skillIndex is ignored and only the button type chooses the mount's action.
        /// Otherwise the order is: look up the skill, check availability, notify the group action
        /// script, then start the skill. The notification happens even if the state manager then
        /// returns false.
        /// </summary>
        public bool Skill(int skillIndex, CombatButtonType buttonType, int hitIndex = -1, ITarget target = null, bool dashForAttack = false, float dashTimeForAttack = 0, int randomSeed = -1) {

            if (IsRiding && m_ridable != null)
                return AttackOnRiding(buttonType);
                        
            AttackTable.Attack attack = GetSkill(skillIndex);
            if (attack == null) {
                Debug.LogError(string.Format("Skill index {0} for {1} does not exist. ", skillIndex, name));
                return false;
            }
            if (!CheckSkillAvailable(skillIndex, buttonType)) {
                return false;
            }

            if (m_groupActionScript != null)
            {
                m_groupActionScript.OnUseSkill(skillIndex, NetID);
                if (m_creatureType == CreatureType.Player)
                {
                    m_groupActionScript.OnUseSkillPlayer(skillIndex);
                }
            }

            return m_stateManager.Skill(attack, skillIndex, buttonType, hitIndex, target, dashForAttack, dashTimeForAttack, randomSeed);
        }

        /// <summary>
        /// Runs the same lookup and availability checks as Skill, but has no riding branch and
        /// sends no group-action notification.
        /// </summary>
        public void ReserveSkill(int skillIndex, CombatButtonType buttonType, int hitIndex = -1, ITarget target = null, bool dashForAttack = false, float dashTimeForAttack = 0)
        {
            AttackTable.Attack attack = GetSkill(skillIndex);
            if (attack == null)
            {
                Debug.LogError(string.Format("Skill index {0} for {1} does not exist. ", skillIndex, name));
                return;
            }
            if (!CheckSkillAvailable(skillIndex, buttonType))
            {
                return;
            }

            m_stateManager.ReserveSkill(attack, skillIndex, buttonType, hitIndex, target, dashForAttack, dashTimeForAttack);
        }

        public int GuardCommandSkillID
        {
            get
            {
                return m_skillScriptInstance.m_guardCommandSkill.CommandSkillID;
            }
        }

        /// <summary>
        /// Checks required level, then use count, then cooldown, stopping at the first failure. The
        /// level check always passes, and its required level is discarded.
        /// </summary>
        public bool CheckSkillAvailable(int skillID, CombatButtonType buttonType) {

            int requiredLevel;
            if (!CheckSkillRequireLevel(buttonType, skillID, out requiredLevel))
            {
                return false;
            }
            if (!CheckSkillUseCount(buttonType)) {
                return false;
            }
            if (!CheckSkillCoolTime(buttonType)) {
                return false;
            }

            return true;
        }

        public bool IsInDefenceMonsterWay() {
            if (m_defenceMonsterWalkingManager == null)
                return false;

            return m_defenceMonsterWalkingManager.IsInMonsterWay;
        }

        /// <summary>
        /// Each Lock call returns a Handle that the holder must pass back to the matching Unlock on
        /// the same locker.
        /// </summary>
        public Handle LockIgnoreFalling()
        {
            return m_ignoreFallingLocker.Lock();
        }

        public float RaidTargetChangeTime
        {
            get { return m_raidTargetChangeTime; }
        }

        public void UnlockIgnoreFalling(Handle handle)
        {
            m_ignoreFallingLocker.Unlock(handle);
        }

        public MultipleLocker NoSkillInvincible
        {
            get
            {
                return m_noSkillInvincibleLockor;
            }
        }

        public Handle LockNoSkillInvincible()
        {
            return m_noSkillInvincibleLockor.Lock();
        }

        public void UnlockNoSkillInvincible(Handle handle)
        {
            m_noSkillInvincibleLockor.Unlock(handle);
        }

        public Handle LockImmortal()
        {
                return m_immortalLockor.Lock();
        }

    public void UnlockImmortal(Handle handle)
        {
        m_immortalLockor.Unlock(handle);
        }

    public MultipleLocker AbsoluteInvincible
        {
            get
            {
                return m_absoluteInvincibleLocker;
            }
        }

        public Handle LockAbsoluteInvincible()
        {
            return m_absoluteInvincibleLocker.Lock();
        }

        public void UnlockAbsoluteInvincible(Handle handle)
        {
            m_absoluteInvincibleLocker.Unlock(handle);
        }

        /// <summary>
        /// This does something only while a waiting attack target is set. It notifies that target
        /// locally and sends a packet carrying both NetIDs, which still passes through SendPacket's
        /// gates. With checkInterval, the call is rate-limited by CheckAttackMoreInterval.
        /// </summary>
        public bool ProcessAttackMoreWhenGroggyAttacking(CreatureScript creature, bool checkInterval = false)
        {
			if (Util.IsNull(WaitingAttackingTarget) == false)
			{
				if (checkInterval && !CheckAttackMoreInterval())
				{
					return false;
				}

                WaitingAttackingTarget.NotifyIamAttackingMore(creature);
				SendPacket(new NotifyGroggyAttackMorePacket(WaitingAttackingTarget.NetID, this.NetID));
                return true;
			}

            return false;
        }

        /// <summary>
        /// Uses unscaled time so time-scale changes do not affect the limit. The timestamp moves
        /// only on success. For example, with a 0.5 interval and a last press at 10.0, a press at
        /// 10.3 fails and leaves the timestamp alone, while one at 10.6 passes and stores 10.6.
        /// </summary>
        bool CheckAttackMoreInterval()
        {
            if (Time.unscaledTime - m_lastAttackMoreTime < Engine.Instance.DataManager.m_bossGroggyButtonMinInterval)
            {
                return false;
            }

            m_lastAttackMoreTime = Time.unscaledTime;
            return true;
        }

        /// <summary>
        /// Royal ranks below 2 have no support skill. Rank 2 maps to slot 0 and rank 4 to slot 2.
        /// The engine's RoyalRankSkillIndex chooses the air branch when it is 0, and the ground
        /// branch otherwise.
        /// </summary>
        public bool SupportSkill()
        {
            var roaylRank = Engine.Instance.PlayerInfo.RoyalRank;

            if (roaylRank < 2)
            {
                return false;
            }
            int supportIndex = roaylRank - 2;

            return SupportSkill(supportIndex, (int)Engine.Instance.RoyalRankSkillIndex);
        }

        /// <summary>
        /// Use count and cooldown are consumed before any effect is made. So they are spent even
        /// when the call later returns false because m_giveBirthScript is null.
        /// </summary>
        bool SupportSkill(int supportIndex, int supportSkillIndex)
        {
            if (m_supportSkills == null || m_supportSkills.Length <= supportIndex)
            {
                return false;
            }

            if (!CheckSkillUseCount(CombatButtonType.SupportSkill))
            {
                return false;
            }

            if (!CheckSkillCoolTime(CombatButtonType.SupportSkill))
            {
                return false;
            }

            m_cooltimeManager.UseSkill(CombatButtonType.SupportSkill, false);
            m_cooltimeManager.StartSkillCooling(CombatButtonType.SupportSkill, float.NaN, 0);

            AttackTable.SupportSkill support = m_supportSkills[supportIndex];
            
            if (supportSkillIndex == 0)// 항공이면 My position 앞방향을 계산한다.(회전시키면서 막 던지는 효과)
            {
                // Aims at a point 10 units along the simulated path toward the base camp, turned
                // 180 degrees from the direction toward it. The air effect and the deals share
                // this rotation.
                Vector3 goPosition = CallPosition(10f, 0f, false);
                float rotationY = PathSimulator.GetRotationY(this, goPosition) + 180f;
                Quaternion rotation = Quaternion.Euler(0f, rotationY, 0f);
                if (support.AirSupportEffect != null)
                {
                    GameObjectPool.Instantiate(support.AirSupportEffect, Position, rotation, true);
                }

                Effect.EffectCreator.CreateStandAloneAudio(support.AirSupportAudioID, Position, AudioVolumeForCreature);

                if (support.AirSupportCameraClip != null)
                {
                    Engine.Instance.Camera.SetCameraAnimation(new CameraTarget(this),
                                                                    support.AirSupportCameraTargetBoneName,
                                                                    support.AirSupportCameraClip,
                                                                    -1f,
                                                                    support.AirSupportCameraFadeInTime,
                                                                    support.AirSupportCameraFadeOutTime, CameraAnimationPriority.Skill);
                }
                
                // A false result only logs a warning; the support call carries on.
                bool registeResult = RegisterStandAloneDeals(support.AirSupportDeals, rotationY);
                if (!registeResult)
                    Debug.LogWarning("Air support Fail. Deal is null or empty.");
            }
            else // 지상이면, 가장 가까운 리스폰 포인트에서 소환한다.(캐릭터 앞에서 나타남)
            {
                float rotationY = PathSimulator.GetRotationY(this, transform.position);
                Quaternion rotation = Quaternion.Euler(0f, rotationY, 0f);
                if (support.SoldierSupportEffect != null)
                {
                    // The effect is spawned after the configured delay by a coroutine, while the
                    // sound plays immediately.
                    StartCoroutine(CreateSoldierSupportSkillEffect(support, rotation));
                }
                Effect.EffectCreator.CreateStandAloneAudio(support.SoldierSupportAudioID, transform.position, AudioVolumeForCreature);

                if (support.SoldierSupportCameraClip != null)
                {
                    Engine.Instance.Camera.SetCameraAnimation(new CameraTarget(this),
                                                                    support.SoldierSupportCameraTargetBoneName,
                                                                    support.SoldierSupportCameraClip,
                                                                    -1f,
                                                                    support.SoldierSupportCameraFadeInTime,
                                                                    support.SoldierSupportCameraFadeOutTime, CameraAnimationPriority.Skill);
                }

                bool registeResult = RegisterStandAloneDeals(support.SoldierSupportDeals, rotationY);
                if (!registeResult)
                    Debug.LogWarning("Soldier support Fail. Deal is null or empty.");
            }

            AttackTable.SupportSkillNarrative[] narratives;
            int speechBubble;
            // The speech bubble ID comes from the support entry. A value of -1 is skipped by
            // CreateSpeechBubble.
            support.GetSoidierSupport(supportSkillIndex, out narratives, out speechBubble);

            Vector3 soldierPos;
            // The air branch places the soldiers using the data-configured simulate and minimum
            // distances. The ground branch uses the creature's own position.
            if (supportSkillIndex == 0)
            {
                soldierPos = CallPosition(Engine.Instance.DataManager.m_soldierSupportSimulateDistance, Engine.Instance.DataManager.m_soldierSupportMinimumDistance, false);
            }
            else
            {
                soldierPos = transform.position;
            }

            float soldierRotation = PathSimulator.GetRotationY(this, soldierPos) + 180f;
            Quaternion soldierQuaternionRotation = Quaternion.Euler(0f, soldierRotation, 0f);

            CreateSpeechBubble(speechBubble);

            // Returning false here happens after effects, sounds, deals and cooldown have already
            // been applied.
            if (m_giveBirthScript == null)
                return false;

            m_giveBirthScript.SupportGiveBirth(true, soldierPos, soldierQuaternionRotation, Stat.IncSupportSoldierOffencePercent.Int, Stat.IncSupportSoldierDefencePercent.Int, Stat.IncSupportSoldierMaxHpPercent.Int, Stat.IncSupportSoldierAttackSpeedPercent.Int);

            return true;
        }

        /// <summary>
        /// Position is read after the wait, so the effect appears where the creature is when the
        /// delay ends, not where it was when called.
        /// </summary>
        IEnumerator CreateSoldierSupportSkillEffect(AttackTable.SupportSkill supportSkill, Quaternion soldierSupportRotation)
        {
            yield return new WaitForSeconds(supportSkill.SoldierSupportEffectDelay);
            GameObjectPool.Instantiate(supportSkill.SoldierSupportEffect, Position, soldierSupportRotation, true);
        }
		
	    /// <summary>
	    /// Does the same as the overload above, but reads delay and effect from a
	    /// SupportSkillScript.
	    /// </summary>
	    IEnumerator CreateSoldierSupportSkillEffect(SupportSkillScript supportSkill, Quaternion soldierSupportRotation)
	    {
		    yield return new WaitForSeconds(supportSkill.SoldierSupportEffectDelay);
		    GameObjectPool.Instantiate(supportSkill.SoldierSupportEffect, Position, soldierSupportRotation, true);
	    }

        /// <summary>
        /// Simulates a path toward the base camp for up to simulateDistance. With checkFront set
        /// and a boss spawn known, it keeps whichever of the two paths reaches farther. For
        /// example, a base-camp path of 6 and a boss path of 9 picks the boss point. If the chosen
        /// distance is still below minimumDistance, the creature's own position is used.
        /// </summary>
        public Vector3 CallPosition(float simulateDistance, float minimumDistance, bool checkFront)
        {
            float distance;
            Vector3 position = PathSimulator.Simulate(this, Engine.Instance.BaseCampPosition, simulateDistance, out distance);

            if (checkFront && Engine.Instance.FindBossSpawnPosition)
            {
                float bossDistance;
                Vector3 bossPosition = PathSimulator.Simulate(this, Engine.Instance.BossSpawnPosition, simulateDistance, out bossDistance);
                if (distance < bossDistance)
                {
                    distance = bossDistance;
                    position = bossPosition;
                }
            }

            // if distance is short, creature position is best.
            if (distance < minimumDistance)
            {
                position = Position;
            }

            return position;
        }

        /// <summary>
        /// A dialog ID of -1 means no bubble. Otherwise the dialog text is shown for 5 seconds,
        /// unless the table entry has no description.
        /// </summary>
        void CreateSpeechBubble(int dialogID)
        {
            if (dialogID == -1)
            {
                return;
            }
            
            string dialogMessage = DialogTable.Get(dialogID).Desc;

            if (dialogMessage == null)
            {
                return;
            }
            
            CreateSpeechBubble(dialogMessage, 5f, false);
        }

        /// <summary>
        /// Builds one narrative entry per item, taking the NPC name and text from the dialog table,
        /// and shows them all in one dialog.
        /// </summary>
        void DisplaySupportNarrative(AttackTable.SupportSkillNarrative[] narratives)
        {
            if (narratives == null || narratives.Length == 0)
            {
                return;
            }

            AttachComponent.NarrativeContents[] narrativeContents = new AttachComponent.NarrativeContents[narratives.Length];
            for (int i = 0; i < narratives.Length; ++i)
            {
                AttackTable.SupportSkillNarrative narrative = narratives[i];
                DialogTable.DialogInfo dialogInfo = DialogTable.Get(narrative.m_dialogTableID);

                narrativeContents[i] = new AttachComponent.NarrativeContents(narrative.m_npcURL, dialogInfo.NPCName, dialogInfo.Desc, false, false, narrative.m_lifeTime, 0f, null);
            }

            Engine.Instance.UIContainer.createNarrativeDialog(narrativeContents, false, null, null);
        }

        /// <summary>
        /// Create returns null for deals it cannot process, and the caller's log calls that case
        /// null or empty deals. The result is then false and nothing is queued; otherwise the
        /// processor is appended to the list.
        /// </summary>
        public bool RegisterStandAloneDeals(AttackTable.Deal[] deals, float? overridedRotationY = null)
        {
            CreatureStates.StandAloneDealProcessor processor = CreatureStates.StandAloneDealProcessor.Create(this, deals, overridedRotationY);

            if (processor == null)
            {
                return false;
            }

            m_standAlondDealProcessors.AddLast(processor);
            return true;
        }

        /// <summary>
        /// Currently always succeeds, with a required level of 0.
        /// </summary>
        public bool CheckSkillRequireLevel(CombatButtonType buttonType, int skillIndex, out int requiredLevel)
        {
            requiredLevel = 0;
            return true;
        }
    }
}
