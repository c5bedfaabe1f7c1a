/*
 * Serializable per-child settings for GiveBirthScript: prefab, bone, delay, offset, turn, pooling,
 * spawn skip and parent-death handling.
 */
using System;
using UnityEngine;

namespace Assets.Script.Engine
{
	[Serializable]
	public class GiveBirthInfo
	{
		public GameObject m_child;

		public string m_boneLocation;

		public float m_delay;

		public Vector3 m_locationOffset;

		public float m_rotationDelta;

		public bool m_usePooling;

		public bool m_doNotSpawn;

		public KillChildrenOption m_killChildrenOption;
	}
}
