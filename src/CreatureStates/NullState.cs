using Assets.Script.Engine;

namespace CreatureStates
{
    /// <summary>
    /// The state of a creature that is in no state yet or any more (before its first state, after
    /// its states are destroyed). It does nothing, is finished from the start and has the lowest
    /// priority, so any state replaces it.
    /// </summary>
    public class NullState : ICreatureState
    {
        public CreatureStateType Type
        {
            get { return CreatureStateType.Null; }
        }

        public int Priority
        {
            get { return 0; }
        }

        public bool Finished
        {
            get { return true; }
        }

        public bool CanWarp
        {
            get { return true; }
        }

        public void Start()
        {
        }

        public void Update()
        {
        }

        public void End()
        {
        }
    }
}
