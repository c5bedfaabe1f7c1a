/*
 * Scene component whose GetMonsterInfo takes two optional monster tables and has an empty body, so
 * a call leaves both tables unchanged.
 */
using UnityEngine;
using Assets.Script;
using Assets.Script.Logic;
using System.Collections.Generic;

//Typedef
using MonsterIDList = System.Collections.Generic.List<int>;

namespace Assets.Script
{
	public class ExploreConditionDeckScript : MonoBehaviour
	{
		public void GetMonsterInfo (Dictionary<int, int> respawnMonsterTable = null, Dictionary<int, int> respawnMonsterScoreTable = null)
		{
		}
	}
}
