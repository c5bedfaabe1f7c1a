using Assets.Script.Engine;

namespace CreatureStates
{
    /// <summary>
    /// A state a creature is in (standing, attacking, knocked down, ...), run by its state manager:
    /// Start when entered, Update each frame until Finished, End when left. A state of higher
    /// Priority may replace the current one; CanWarp tells whether the creature may be moved to
    /// another place while in it.
    /// </summary>
    public interface ICreatureState
    {
        CreatureStateType Type { get; }

        int Priority { get; }

        bool Finished { get; }

        bool CanWarp { get; }

        void Start();

        void Update();

        void End();
    }
}
