// Stand-in for the Heyzap ads SDK (namespace Heyzap): there is no ad network, so no ad is available unless a test
// supplies one with HZInterstitialAd.StandInSupplyAd().
namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		internal static bool s_started;

		public static void Start(string publisherId, int options) { s_started = true; }
	}

	public static class HZInterstitialAd
	{
		/// <summary>Ad state callback: "show", "hide", "failed", "available", "fetch_failed", "audio_starting", "audio_finished".</summary>
		public delegate void AdDisplayListener(string state, string tag);

		const string DEFAULT_TAG = "default";

		static AdDisplayListener s_listener;
		static bool s_adReady;

		public static void SetDisplayListener(AdDisplayListener listener) { s_listener = listener; }

		public static bool IsAvailable() { return s_adReady; }
		public static bool IsAvailable(string tag) { return s_adReady; }

		/// <summary>Answers "available" when an ad is held, else "fetch_failed".</summary>
		public static void Fetch() { Fetch(DEFAULT_TAG); }
		public static void Fetch(string tag) { Notify(s_adReady ? "available" : "fetch_failed", tag); }

		/// <summary>With an ad: "show", then "hide", and the ad is used up. Without one: "failed".</summary>
		public static void Show() { Show(DEFAULT_TAG); }
		public static void Show(string tag)
		{
			if (!s_adReady)
			{
				Notify("failed", tag);
				return;
			}
			s_adReady = false;
			Notify("show", tag);
			Notify("hide", tag);
		}

		/// <summary>Test hook only: one ad becomes available (the listener hears "available").</summary>
		public static void StandInSupplyAd()
		{
			s_adReady = true;
			Notify("available", DEFAULT_TAG);
		}

		/// <summary>Engine reset: a supplied ad is dropped (the listener is kept, as the scripts register it once per process).</summary>
		internal static void Reset() { s_adReady = false; }

		static void Notify(string state, string tag)
		{
			if (s_listener != null) s_listener(state, tag);
		}
	}
}
