/*
 * SDK environment choice: Sandbox 0, which is the default, or Production 1.
 */
namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox,
		Production
	}
}
