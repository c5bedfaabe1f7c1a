/*
 * Eases the camera's FOV tracing offset each frame toward the FOV needed to frame the farthest
 * tracing target from the origin creature, clamped to the tracing control range. With no target,
 * the offset eases back toward zero.
 */
using System;
using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script
{
	public class FovOffsetTracer
	{
		public FovOffsetTracer()
		{
		}

		const float FovTracingSpeed = 2.0f;
		const float FovTracingEpsilon = 0.0001f;

		// 느리지 않게 최소한의 변화 거리. 너무 느렸음.
		const float MinimumDeltaFov = 0.001f;

		float	m_targetFovOffset;

		public void Update(CreatureScript origin, float delatTime)
		{
			Vector3? farthestTarget = TargetFinder.GetFarthestTargetForCameraTracing(origin);

			// With no target the goal is zero. The method returns early if there is no camera or
			// the offset is already zero.
			if (Util.IsNull(farthestTarget))
			{
				m_targetFovOffset = 0.0f;

				if (Engine.Engine.Instance.Camera == null)
				{
					return;
				}

				if (Engine.Engine.Instance.Camera.FovTracingOffset == 0.0f)
				{
					return;
				}
			}
			else
			{
				float	fov = Engine.Engine.Instance.Camera.ReverseCalculateFov(
					farthestTarget.Value);

				m_targetFovOffset = fov - Engine.Engine.Instance.Camera.Fov;
				m_targetFovOffset = Mathf.Clamp(m_targetFovOffset,
				                                Engine.Engine.Instance.CameraTracing.ControlDistMin,
				                                Engine.Engine.Instance.CameraTracing.ControlDistMax);
			}

			float	deltaFov = m_targetFovOffset -
				Engine.Engine.Instance.Camera.FovTracingOffset;
			// Within epsilon, the offset snaps to the target and the easing ends.
			if (Mathf.Abs(deltaFov) < FovTracingEpsilon)
			{
				Engine.Engine.Instance.Camera.FovTracingOffset = m_targetFovOffset;
				return;
			}

			// The step is proportional to the remaining gap, never smaller than MinimumDeltaFov
			// and never past the target. For example, a gap of 0.5 with dt 0.016 gives 0.016,
			// while a gap of 0.01 gives 0.00032, which is raised to 0.001.
			float	deltaChange = deltaFov * FovTracingSpeed * delatTime;
			if (deltaFov > 0.0f)
			{
				deltaChange = Math.Max(MinimumDeltaFov, deltaChange);
				deltaChange = Mathf.Min(deltaFov, deltaChange);
			}
			else
			{
				// 속도를 반대로 해서 deltaChange가 음수임.
				deltaChange = Math.Min(-MinimumDeltaFov, deltaChange);
				deltaChange = Mathf.Max(deltaFov, deltaChange);
			}

			Engine.Engine.Instance.Camera.FovTracingOffset += deltaChange;
		}
	}
}
