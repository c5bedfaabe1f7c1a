using Assets.Script.Engine;

/// <summary>
/// Whether a deal of a hit is in use for a creature: a deal belongs to one level of its mask and is
/// in use while the creature's mask is at that level (unmasked deals are at mask 0, level 0).
/// </summary>
public static class DealMaskChecker
{
	public static bool UnMaskedDeal(IMaskCondition maskCondition, AttackTable.Deal deal)
	{
		if (deal == null)
			return false;
		if (maskCondition == null)
			return deal.Mask.Level == 0;
		return maskCondition.GetLevel(deal.Mask.Index) == deal.Mask.Level;
	}
}
