/*
 * Moves the engine camera to a fixed snapshot when its single "change" event fires, adding the
 * player class's distance and field-of-view offsets; it applies either at once or after m_delay
 * through a DelayedActivator on a new GameObject.
 */
using UnityEngine;
using System;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;

public class CameraChangeEventReceiver : AbstractTriggerEventReceiver
{
    const string ChangeEventName = "change";
    public float m_delay = 0.0f;

    public CameraSnapshot m_snapshot = new CameraSnapshot(10.0f, 30.0f, 45.0f, 45.0f, 0.0f, 0.0f, false);

    public float m_changeTime = 1.0f;

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        // When the engine skips skill cameras, the event does nothing.
        if (Engine.Engine.Instance.SkipSkillCamera)
        {
            return;
        }

        if (EventNames[eventIndex] == ChangeEventName)
        {
            float distOffset = Util.GetCameraDistanceOffset(Engine.Engine.Instance.PCClassID);
            float fovOffset  = Util.GetCameraFovOffset(Engine.Engine.Instance.PCClassID);
            // The offsets are computed now and captured by the lambda, while m_snapshot is read
            // only when the action runs, which matters when a delay is set.
            Action a = () => Engine.Engine.Instance.Camera.SetIdle(m_snapshot.Distance + distOffset, m_snapshot.Fov + fovOffset, m_snapshot.Latitude, m_snapshot.Longitude, m_snapshot.HeightOffset, m_snapshot.RightShift, m_snapshot.FollowTargetRotation, GetChangeTime());
            if (m_delay > 0.0f)
            {
                GameObject go = new GameObject("camera_change_activator");
                DelayedActivator da = go.AddComponent<DelayedActivator>();
                da.Play(m_delay, a);
            }
            else
            {
                a();
            }
        }
    }

    float GetChangeTime()
    {
        // With zero previous unscaled level time the change applies without interpolation;
        // otherwise it takes m_changeTime seconds.
        if (Engine.Engine.Instance.PrevUnscaledTimeSinceLevelLoad == 0.0f)
        {
            return 0.0f;
        }
        return m_changeTime;
    }

    protected override string[] GetEventNames()
    {
        return new[] { ChangeEventName };
    }
}
