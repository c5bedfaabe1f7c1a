// Stands in for the adjust SDK's AdjustConfig: the settings that Adjust.start is given.
using System;

namespace com.adjust.sdk
{
	/// <summary>
	/// Holds the settings passed in. Its fields are internal, so only code in the same assembly can
	/// read them.
	/// </summary>
	public class AdjustConfig
	{
		internal string appToken;
		internal AdjustEnvironment environment;
		internal bool allowSuppressLogLevel;
		/// <summary>
		/// Stays Info unless setLogLevel is called; the constructor does not touch it.
		/// </summary>
		internal AdjustLogLevel logLevel = AdjustLogLevel.Info;
		/// <summary>
		/// Null until setLogDelegate is called.
		/// </summary>
		internal Action<string> logDelegate;

		public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
		{
			this.appToken = appToken;
			this.environment = environment;
			this.allowSuppressLogLevel = allowSuppressLogLevel;
		}

		public void setLogLevel(AdjustLogLevel logLevel)
		{
			this.logLevel = logLevel;
		}

		public void setLogDelegate(Action<string> logDelegate)
		{
			this.logDelegate = logDelegate;
		}
	}
}
