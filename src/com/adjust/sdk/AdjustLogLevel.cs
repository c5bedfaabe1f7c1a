/*
 * SDK log levels from Verbose 1 to Suppress 7; the default 0 is unnamed.
 */
namespace com.adjust.sdk
{
	public enum AdjustLogLevel
	{
		Verbose = 1,
		Debug,
		Info,
		Warn,
		Error,
		Assert,
		Suppress
	}
}
