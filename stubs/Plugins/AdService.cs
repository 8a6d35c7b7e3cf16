// Stand-in for the ad service plugin (offer wall and interstitials): no ad service is reached here.
// It shows on the screen what it was set up with and what it was asked to open.
using System;

namespace ADA.Unity
{
	public static class AdService
	{
		static string setup;

		public static void SetupInSandboxMode(int siteId, string siteKey) {
			setup = "sandbox, site " + siteId + ", key " + siteKey;
			Console.WriteLine("ad service: set up (" + setup + ")");
		}

		public static void openOfferWall(int mediaId, string identifier) {
			Console.WriteLine("ad service: " + (setup == null ? "not set up, " : "") + "offer wall for media " + mediaId + ", user " + identifier);
		}

		public static void openInterstitial(int mediaId) {
			Console.WriteLine("ad service: " + (setup == null ? "not set up, " : "") + "interstitial for media " + mediaId);
		}
	}
}
