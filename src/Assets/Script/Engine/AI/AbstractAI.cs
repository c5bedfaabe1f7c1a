/*
 * Base for creature AI classes. The constructor wires the creature, its IAIManager, an AIHelper
 * and an IAITargetFinder, preferring a TheTargetScript or TankTargetScript component over the
 * default AITargetFinder. Each frame, Update runs a series of gate checks and then, in order, the
 * warp-to-master check, the target finder's timer, the helper and the subclass's UpdateInherit.
 * Subclasses get protected wrappers over the target finder and overridable hooks such as NeedWarp,
 * OnDamaged and GoTo.
 */
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    public abstract class AbstractAI
    {
        protected readonly CreatureScript m_creature;
        protected readonly IAIManager m_aiManager;

        private readonly AIMasterScript m_master;
        private readonly float? m_targetSearchRange;
        protected AIHelper m_helper;
        private float m_warpCheckTime;
        private float m_elapsedTime;
        private bool m_comeBack;
        protected bool m_dismissed;
        private IAITargetFinder m_aiTargetFinder;
        private float m_pauseTime = 0.0f;


        /// <summary>
        /// Only the manager is set. With no creature, Paused returns true, so Update returns before
        /// touching the other fields.
        /// </summary>
        protected AbstractAI()
        {
            m_aiManager = new DummyAIManager();
        }
        protected AbstractAI(
            CreatureScript creature, 
            IAIManager aiManager, 
            AIMasterScript master, 
            bool warpToMaster, 
            float? targetSearchRange,
            bool comboCancelable,
            bool variateCoolTime = true)
        {
            WarpToMaster = warpToMaster;
            m_creature = creature;
            m_aiManager = aiManager;
            m_master = master;
            m_targetSearchRange = targetSearchRange;
            m_helper = new AIHelper(creature, aiManager, comboCancelable, variateCoolTime);

            // TheTargetScript takes priority over TankTargetScript when both are present, and only
            // TheTargetScript is given the owner.
            TheTargetScript targetFinder = m_creature.GetComponent<TheTargetScript>();
            TankTargetScript altTargetFinder = m_creature.GetComponent<TankTargetScript>();
            if (targetFinder != null)
            {
                m_aiTargetFinder = targetFinder;
                targetFinder.SetOwner(creature);
            }
            else if (altTargetFinder != null)
            {
                m_aiTargetFinder = altTargetFinder;
            }
            else
            {
                CreateDefaultTargetFinder();
            }
        }

        protected bool WarpToMaster { get; private set; }

        public void CreateDefaultTargetFinder()
        {
            m_aiTargetFinder = new AITargetFinder(m_creature, m_targetSearchRange);
        }

        public virtual void Update()
        {
            // A timed pause counts down by frame time and skips the frame, including the frame
            // where it reaches zero or below. Paused frames add nothing to m_elapsedTime.
            if (m_pauseTime > 0f)
            {
                m_pauseTime -= Engine.Instance.DeltaTime;
                return;
            }


            if (Paused)
            {
                return;
            }

            if (m_creature.IsDead)
            {
                return;
            }

            if (Engine.Instance.StageClearScript.IsCleared)
            {
                return;
            }

            // Time is added before the state and come-back checks, so frames skipped by those
            // checks carry over into the next run. Frames skipped by the earlier checks are not
            // counted.
            m_elapsedTime += Engine.Instance.DeltaTime;

            if (CreatureStateTypeHelper.IsAIUnnecessary(m_creature.CurrentStateType, m_creature.CreatureType))
            {
                return;
            }

            if (m_comeBack)
            {
                // AI 동작 정지
                return;
            }

            // 마스터 근처로 순간이동하기
            WarpToPlayerWhenNotConnectedPath(m_elapsedTime);
            
            // 타겟 찾기
            m_aiTargetFinder.Process(m_elapsedTime);
            // If the finder asks to be replaced, a default AITargetFinder takes over;
            // AITargetFinder itself never asks.
            if (m_aiTargetFinder.ShouldChangeTargetFinder())
            {
                CreateDefaultTargetFinder();
            }

            // 각 AI 공통 기능 처리
            m_helper.Update(m_elapsedTime);

            // 각 AI 별 로직 진행
            UpdateInherit(m_elapsedTime);
            // Reset only after UpdateInherit, so every step this frame sees the same accumulated
            // time.
            m_elapsedTime = 0;
        }

        protected void WarpToPlayerWhenNotConnectedPath(float elapsedTime)
        {
            if (m_dismissed)
                return;

            if (!WarpToMaster)
            {
                return;
            }

            if (!m_creature.CanWarpState)
            {
                return;
            }

            if (Master == null)
            {
                return;
            }

            m_warpCheckTime += elapsedTime;
            // The check runs at most once per 2 s of accumulated time, and time accumulates only
            // while all the conditions above hold.
            if (m_warpCheckTime > 2)
            {
                m_warpCheckTime = 0;

                // warp 할 필요가 있는지
                if (NeedWarp)
                {
                    // Respawns the creature at WarpPosition, keeping its current Y rotation.
                    m_creature.Spawn(WarpPosition, m_creature.RotationY, null);
                }
            }
        }

        /// <summary>
        /// Off by default; a subclass decides when a warp is needed.
        /// </summary>
        protected virtual bool NeedWarp
        {
            get { return false; }
        }

        protected virtual Vector3 WarpPosition
        {
            get
            {
                return Util.SampleWarpPosition(Master.Position, Vector3.right);
            }
        }


        // abstract
        protected abstract void UpdateInherit(float elapsedTime);

        public virtual void OnAttackStart(int skillIndex, bool isAvoid)
        {
            m_helper.OnAttackStart(skillIndex, isAvoid);
        }

        public virtual void OnAttackEnd(int skillIndex, bool isAvoid)
        {
            m_helper.OnAttackEnd(skillIndex, isAvoid);
        }

        public virtual void GoTo(NetID netID, Vector3 position, bool showIndicator)
        {
        }

        public virtual void StopGoTo(NetID netID)
        {

        }

        protected CreatureScript Master
        {
            // Re-evaluated on every access, so the result changes as masters die or activate. It
            // is null when there is no master script.
            get { return m_master == null ? null : m_master.ActiveMaster(); }
        }

        public virtual void OnAILevelChanged()
        {
            m_helper.OnAILevelChanged();
        }

        public virtual bool CanDamage()
        {
            return m_aiManager.CanDamage();
        }

        public virtual bool CanBeDamaged()
        {
            return m_aiManager.CanBeDamaged();
        }

        public virtual void OnAttackDetected(CreatureScript attacker, bool guardBreakable)
        {
        }

        /// <summary>
        /// Fails while a skill is in progress or when the current state does not allow a counter.
        /// Otherwise the creature faces the attacker and the result of GuardCounter is returned.
        /// </summary>
        protected bool TryCounterAttack(CreatureScript attacker)
        {
            if (m_creature.IsSkilling)
            {
                return false;
            }

            if (!CreatureStateTypeHelper.IsCounterAttakable(m_creature.CurrentStateType))
            {
                return false;
            }

            float rotationY = CommonMath.GetRotationY(m_creature, attacker);
            return m_creature.GuardCounter(rotationY, attacker);
        }

        public virtual bool OnDamaged(CreatureScript attacker, int damage, bool disableCounterAttack)
        {
            return false;
        }

        public virtual void OnActivateFight()
        {
        }

        protected RaidBossAttackTargetMethod RaidBossAttackTargetMethod
        {
            get { return m_aiManager.RaidBossAttackTargetMethod; }
        }


        /// <summary>
        /// Stored in the creature's m_pauseAI, so anything that sets that field pauses this AI too.
        /// With no creature the AI counts as paused and setting it does nothing.
        /// </summary>
        public bool Paused
        {
            get
            {
                if (m_creature == null)
                    return true;
                return m_creature.m_pauseAI;
            }
            set
            {
                if (m_creature == null)
                    return;
                m_creature.m_pauseAI = value;
            }
        }


        /// <summary>
        /// In this class the flag only stops the warp-to-master check.
        /// </summary>
        public void Dismiss()
        {
            m_dismissed = true;
        }

        /// <summary>
        /// true sends the creature back to its start position and halts AI logic in Update; false
        /// resumes the logic without moving the creature.
        /// </summary>
        public void ComeBack(bool value)
        {
            if (value)
            {
                m_creature.MoveToPosition(m_creature.StartPosition, false, null);
            }
            m_comeBack = value;
        }

        public void UseTheSkill(int skillIndex)
        {
            if (m_helper == null)
                return;

            m_helper.UseTheSkill(skillIndex);
        }

        protected ITarget FindTargetImmediately()
        {
            return m_aiTargetFinder.FindTargetImmediately(true);
        }

        protected ITarget FindTargetPlayerFirst()
        {
            return m_aiTargetFinder.FindTargetPlayerFirst();
        }

        protected ITarget FindTargetOnlyPlayer()
        {
            return m_aiTargetFinder.FindTargetOnlyPlayer();
        }

        protected ITarget FindTarget(bool considerPrevTarget = true)
        {
            return m_aiTargetFinder.FindTarget(considerPrevTarget);
        }

        protected ITarget FindTarget(Vector3 origin, float searchRange)
        {
            return m_aiTargetFinder.FindTarget(origin, searchRange);
        }

        protected ITarget FindTargetAroundCreature(CreatureScript master)
        {
            return m_aiTargetFinder.FindTargetAroundCreature(master);
        }

        public void ClearPreviousTarget()
        {
            m_aiTargetFinder.ClearPreviousTarget();
        }

        public void ClearPreviousTarget(ITarget target)
        {
            if (m_aiTargetFinder != null)
            {
                m_aiTargetFinder.ClearPreviousTarget(target);
            }
        }

        public ITarget Target
        {
            get { return m_aiTargetFinder.Target; }
            set { m_aiTargetFinder.Target = value; }
        }

        public ITarget FindTargetCore(bool attackCoreOnly)
        {
            return m_aiTargetFinder.FindTargetCore(attackCoreOnly);
        }


        public virtual void Dispose()
        {
        }

        public virtual void NotifyDamaged(NetID netID)
        {

        }

        /// <summary>
        /// Replaces any remaining pause time rather than adding to it.
        /// </summary>
        public void PauseForTime(float pauseTime)
        {
            m_pauseTime = pauseTime;
        }
    }
}
