/*
 * Every update, attack and AI-level callback is empty, so the creature never acts on its own, and
 * CanDamage and CanBeDamaged both return true.
 */
namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// AI 없는 NPC
    /// </summary>
    public class NullAI : AbstractAI
    {
        public NullAI()
        {
        }

        public override void Update()
        {
        }

        protected override void UpdateInherit(float elapsedTime)
        {
        }

        public override void OnAttackEnd(int skillIndex, bool isAvoid)
        {
        }

        public override void OnAttackStart(int skillIndex, bool isAvoid)
        {
        }

        public override bool CanDamage()
        {
            return true;
        }

        public override bool CanBeDamaged()
        {
            return true;
        }

        public override void OnAILevelChanged()
        {
        }
    }
}
