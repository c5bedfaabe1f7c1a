using Assets.Script.Engine;

/// <summary>
/// Moves a hit index to the next hit in use for a creature (see DealMaskChecker for the rule).
/// </summary>
public static class HitMaskChecker
{
	private static bool UnMaskedHit(IMaskCondition maskCondition, AttackTable.Hit hit)
	{
		if (hit == null)
			return false;
		if (maskCondition == null)
			return hit.Mask.Level == 0;
		return maskCondition.GetLevel(hit.Mask.Index) == hit.Mask.Level;
	}

	/// <summary>
	/// From hitIndex on, the first hit in use. Past the last hit a normal attack's combo starts
	/// over from the first hit in use; a skill ends there (hitIndex is the hit count). False when
	/// no hit is found that way.
	/// </summary>
	public static bool GetHitIndex(IMaskCondition maskCondition, AttackTable.Hit[] hits, bool isNormalAttack, ref int hitIndex)
	{
		if (hits == null || hits.Length == 0)
		{
			hitIndex = 0;
			return false;
		}

		if (hitIndex < 0)
			hitIndex = 0;

		for (int i = hitIndex; i < hits.Length; ++i)
		{
			if (UnMaskedHit(maskCondition, hits[i]))
			{
				hitIndex = i;
				return true;
			}
		}

		if (!isNormalAttack)
		{
			hitIndex = hits.Length;
			return false;
		}

		for (int i = 0; i < hits.Length; ++i)
		{
			if (UnMaskedHit(maskCondition, hits[i]))
			{
				hitIndex = i;
				return true;
			}
		}

		hitIndex = 0;
		return false;
	}
}
