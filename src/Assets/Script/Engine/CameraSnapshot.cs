/*
 * Holds one set of orbit-camera settings that Unity can serialize and show in the inspector, most
 * fields with slider ranges, and can blend two sets into a new one.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    [System.Serializable]
    public class CameraSnapshot
    {
        [Range(1, 20)] public float Distance;
        [Range(1, 179)] public float Fov;
        [Range(-45, 89)] public float Latitude;
        public float Longitude;
        [Range(-3, 3)] public float HeightOffset;
        [Range(-10, 10)] public float RightShift;
        public bool FollowTargetRotation;


        public CameraSnapshot(float distance, float fov, float latitude, float longitude, float heightOffset, float rightShift, bool followTargetRotation)
        {
            Distance = distance;
            Fov = fov;
            Latitude = latitude;
            Longitude = longitude;
            HeightOffset = heightOffset;
            RightShift = rightShift;
            FollowTargetRotation = followTargetRotation;
        }

        /// <summary>
        /// Returns a new snapshot. Latitude and Longitude use LerpAngle, so the blend takes the
        /// short way around the circle: 350 to 10 at f = 0.5 gives 360, which is the same as 0, not
        /// 180. FollowTargetRotation is not blended and always comes from rhs.
        /// </summary>
        public static CameraSnapshot Lerp(CameraSnapshot lhs, CameraSnapshot rhs, float f)
        {
            return new CameraSnapshot(Mathf.Lerp(lhs.Distance, rhs.Distance, f)
                , Mathf.Lerp(lhs.Fov, rhs.Fov, f)
                , Mathf.LerpAngle(lhs.Latitude, rhs.Latitude, f)
                , Mathf.LerpAngle(lhs.Longitude, rhs.Longitude, f)
                , Mathf.Lerp(lhs.HeightOffset, rhs.HeightOffset, f)
                , Mathf.Lerp(lhs.RightShift, rhs.RightShift, f)
                , rhs.FollowTargetRotation);
        }

        public CameraSnapshot Clone()
        {
            return new CameraSnapshot(Distance, Fov, Latitude, Longitude, HeightOffset, RightShift, FollowTargetRotation);
        }
    }
}
