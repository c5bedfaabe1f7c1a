using Assets.Script.Engine;

/// <summary>
/// Mask levels of a creature that takes no options: every mask stays at level 0.
/// </summary>
public class NullMaskCondition : IMaskCondition
{
	public byte GetLevel(byte maskIndex)
	{
		return 0;
	}

	public void ChangeLevel(byte maskIndex, byte level)
	{
	}

	public void ResetLevel(byte maskIndex)
	{
	}

	public void ResetAllLevels()
	{
	}
}
