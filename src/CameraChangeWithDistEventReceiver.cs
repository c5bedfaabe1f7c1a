/*
 * Blends the engine camera between two snapshots as the activator moves across a box trigger.
 * After the "activate" event the component enables itself. Each Update turns the activator's
 * position into a fraction along the box's local x axis, lerps m_start to m_end by it and eases
 * the camera toward the result. Slopes slant the start and end edges, so the region is a trapezoid
 * within the box. Leaving the box sets the nearer side's snapshot with a ten-second interpolation
 * and disables the component until the next activation.
 */
using UnityEngine;
using System;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;

public class CameraChangeWithDistEventReceiver : AbstractTriggerEventReceiver
{
    enum InOutState
    {
        InNow,
        OutNow,
        KeepIn,
        KeepOut,
    }

    const String ActivateEventName = "activate";

    /// <summary>
    /// Seconds used both for the ease-in ramp after entering and for SetIdle when leaving.
    /// </summary>
    const float InterpolationTime = 10.0f;

    public CameraSnapshot m_start = new CameraSnapshot(10.0f, 30.0f, 45.0f, 45.0f, 0.0f, 0.0f, false);
    public CameraSnapshot m_end = new CameraSnapshot(10.0f, 30.0f, 45.0f, 45.0f, 0.0f, 0.0f, false);

    [Range(-1.0f, 1.0f)]
    public float m_startSlope = 0.0f;
    [Range(-1.0f, 1.0f)]
    public float m_endSlope = 0.0f;

    CreatureScript m_activator = null;

    /// <summary>
    /// How far, in local x, each slanted edge moves inward at its widest: the absolute slope times
    /// half the box width.
    /// </summary>
    float m_startTriangleDist;
    float m_endTriangleDist;

    /// <summary>
    /// Time since the activator last entered the region; GetInterpolateRate turns it into a 0 to 1
    /// blend weight.
    /// </summary>
    float m_inInterpolationTime = 0.0f;

    BoxCollider m_boxCollider;

    bool m_isIn = false;

    protected override void AwakeImpl()
    {
        // Disabled until TriggerActivate, so Update does not run before an activator exists.
        enabled = false;
        m_isIn = false;
        m_boxCollider = gameObject.GetComponent<BoxCollider>();
        InitTriangleHeight();
    }

    Vector3 HalfSize
    {
        get
        {
            if (m_boxCollider == null)
            {
                return Vector3.zero;
            }
            return m_boxCollider.size * 0.5f;
        }
    }

    void InitTriangleHeight()
    {
        // Example: width 10 and slope 0.5 give 2.5, and slope -0.5 also gives 2.5; the sign only
        // picks which z face has zero offset.
        m_startTriangleDist = HalfSize.x * m_startSlope;
        if (m_startSlope < 0.0f)
        {
            m_startTriangleDist = -m_startTriangleDist;
        }
        m_endTriangleDist = HalfSize.x * m_endSlope;
        if (m_endSlope < 0.0f)
        {
            m_endTriangleDist = -m_endTriangleDist;
        }
    }

