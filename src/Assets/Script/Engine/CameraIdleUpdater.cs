/*
 * Keeps a CameraScript's idle camera parameters as a CameraSnapshot and blends them toward a
 * target snapshot over time. InitIdle, and SetTargetIdle with zero time, switch at once and write
 * straight into the script's fields. SetTargetIdle with a time stores a target that Update blends
 * toward each frame. Update advances the blend even while idle isn't playing, but writes to the
 * CameraScript only when told idle is playing.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public class CameraIdleUpdater
    {
        /// <summary>
        /// A null target means no blend is running.
        /// </summary>
        private CameraSnapshot m_current;
        private CameraSnapshot m_target;
        private float m_interploateTime;
        private float m_elapsedTime;

        private readonly CameraScript m_cameraScript;

        public CameraIdleUpdater(CameraScript cameraScript)
        {
            m_cameraScript = cameraScript;
            // Starts from the script's present values, so the first blend begins where the camera
            // already is.
            m_current = new CameraSnapshot(m_cameraScript.m_distance, m_cameraScript.m_fov,
                m_cameraScript.m_latitude, m_cameraScript.m_longitude, m_cameraScript.m_heightOffset, m_cameraScript.m_rightShift,
                m_cameraScript.m_followTargetRotation);

            m_target = null;
            m_interploateTime = 0;
            m_elapsedTime = 0;
        }

        public CameraSnapshot Current { get { return m_current; } }

        public void InitIdle(float distance, float fov,
            float latitude, float longitude, float heightOffset, float widthOffset,
            bool followTargetRotation)
        {
            m_current = new CameraSnapshot(distance, fov, latitude, longitude, heightOffset, widthOffset,
                followTargetRotation);
            m_target = null;

            m_cameraScript.m_distance = distance;
            m_cameraScript.m_fov = fov;
            m_cameraScript.m_latitude = latitude;
            m_cameraScript.m_longitude = longitude;
            m_cameraScript.m_heightOffset = heightOffset;
            m_cameraScript.m_rightShift = widthOffset;
            m_cameraScript.m_followTargetRotation = followTargetRotation;
            m_interploateTime = 0;
            m_elapsedTime = 0;
        }

        public void SetTargetIdle(float distance, float fov,
            float latitude, float longitude, float heightOffset, float widthOffset,
            bool followTargetRotation, float interplolateTime = 0)
        {
            // Zero time switches immediately and also cancels any blend in progress.
            if (interplolateTime == 0)
            {
                InitIdle(distance, fov, latitude, longitude, heightOffset, widthOffset, followTargetRotation);
            }
            else
            {
                m_target = new CameraSnapshot(distance, fov, latitude, longitude, heightOffset, widthOffset,
                    followTargetRotation);
                // A new target restarts the clock, and the blend starts from whatever m_current
                // holds now, including a half-finished earlier blend.
                m_elapsedTime = 0;
                m_interploateTime = interplolateTime;
            }
        }

        public void Update(bool nowPlayingIdle)
        {
            if (m_target == null)
            {
                return;
            }

            m_elapsedTime += Engine.Instance.DeltaTime;

            // Once elapsed time passes the blend time, the target is taken exactly and the blend
            // ends.
            if (m_interploateTime == 0 || m_elapsedTime > m_interploateTime)
            {
                m_elapsedTime = m_interploateTime;
                m_current = m_target;
                m_target = null;
            }
            else
            {
                // The ratio is elapsed time over total time; for example, 0.25 s into a 1 s blend
                // gives 0.25. It is applied to m_current, which already holds the previous frame's
                // blended result.
                float ratio = m_elapsedTime / m_interploateTime;
                m_current = CameraSnapshot.Lerp(m_current, m_target, ratio);
            }

            // The blend keeps moving while idle isn't playing; only the write into the
            // CameraScript waits for idle.
            if (nowPlayingIdle)
            {
                ApplyCurrentIdle();
            }
        }

        public void ApplyCurrentIdle()
        {
            m_cameraScript.m_distance = m_current.Distance;
            m_cameraScript.m_fov = m_current.Fov;
            m_cameraScript.m_latitude = m_current.Latitude;
            m_cameraScript.m_longitude = m_current.Longitude;
            m_cameraScript.m_heightOffset = m_current.HeightOffset;
            m_cameraScript.m_rightShift = m_current.RightShift;
            m_cameraScript.m_followTargetRotation = m_current.FollowTargetRotation;
        }
    }
}
