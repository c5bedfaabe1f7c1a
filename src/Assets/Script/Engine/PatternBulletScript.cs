/*
 * Holds bullet pattern and offset tables set in the inspector for single, double and ground
 * bullets, plus a current bullet index that Start resets to zero.
 */
using UnityEngine;
using System;
using Assets.Script.Engine;


namespace Assets.Script.Engine
{
	[System.Serializable]
	public class RandomBulletPattern
	{
		// 0 : forward bullet , 1~n : available bullet
		public int[] m_pattern;
	}

	[System.Serializable]
	public class RandomBulletOffset
	{
		// offset to creatin position
		public Vector3 m_offset;

		// rotation y to forward direction
		public float m_rotationY;
	}

	public class PatternBulletScript : MonoBehaviour 
	{
	
		public Vector3[] m_randomSingleBulletOffsets ;
		public RandomBulletPattern[] m_randomSingleBulletPatterns;
		/// <summary>
		/// Double bullet offsets carry a Y rotation as well as a position, while single and ground
		/// offsets are plain vectors.
		/// </summary>
		public RandomBulletOffset[] m_randomDoubleBulletOffsets ;
		public RandomBulletPattern[] m_randomDoubleBulletPatterns;
		public Vector3[] m_randomGroundBulletOffests ;
		public RandomBulletPattern[] m_randomGroundPatterns;
	
		public int CurrentBulletIndex { get; set; }
	
		// Use this for initialization
		void Start () 
		{
			CurrentBulletIndex = 0;
		}
	
		/// <summary>
		/// Counts the entries in the first ground pattern only, so it throws if
		/// m_randomGroundPatterns is null or empty.
		/// </summary>
		public int RandomGroundDealCount { get { return m_randomGroundPatterns[0].m_pattern.Length; } }
		
	}
}
