/*
 * Keeps the current combo hit index, separately for normal attacks and skills, plus a combo window
 * timer. AttackStart picks the starting index, HitEnd refills the window and advances the index,
 * and Update counts the window down unless it is frozen.
 */
using Assets.Script.Engine;

public class AttackSequencer {
	private float m_remainComboValidTime;
	private bool m_isNormalAttack;
	private int m_normalHitIndex = 0, m_skillHitIndex = 0;
	private bool m_keepComboValidTime;
	private IMaskCondition m_hitMaskCondition;
	private AttackTable.Hit[] m_hits;

	public int HitIndex {
		get { return m_isNormalAttack ? m_normalHitIndex : m_skillHitIndex; }
		set {
			if (m_isNormalAttack)
				m_normalHitIndex = value;
			else
				m_skillHitIndex = value;
		}
	}

	/// <summary>
	/// A normal attack continues from its saved index only while the combo window is still open. A
	/// skill resets the normal combo unless it keeps the window, and always starts its own index at
	/// 0.
	/// </summary>
	public void AttackStart(IMaskCondition hitMaskCondition, AttackTable.Hit[] hits, bool isNormalAttack, bool keepComboValidTime)
	{
		m_hitMaskCondition = hitMaskCondition;
		m_hits = hits;
		m_isNormalAttack = isNormalAttack;
		m_keepComboValidTime = keepComboValidTime;
		if (isNormalAttack)
		{
			if (IsComboTimeOver())
				m_normalHitIndex = 0;
		}
		else if (!keepComboValidTime)
		{
			m_normalHitIndex = 0;
		}

		m_skillHitIndex = 0;

		if (isNormalAttack)
			HitMaskChecker.GetHitIndex(m_hitMaskCondition, hits, true, ref m_normalHitIndex);
		else
			HitMaskChecker.GetHitIndex(m_hitMaskCondition, hits, false, ref m_skillHitIndex);
	}

	public bool HitEnd(bool stopComboOnEndTime, bool normalAttackDontStopToEnd)
	{
		m_remainComboValidTime = Assets.Script.Engine.Engine.Instance.ComboValidInterval;
		if (m_isNormalAttack)
		{
			int prevIndex = m_normalHitIndex;
			if (stopComboOnEndTime)
				m_normalHitIndex = 0;
			else
				++m_normalHitIndex;

			HitMaskChecker.GetHitIndex(m_hitMaskCondition, m_hits, true, ref m_normalHitIndex);

			// Reports true only when the index moved forward, e.g. from 2 to 3; a reset to 0 gives
			// false.
			if (normalAttackDontStopToEnd)
				return prevIndex < m_normalHitIndex;
			else
				return false;
		}

		++m_skillHitIndex;
		return HitMaskChecker.GetHitIndex(m_hitMaskCondition, m_hits, false, ref m_skillHitIndex);
	}

	private bool IsComboTimeOver()
	{
		return m_remainComboValidTime <= 0.0f;
	}

	public void Update()
	{
		if (m_keepComboValidTime)
			return;

		m_remainComboValidTime -= Assets.Script.Engine.Engine.Instance.DeltaTime;
	}

	public void RestartComboValidCheck()
	{
		m_keepComboValidTime = false;
	}

	public void InitComboCheckRemainTime()
	{
		m_remainComboValidTime = 0;
	}
}
