using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script
{
	/// <summary>
	/// NOTE: 인피니타워 를 위한 스크립트.
	/// 인피니타워 맵에 복수개의 몬스터 스폰매니저가 존재하는 형태의 구조가 나올 수 있는데,
	/// 그런 상황에서 이 몬스터 매니저들을 복수개 하나의 객체로 관리하게 만들어주는 데이터.
	/// NOTE: 전투씬에서 스폰 매니저에 관련된 인터페이스를 제어할 때에는 이 스크립트를 통해서 일괄적으로 조작하게 되어있다.
	/// </summary>
	public class MonsterSpawnManagers
	{
		/// <summary>
		/// Latches on the first true result; see IsOver.
		/// </summary>
		private bool m_isOver;
		private readonly List<MonsterSpawnManagerScript> m_managers = new List<MonsterSpawnManagerScript>();

		public MonsterSpawnManagers()
		{
			// Collects every object tagged "SpawnManager". A tagged object without the script adds
			// null, and Begin, IsOver and Stop would then fail on it.
			GameObject[] objs = GameObject.FindGameObjectsWithTag("SpawnManager");
			if (null != objs)
			{
				foreach (GameObject go in objs)
				{
					MonsterSpawnManagerScript spawnManager = go.GetComponent<MonsterSpawnManagerScript>();
					m_managers.Add(spawnManager);
				}
			}
		}

		public void Begin()
		{
			foreach (var item in m_managers)
			{
				if (!item.BeginByEvent)
				{
					item.Begin();
				}
			}
		}

		public bool HasSpawnManagerScript
		{
			get { return m_managers.Count > 0; }
		}

		public bool IsOver
		{
			get
			{
				// NOTE: 한번이라도 끝났으면 계속 끝난 것으로 본다.
				if (m_isOver)
				{
					return true;
				}

				// With no managers the loop never runs, so IsOver is true immediately.
				foreach (var item in m_managers)
				{
					if (!item.IsOver)
					{
						return false;
					}
				}

				m_isOver = true;

				return true;
			}
		}

		public void Stop()
		{
			foreach (var item in m_managers)
			{
				item.Stop();
			}
		}
	}
}
