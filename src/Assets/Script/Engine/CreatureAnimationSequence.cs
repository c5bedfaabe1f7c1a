/*
 * Plays a creature animation at once or queues animations to run one after another. Update must be
 * polled and starts the next queued name once the current animation is over, one name per call.
 * PlayAnimation discards anything still queued.
 */
using System.Collections.Generic;

namespace Assets.Script.Engine
{
    public class CreatureAnimationSequence
    {
        private readonly CreatureScript m_creature;
        private readonly Queue<string> m_animationNames = new Queue<string>();

        public CreatureAnimationSequence(CreatureScript creature)
        {
            m_creature = creature;
        }

        public void PlayAnimation(string animationName)
        {
            m_creature.PlayAnimation(animationName);
            m_animationNames.Clear();
        }

        public void EnqueueAnimation(string animationName)
        {
            m_animationNames.Enqueue(animationName);
        }

        public void Update()
        {
            if (!m_creature.IsAnimationOver)
                return;

            if (m_animationNames.Count == 0)
                return;

            var animationName = m_animationNames.Dequeue();
            m_creature.PlayAnimation(animationName);
        }
    }
}
