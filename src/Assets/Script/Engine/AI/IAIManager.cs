namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// What a creature's AI asks of its manager: the level info for its current HP, how it picks
    /// skills and targets, how often it attacks, whether it may deal or take damage, and the timer
    /// skill it is due to use; the creature reports hits and knockdowns to it and runs Process each
    /// frame.
    /// </summary>
    public interface IAIManager
    {
        AILevelByHpInfo CurrentAILevelInfo { get; }

        AISkillPriority SkillPriority { get; }

        float AttackInterval { get; }

        RaidBossAttackTargetMethod RaidBossAttackTargetMethod { get; }

        bool HasToUseTimerSkill { get; }

        bool IsRun { get; }

        bool CanBeDamaged();

        bool CanDamage();

        void Process(float elapsedTime);

        /// <summary>
        /// The index of the timer skill to use now, -1 for none.
        /// </summary>
        int UseTimerSkill();

        void OnHitSuccess();

        void OnKnockdownStart();

        void OnKnockdownEnd();
    }
}
