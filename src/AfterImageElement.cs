/*
 * Serializable pairing of a time value with a trail prefab, both set by one constructor.
 */
using System;
using Assets.Script.Engine;
using UnityEngine;


	[Serializable]
	public class AfterImageElement
	{
		public float Time;
		public CreatureTrailScript Prefab;

		public AfterImageElement(float time, CreatureTrailScript prefab)
		{
			Time = time;
			Prefab = prefab;
		}
	} // class AfterImageElement
