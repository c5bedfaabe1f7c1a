/*
 * Navigation contract: a positioned agent that checks its nav mesh and computes paths.
 */
using UnityEngine;

namespace Assets.Script.Common
{
    public interface IPathAgent : ITransform
    {
        bool IsOnValidNavMesh();
        Vector3[] CalculatePath(Vector3 destination, bool permitInvalidPath = false);
    }
}
