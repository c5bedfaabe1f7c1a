using System.Collections.Generic;
using Assets.Script.Engine;

/// <summary>
/// A creature's mask levels: which level of each masked hit or deal is in use. Every mask starts at
/// level 0; options raise a mask (ChangeLevel) while they are on and put it back (ResetLevel).
/// </summary>
public class MaskCondition : IMaskCondition
{
	private readonly Dictionary<byte, byte> m_levels = new Dictionary<byte, byte>();

	public byte GetLevel(byte maskIndex)
	{
		byte level;
		return m_levels.TryGetValue(maskIndex, out level) ? level : (byte)0;
	}

	public void ChangeLevel(byte maskIndex, byte level)
	{
		m_levels[maskIndex] = level;
	}

	public void ResetLevel(byte maskIndex)
	{
		m_levels.Remove(maskIndex);
	}

	public void ResetAllLevels()
	{
		m_levels.Clear();
	}
}
