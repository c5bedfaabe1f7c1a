/*
 * A view of a camera target that mirrors several ITarget members. It does not extend ITransform,
 * so Position and RotationY here have getters only.
 */
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine
{
    public interface ICameraTarget
    {
        NetID NetID { get; }
        bool SkipFpsCamera { get; }
        Vector3 Position { get; }
        float RotationY { get; }
        bool IsMySelf { get; }
        bool IsFalling { get; }
        Vector3 CameraTargetPosition { get; }
        /// <summary>
        /// Returns the full ITarget for callers that need more than this view.
        /// </summary>
        ITarget GetTarget();
        void SetCameraTargetBone(string boneName, float heightOffset, float interpolationTime, int entryPriority = 0, int changePriority = 0);
        void ChangeLimitLightQuality(CreatureShaderUtil.LightQuality manyPixelLight);
    }
}