    float GetLocalZFromEdge(float localZ, float slope)
    {
        // Distance from the z face where the edge offset is zero: the -z face for a positive
        // slope, the +z face otherwise; it runs from 0 to the box depth.
        if (slope > 0.0f)
        {
            return localZ + HalfSize.z;
        }
        return -localZ + HalfSize.z;
    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (m_boxCollider == null)
        {
            return;
        }

        if (EventNames[eventIndex] == ActivateEventName)
        {
            m_activator = activator;
            enabled = true;
            // Resetting m_isIn makes the first Update inside the region report InNow and restart
            // the ease-in.
            m_isIn = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (m_boxCollider == null)
        {
            return;
        }

        if (m_activator == null)
        {
            return;
        }

        if (other is CharacterController)
        {
            return;
        }

        // Only a collider that resolves to the activator ends the blend.
        CreatureScript colliderTarget = Util.GetPcFromCollider(other, false);

        if (!object.ReferenceEquals(colliderTarget, m_activator))
        {
            return;
        }

        m_isIn = false;

        CameraSnapshot lastSnap;
        Vector3 ratio = GetColliderLocalPos(m_activator.Position);
        // The side is judged by local x relative to the box centre, ignoring the slanted edges; a
        // negative x gives the start snapshot.
        if (ratio.x < 0.0f)
        {
            lastSnap = m_start;
        }
        else
        {
            lastSnap = m_end;
        }

        float distOffset = Util.GetCameraDistanceOffset(Engine.Engine.Instance.PCClassID);
        float fovOffset = Util.GetCameraFovOffset(Engine.Engine.Instance.PCClassID);
        Engine.Engine.Instance.Camera.SetIdle(lastSnap.Distance + distOffset, lastSnap.Fov + fovOffset, lastSnap.Latitude, lastSnap.Longitude, lastSnap.HeightOffset, lastSnap.RightShift, lastSnap.FollowTargetRotation, InterpolationTime);
        enabled = false;
        m_activator = null;
    }

    InOutState GetInOutState(bool curIsIn)
    {
        // Compares against the previous frame's value and stores the new one, so it must run
        // exactly once per Update.
        bool tempIsIn = m_isIn;
        m_isIn = curIsIn;

        if (curIsIn)
        {
            if (tempIsIn)
            {
                return InOutState.KeepIn;
            }
            return InOutState.InNow;
        }
        else
        {
            if (tempIsIn)
            {
                return InOutState.OutNow;
            }
            return InOutState.KeepOut;
        }
    }

    void Update()
    {
        if (m_boxCollider == null)
        {
            return;
        }

        if (m_activator == null)
        {
            return;
        }

        float distFrac = GetDistanceFraction(m_activator.Position);
        bool isIn = distFrac >= 0.0f && distFrac <= 1.0f;
        InOutState state = GetInOutState(isIn);

        if (isIn == false)
        {
            // The activator is outside and was already outside, so the camera is left alone.
            if (state == InOutState.KeepOut)
            {
                return;
            }
        }

        float interpolationSec = 0.0f;

        // Just left the region: clamping the fraction gives the nearer end snapshot, set with a
        // ten-second interpolation.
        if (state == InOutState.OutNow)
        {
            interpolationSec = InterpolationTime;
        }
        else if (state == InOutState.InNow)
        {
            m_inInterpolationTime = 0.0f;
        }

        CameraSnapshot ss = CameraSnapshot.Lerp(m_start, m_end, Mathf.Clamp01(distFrac));
        float distOffset = Util.GetCameraDistanceOffset(Engine.Engine.Instance.PCClassID);
        float fovOffset = Util.GetCameraFovOffset(Engine.Engine.Instance.PCClassID);
        ss.Distance += distOffset;
        ss.Fov += fovOffset;

        // Each frame the current camera snapshot moves toward the target by this rate, so the
        // camera closes in before the rate reaches 1 and follows directly once it does.
        float rate = GetInterpolateRate();
        CameraSnapshot lerpedSS = CameraSnapshot.Lerp(Engine.Engine.Instance.Camera.Snap(), ss, rate);

        Engine.Engine.Instance.Camera.SetIdle(lerpedSS.Distance, lerpedSS.Fov, lerpedSS.Latitude, lerpedSS.Longitude, lerpedSS.HeightOffset, lerpedSS.RightShift, lerpedSS.FollowTargetRotation, interpolationSec);
    }

    float GetDistanceFraction(Vector3 worldPos)
    {
        Vector3 localizedPos = GetColliderLocalPos(worldPos);
               
        float local_start_z = GetLocalZFromEdge(localizedPos.z, m_startSlope);
        float local_end_z = GetLocalZFromEdge(localizedPos.z, m_endSlope);

        // Example: box 10 wide and 4 deep, start slope 0.5; at local z 2 the start edge sits 2.5
        // in, so x -2.5 gives 0 and x 5 gives 7.5/7.5 = 1; at z -2 the offset is 0 and x -5 gives
        // 0.
        float start_tri_dist = m_startTriangleDist * local_start_z / m_boxCollider.size.z;
        float end_tri_dist = m_endTriangleDist * local_end_z / m_boxCollider.size.z;

        float whole_dist = m_boxCollider.size.x - start_tri_dist - end_tri_dist;

        float local_me_x = localizedPos.x + HalfSize.x - start_tri_dist;

        return local_me_x / whole_dist;
    }

    Vector3 GetColliderLocalPos(Vector3 worldPos)
    {
        // Position relative to the box centre in the object's local space, on the same axes as the
        // collider size.
        Vector3 ret = transform.InverseTransformPoint(worldPos) - m_boxCollider.center;

        return ret;
    }

    float GetInterpolateRate()
    {
        // At zero previous unscaled level time the ramp is skipped and the rate is 1 at once.
        if (Engine.Engine.Instance.PrevUnscaledTimeSinceLevelLoad == 0.0f)
        {
            m_inInterpolationTime = InterpolationTime;
        }

        if (m_inInterpolationTime >= InterpolationTime)
        {
            return 1.0f;
        }

        // Example: after 2.5 s of engine delta time the rate is 0.25; it reaches 1 after 10 s and
        // stays there.
        m_inInterpolationTime = Mathf.Min(m_inInterpolationTime + Engine.Engine.Instance.DeltaTime, InterpolationTime);

        return m_inInterpolationTime / InterpolationTime;
    }

    protected override string[] GetEventNames()
    {
        return new[] { ActivateEventName };
    }
}
