/*
 * Wraps an ITarget so the camera can use it through ICameraTarget. Every property and the bone and
 * light methods forward straight to the wrapped target. Two static helpers work out a facing angle
 * between two targets and test whether a wrapper or its target is gone.
 */
using UnityEngine;
using Assets.Script.Common;
using ServerLibrary.Packets;
using ServerLibrary;

namespace Assets.Script.Engine
{
    public class CameraTarget : ICameraTarget
    {
        /// <summary>
        /// Set only by the constructor. The forwarding members use it without checks; IsNull is the
        /// one place that tests it.
        /// </summary>
        readonly ITarget m_target;

        public CameraTarget(ITarget creature)
        {
            this.m_target = creature;
        }

        #region Implement ITarget
        public NetID NetID
        {
            get { return this.m_target.NetID; }
        }

        public bool SkipFpsCamera
        {
            get { return this.m_target.SkipFpsCamera; }
        }

        public Vector3 Position
        {
            get { return this.m_target.Position; }
        }

        public float RotationY
        {
            get { return this.m_target.RotationY; }
        }

        public bool IsMySelf
        {
            get { return this.m_target.IsMySelf; }
        }

        public bool IsFalling
        {
            get { return this.m_target.IsFalling; }
        }
        #endregion

        public Vector3 CameraTargetPosition
        {
            get { return this.m_target.CameraTargetPosition; }
        }


        public ITarget GetTarget()
        {
            return this.m_target;
        }
        public void SetCameraTargetBone(string boneName, float heightOffset, float interpolationTime, int entryPriority = 0, int changePriority = 0)
        {
            this.m_target.SetCameraTargetBone(boneName, heightOffset, interpolationTime, entryPriority, changePriority);
        }

        public void ChangeLimitLightQuality(CreatureShaderUtil.LightQuality manyPixelLight)
        {
            this.m_target.ChangeLimitLightQuality(manyPixelLight);
        }

        /// <summary>
        /// When both targets share a NetID, the origin's own heading is returned. Otherwise the yaw
        /// comes from CommonMath using the two positions.
        /// </summary>
        public static float GetRotationY(ICameraTarget origin, ICameraTarget dest)
        {
            if (origin.NetID == dest.NetID)
            {
                return origin.RotationY;
            }
            else
            {
                return CommonMath.GetRotationY(origin.Position, dest.Position);
            }
        }

        /// <summary>
        /// The wrapper is tested first, so GetTarget is never called on null. After that,
        /// Util.IsNull decides for the wrapped target.
        /// </summary>
        public static bool IsNull(ICameraTarget target)
        {
            return (target == null || Util.IsNull(target.GetTarget()));
        }
    }
}
