/*
 * SDK bridge contract: start with a config, track events, toggle enabled and offline modes,
 * forward pause and resume, and read identifiers. getGoogleAdId passes its result to a callback
 * instead of returning it.
 */
using System;

namespace com.adjust.sdk
{
	public interface IAdjust
	{
		bool isEnabled();

		string getAdid();

		AdjustAttribution getAttribution();

		void onPause();

		void onResume();

		void sendFirstPackages();

		void setEnabled(bool enabled);

		void setOfflineMode(bool enabled);

		void setDeviceToken(string deviceToken);

		void start(AdjustConfig adjustConfig);

		void trackEvent(AdjustEvent adjustEvent);

		string getIdfa();

		void setReferrer(string referrer);

		void getGoogleAdId(Action<string> onDeviceIdsRead);
	}
}
