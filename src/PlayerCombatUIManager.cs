using Assets.Script.Engine;

/// <summary>
/// The player's combo in battle: every hit the player lands within ComboDuration seconds of the
/// last one adds to the combo, and the kills in it are counted (a kill of a groggy enemy as an
/// execution, a further kill within one attack as a flurry kill). The combo display of the combat
/// HUD is updated on each hit and kill; the combo ends when ComboDuration passes without a hit.
/// </summary>
public class PlayerCombatUIManager
{
	public const float ComboDuration = 3.0f;

	private float m_remainTime;
	private bool m_isAttacking;
	private int m_killsInAttack;

	public int ComboCount { get; private set; }
	public int KillCount { get; private set; }
	public int ExecutionCount { get; private set; }
	public int FlurryKillCount { get; private set; }

	public void StartAttack()
	{
		m_isAttacking = true;
		m_killsInAttack = 0;
	}

	public void EndAttack()
	{
		m_isAttacking = false;
		m_killsInAttack = 0;
	}

	public void OnHitSuccess(bool isGroggyAttack)
	{
		ComboCount++;
		m_remainTime = ComboDuration;
		ShowCombo(isGroggyAttack);
	}

	public void OnKill(bool isGroggyAttack)
	{
		KillCount++;
		if (isGroggyAttack)
		{
			ExecutionCount++;
		}
		if (m_isAttacking)
		{
			m_killsInAttack++;
			if (m_killsInAttack > 1)
			{
				FlurryKillCount++;
			}
		}
		m_remainTime = ComboDuration;
		ShowCombo(isGroggyAttack);
	}

	/// <summary>
	/// Counts the combo time down by the frame's time and ends the combo when it runs out.
	/// </summary>
	public void Update()
	{
		if (ComboCount == 0 && KillCount == 0)
		{
			return;
		}
		m_remainTime -= Engine.Instance.DeltaTime;
		if (m_remainTime <= 0f)
		{
			ComboCount = 0;
			KillCount = 0;
			ExecutionCount = 0;
			FlurryKillCount = 0;
			m_remainTime = 0f;
		}
	}

	private void ShowCombo(bool impact)
	{
		if (Engine.Instance.UIContainer == null || Engine.Instance.UIContainer.CombatHUDScene == null)
		{
			return;
		}
		Engine.Instance.UIContainer.CombatHUDScene.ComboData(ComboCount, impact, KillCount, ExecutionCount, FlurryKillCount, ComboDuration);
	}
}
