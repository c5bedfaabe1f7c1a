// Stands in for the adjust SDK's Adjust: analytics here send nothing, each call only writes a log line.
using UnityEngine;

namespace com.adjust.sdk
{
	public class Adjust
	{
		private static AdjustConfig s_config;

		public static void start(AdjustConfig adjustConfig)
		{
			s_config = adjustConfig;
			Log(string.Format("started for app {0} ({1}); events are not sent", adjustConfig.appToken, adjustConfig.environment));
		}

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			if (s_config == null)
			{
				Debug.LogWarning("Adjust: event " + adjustEvent.eventToken + " tracked before start");
				return;
			}

			if (adjustEvent.currency != null)
			{
				Log(string.Format("event {0} with revenue {1} {2} (transaction {3}) not sent", adjustEvent.eventToken, adjustEvent.revenue, adjustEvent.currency, adjustEvent.transactionId));
			}
			else
			{
				Log("event " + adjustEvent.eventToken + " not sent");
			}
		}

		/// <summary>
		/// Writes through the configured log delegate too; the Suppress level silences both.
		/// </summary>
		private static void Log(string message)
		{
			if (s_config.allowSuppressLogLevel && s_config.logLevel == AdjustLogLevel.Suppress)
			{
				return;
			}

			Debug.Log("Adjust: " + message);
			if (s_config.logDelegate != null)
			{
				s_config.logDelegate(message);
			}
		}
	}
}
