/*
 * A buff manager that accepts nothing: it is built with an empty event observer, ApplyBuff always
 * refuses with false, and the update and counting hooks do nothing.
 */
using Assets.Script.Common;

namespace Assets.Script.Logic.Buff
{
    public class NoBuffManager : BuffManager
    {
        public NoBuffManager(ICreatureScript creature)
            : base(creature, new EmptyBuffEventObserver())
        {
        }

        public override void Update(float deltaTime)
        {
        }

        public override bool ApplyBuff(BuffTypeID typeID, int level, int currentGeneration, ICreatureScript origin, int seedDamage)
        {
            return false;
        }

        public override void CountingDefeat()
        {
        }

        public override void CountingAttack()
        {
        }
    }
}
