/*
 * Serializable settings pairing an animation clip with an interpolation time and camera height
 * offset.
 */
using System;
using UnityEngine;


namespace Assets.Script.Engine
{
	[Serializable]
	public class ResultCameraAnimation
	{
		public AnimationClip	m_animationClip;
		public float			m_interpolationTime;
		public float			m_cameraHeightOffset;
	}
}
