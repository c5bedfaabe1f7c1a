/*
 * Plays the damage-material flash on its own object at random intervals, with no real hit behind
 * it. Each interval is drawn from m_periodRandomCount + 1 evenly spaced steps between m_minPeriod
 * and m_maxPeriod. The timer also starts at a random point inside the first interval, so the first
 * flash is offset.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
	/// <summary>
	/// 가짜로 데미지를 보여주는 스크립트
	/// </summary>
	public class FakeHitIndicator : MonoBehaviour
	{
		public float m_minPeriod = 1f;			// 최소값
		public float m_maxPeriod = 2f;			// 최대값
		public int m_periodRandomCount = 10;	// 난수 만들때 확률의 세분화
		private float m_periodSlice;
		private float m_nextPeriod;

		public bool m_isMyTeam;

		// 데미지 오브젝트
		private HitOrInvincibleIndicator m_indicator;

		// 시간
		private float m_time;

		void Awake()
		{
			// 데미지
			m_indicator = new HitOrInvincibleIndicator(gameObject, true);

			// 난수 만듬
			m_periodSlice = (m_maxPeriod - m_minPeriod) / m_periodRandomCount;
			m_nextPeriod = GetNextPeriod();
			// Starting partway into the first period spreads out the first flashes of indicators
			// created at the same moment.
			m_time = Random.Range(0f, m_nextPeriod);
		}

		void Update()
		{
			// 이펙트 처리
			m_time += Engine.Instance.DeltaTime;

			if (m_nextPeriod < m_time)
			{
				// Drops whole periods and keeps the remainder: time 2.5 with period 1.2 leaves 2.5
				// - 2 * 1.2 = 0.1.
				m_time -= Mathf.Floor(m_time / m_nextPeriod) * m_nextPeriod;
				m_nextPeriod = GetNextPeriod();
				m_indicator.PlayDamageMaterialEffect(m_isMyTeam, IsCritical(), 1f);
			}

			// 이펙트 대기 처리
			m_indicator.Update(false);
		}

		private bool IsCritical()
		{
			return false;
		}

		private float GetNextPeriod()
		{
			// The integer overload of Random.Range excludes its maximum, so this picks 0..count.
			// With the defaults the slice is 0.1, giving periods 1.0, 1.1, ... 2.0.
			float randomValue = Random.Range(0, (m_periodRandomCount + 1));
			return (m_minPeriod + (randomValue * m_periodSlice));
		}
	}
}
