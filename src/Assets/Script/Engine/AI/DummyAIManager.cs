/*
 * Implements IAIManager with fixed answers and holds no state beyond a default AILevelByHpInfo.
 * The parameterless constructor of AbstractAI uses it, so the AI always has a manager.
 */
namespace Assets.Script.Engine.AI
{
    public class DummyAIManager : IAIManager
    {

        public DummyAIManager()
        {
            // Created once so that CurrentAILevelInfo is never null.
            CurrentAILevelInfo = new AILevelByHpInfo();
        }

        public float PCEogeuroRange
        {
            get { return 0.0f; }
        }


        /// <summary>
        /// Always damageable and always able to deal damage. There is no timer skill:
        /// HasToUseTimerSkill is false and UseTimerSkill returns -1.
        /// </summary>
        public bool CanBeDamaged()
        {
            return true;
        }

        public bool CanDamage()
        {
            return true;
        }

        public bool IsRun
        {
            get { return true; }
        }

        public AILevelByHpInfo CurrentAILevelInfo { get; private set; }

        public AISkillPriority SkillPriority
        {
            get { return AISkillPriority.NormalAttackOnly; }
        }

        /// <summary>
        /// Zero attack interval and NormalAttackOnly priority, whatever the creature.
        /// </summary>
        public float AttackInterval
        {
            get { return 0f; }
        }

        public RaidBossAttackTargetMethod RaidBossAttackTargetMethod
        {
            get { return RaidBossAttackTargetMethod.Random; }
        }

        public bool HasToUseTimerSkill
        {
            get { return false; }
        }

        public void OnHitSuccess()
        {
        }

        public void OnKnockdownStart()
        {
        }

        public void OnKnockdownEnd()
        {
        }

        public void Process(float elapsedTime)
        {
        }

        public int UseTimerSkill()
        {
            return -1;
        }

        public void TryActivateEventSockets()
        {
        }
    }
}
