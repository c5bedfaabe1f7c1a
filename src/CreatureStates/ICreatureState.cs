using Assets.Script.Engine;

namespace CreatureStates
{
    /// <summary>
    /// One state of a creature, run by CreatureStateManager: Start when it takes over, Update each
    /// frame, End when it is left. A state of equal or higher Priority replaces the current one,
    /// as does any state once the current one is Finished.
    /// </summary>
    public interface ICreatureState
    {
        CreatureStateType Type { get; }
        int Priority { get; }
        bool Finished { get; }
        /// <summary>
        /// Whether the creature may be warped (set to a new position) while in this state.
        /// </summary>
        bool CanWarp { get; }
        void Start();
        void Update();
        void End();
    }
}
