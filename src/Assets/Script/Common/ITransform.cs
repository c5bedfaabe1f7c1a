/*
 * Minimal transform contract: a settable position and a Y-axis rotation.
 */
using UnityEngine;

namespace Assets.Script.Common
{
    public interface ITransform
    {
        Vector3 Position { get; set; }
        float RotationY { get; set; }
    }
}
