// Stands in for the adjust SDK's AdjustAttribution: the attribution that IAdjust.getAttribution answers.
namespace com.adjust.sdk
{
	public class AdjustAttribution
	{
	}
}
