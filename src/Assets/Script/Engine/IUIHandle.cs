/*
 * Handle to a UI GameObject that can be disposed and reports whether it is invalid.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public interface IUIHandle
    {
        GameObject Instance { get; }
        void Dispose();
        bool IsInvalid { get; }
    }
}
