using Assets.Script.Engine;

/// <summary>
/// Groupings of buff attributes.
/// </summary>
public static class BuffAttributeHelper
{
	/// <summary>
	/// Cold (Frost) and ice (Freezing) are both ice attributes, which buff masks treat as one.
	/// </summary>
	public static bool IsIceAttribute(BuffAttribute buffAttribute)
	{
		return buffAttribute == BuffAttribute.Frost || buffAttribute == BuffAttribute.Freezing;
	}
}
