// Stand-in for the Heyzap ads SDK: an ad is always ready and plays at once, reporting each
// state to the display listener as the SDK would.
using System;

public class HeyzapAds
{
	public const int FLAG_NO_OPTIONS = 0;

	public delegate void AdDisplayListener(string state, string tag);

	public static void start(string publisherId, int options) { }

	internal static void Play(AdDisplayListener listener, string kind, string tag, bool incentivized)
	{
		Console.WriteLine("ad: " + kind + " '" + tag + "' plays");
		foreach (string state in new[] { "show", "audio_starting", "audio_finished", incentivized ? "incentivized_result_complete" : null, "hide" })
			if (state != null && listener != null) listener(state, tag);
	}
}

public class HZInterstitialAd
{
	public static HeyzapAds.AdDisplayListener displayListener { get; private set; }

	public static void setDisplayListener(HeyzapAds.AdDisplayListener listener) { displayListener = listener; }

	public static void show(string tag) { HeyzapAds.Play(displayListener, "interstitial", tag, false); }
}

public class HZIncentivizedAd
{
	public static HeyzapAds.AdDisplayListener displayListener { get; private set; }

	public static void setDisplayListener(HeyzapAds.AdDisplayListener listener) { displayListener = listener; }

	/// <summary>
	/// Always true in this stub, unlike the Heyzap SDK, which reports whether an incentivized ad
	/// has been fetched and is ready.
	/// </summary>
	public static bool isAvailable(string tag) { return true; }

	public static void show(string tag) { HeyzapAds.Play(displayListener, "rewarded video", tag, true); }
}
