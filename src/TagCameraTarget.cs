using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

/// <summary>
/// The camera's target in a tag battle: whichever fighter is tagged in. The camera keeps this one
/// target while the fighters swap, so it follows the new fighter without being set again.
/// </summary>
public class TagCameraTarget : ICameraTarget
{
	private CreatureScript m_activeTarget;

	public TagCameraTarget(CreatureScript activeTarget)
	{
		m_activeTarget = activeTarget;
	}

	public void SetActiveTarget(CreatureScript activeTarget)
	{
		m_activeTarget = activeTarget;
	}

	public NetID NetID { get { return m_activeTarget.NetID; } }
	public bool SkipFpsCamera { get { return m_activeTarget.SkipFpsCamera; } }
	public Vector3 Position { get { return m_activeTarget.Position; } }
	public float RotationY { get { return m_activeTarget.RotationY; } }
	public bool IsMySelf { get { return m_activeTarget.IsMySelf; } }
	public bool IsFalling { get { return m_activeTarget.IsFalling; } }
	public Vector3 CameraTargetPosition { get { return m_activeTarget.CameraTargetPosition; } }

	public ITarget GetTarget()
	{
		return m_activeTarget;
	}

	public void SetCameraTargetBone(string boneName, float heightOffset, float interpolationTime, int entryPriority = 0, int changePriority = 0)
	{
		m_activeTarget.SetCameraTargetBone(boneName, heightOffset, interpolationTime, entryPriority, changePriority);
	}

	public void ChangeLimitLightQuality(CreatureShaderUtil.LightQuality limitLightQuality)
	{
		m_activeTarget.ChangeLimitLightQuality(limitLightQuality);
	}
}
