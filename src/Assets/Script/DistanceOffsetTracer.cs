/*
 * Eases the camera's distance tracing offset toward a target each update. The target is the
 * reverse-calculated offset of the farthest tracing target, clamped to the control min and max, or
 * zero when there is none. Without a target and with no camera or an offset already at zero,
 * nothing changes.
 */
using Assets.Script.Engine;
using System;
using UnityEngine;

namespace Assets.Script
{
    public class DistanceOffsetTracer
	{
		private const float DistanceTracingSpeed = 2.0f;
		private const float DistanceTracingEpsilon = 0.0001f;
		private const float MinimumDeltaDistance = 0.01f;

	    private float m_targetDistanceOffset;

		public DistanceOffsetTracer()
		{
			
		}

		public void Update(CreatureScript origin, float delatTime)
		{
			Vector3? farthestTarget = TargetFinder.GetFarthestTargetForCameraTracing(origin);
			if (farthestTarget.HasValue == false)
			{
				m_targetDistanceOffset = 0;
				if (Engine.Engine.Instance.Camera == null)
				{
					return;
				}
				if (Engine.Engine.Instance.Camera.DistanceTracingOffset == 0)
				{
					return;
				}
			}
			else
			{
				m_targetDistanceOffset = Engine.Engine.Instance.Camera.ReverseCalculateDistanceOffset(farthestTarget.Value);
				m_targetDistanceOffset = Mathf.Clamp(
					m_targetDistanceOffset,
					Engine.Engine.Instance.CameraTracing.ControlDistMin,
					Engine.Engine.Instance.CameraTracing.ControlDistMax);
			}

			float delta = m_targetDistanceOffset - Engine.Engine.Instance.Camera.DistanceTracingOffset;

			if (Mathf.Abs(delta) < DistanceTracingEpsilon)
			{
				Engine.Engine.Instance.Camera.DistanceTracingOffset = m_targetDistanceOffset;
				return;
			}

			// The step is delta times 2 times the frame time, at least 0.01 in size and never past
			// the target. For delta 0.005 and a frame time of 0.016, the raw step of 0.00016 is
			// raised to 0.01 and then capped to 0.005, so the offset lands exactly on the target.
			float deltaOffset = delta * DistanceTracingSpeed * delatTime;
			if (delta > 0)
			{
				deltaOffset = Math.Max(MinimumDeltaDistance, deltaOffset);
				deltaOffset = Mathf.Min(delta, deltaOffset);
			}
			else
			{
				deltaOffset = Math.Min(-MinimumDeltaDistance, deltaOffset);
				deltaOffset = Mathf.Max(delta, deltaOffset);
			}

			Engine.Engine.Instance.Camera.DistanceTracingOffset += deltaOffset;
		}
	}
}
