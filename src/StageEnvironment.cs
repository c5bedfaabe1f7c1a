using System;
using UnityEngine;

/// <summary>
/// A stage's lighting setting, set on the stage's environment object: where creature shadows fall
/// (yaw and length) and the creatures' rim light.
/// </summary>
[Serializable]
public class StageEnvironment
{
	public float ShadowRotation = 0f;
	public float ShadowLength = 1f;
	public Color CreatureRimLightColor = Color.white;
	public float CreatureRimLightRange = 1f;
	public float CreatureRimLightIntensity = 0f;
	public Vector3 CreatureRimLightDirection = Vector3.forward;
}
