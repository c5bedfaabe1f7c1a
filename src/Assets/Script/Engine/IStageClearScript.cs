/*
 * Stage-clear state with a forced-clear call whose immediatly argument defaults to false.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public interface IStageClearScript
    {
        void ForceStageClear(bool immediatly = false);
        bool IsCleared { get; }
        float Delay { get; }
        bool DecidedToBeCleard { get; }

    }
}
