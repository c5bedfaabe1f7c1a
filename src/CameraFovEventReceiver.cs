/*
 * Animates the camera field of view through a list of frames after a trigger fires. Activation
 * starts from the camera's current FOV with index -1, so frame 0 is approached first. Each Update
 * moves toward frame m_index+1 over that frame's Interval, either instantly, linearly or by
 * Catmull-Rom. The frame's value becomes the new base once the interval passes, and the last frame
 * stops the animation. For example, with a start FOV of 30 and frames (1s, 40) and (2s, 60), the
 * FOV goes 30→40, then 40→60, and ends at 60.
 */
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;

public class CameraFovEventReceiver : AbstractTriggerEventReceiver
{
	private const string CameraFovEventName = "Change CameraFov";

	public CameraFovFrame[] m_frames;
	private bool m_onTrigger;
	private float m_time;
	private float m_currentFov;
	private int m_index;

	protected override void AwakeImpl()
	{
	}
	
	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		m_onTrigger = true;
		m_time = 0;
		m_index = -1;
		m_currentFov = Engine.Instance.Camera.Fov;
	}
	
	[System.Serializable]
	public class CameraFovFrame : CameraFovAnimator.CameraFovFrame
	{
	}
	
	private void Update()
	{
		if(m_onTrigger == false)
		{
			return;
		}
		
		var cameraScript = Engine.Instance.Camera;
		int id = m_index + 1;
		
		m_time += Time.deltaTime;
		// Strictly greater, so a frame is passed only after its full interval has elapsed.
		if (m_frames[id].Interval < m_time)
		{
			m_index++;
			m_currentFov = m_frames[m_index].Value;
			
			// After the last frame, the final value is applied and the animation stops. Otherwise
			// the clock restarts for the next frame.
			if (m_index < m_frames.Length - 1)
			{
				m_time = 0;
			}
			else
			{
				m_onTrigger = false;
				cameraScript.SetCurrentFov(m_currentFov);
				return;
			}
		}
		
		var result = m_currentFov;
		var inter = m_frames[id].m_interpolate;
		switch (inter)
		{
		case AnimatorInterpolate.Instant:
			break;
		case AnimatorInterpolate.Linear:
		case AnimatorInterpolate.Curve:
			float amount;
			
			if (m_frames[id].Interval != 0)
			{
				// A fraction of the current frame's interval. A zero interval gives 0, which holds
				// the base value.
				amount = m_time / m_frames[id].Interval;
			}
			else
			{
				amount = 0;
			}

			if (inter == AnimatorInterpolate.Linear)
			{
				result = Mathf.Lerp(m_currentFov, m_frames[id].Value, amount);
			}
			else
			{
				float v1;
				// The Catmull-Rom neighbours fall back to the segment's own endpoints at the start
				// and end of the list.
				if (m_index < 1)
				{
					v1 = m_currentFov;
				}
				else
				{
					v1 = m_frames[m_index - 1].Value;
				}
				
				float v2;
				if (m_index < m_frames.Length - 2)
				{
					v2 = m_frames[id + 1].Value;
				}
				else
				{
					v2 = m_frames[id].Value;
				}
				
				result = CommonMath.CatmullRom(v1, m_currentFov, m_frames[id].Value, v2, amount);
			}
			break;
		}
		
		// When the engine camera is disabled, the FOV is written to the main Unity camera
		// directly.
		if (cameraScript.IsEnable)
		{
			cameraScript.SetCurrentFov(result);
		}
		else
		{
			UnityEngine.Camera.main.fieldOfView = result;
		}
	}

	protected override string[] GetEventNames()
	{
		return new string[] { CameraFovEventName };
	}
}
