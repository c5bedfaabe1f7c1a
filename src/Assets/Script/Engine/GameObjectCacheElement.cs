/*
 * Serializable prefab and count that the pool pre-instantiates when it wakes.
 */
using System;
using UnityEngine;

namespace Assets.Script.Engine
{
	[Serializable]
	public class GameObjectCacheElement
	{
		public GameObject Prefab = null;

		public int ReserveCount = 0;
	}
}
