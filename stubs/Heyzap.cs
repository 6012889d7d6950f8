// Stand-in for the Heyzap ads SDK: an ad is always ready and plays at once, reporting each
// state to the display listener as the SDK would.
using System;

public class HeyzapAds
{
	public const int FLAG_NO_OPTIONS = 0;

	public static void start(string publisherId, int options) { }

	internal static void Play(Action<string, string> listener, string kind, string tag, bool incentivized)
	{
		Console.WriteLine("ad: " + kind + " '" + tag + "' plays");
		foreach (string state in new[] { "show", "audio_starting", "audio_finished", incentivized ? "incentivized_result_complete" : null, "hide" })
			if (state != null && listener != null) listener(state, tag);
	}
}

public class HZInterstitialAd
{
	public delegate void AdDisplayListener(string state, string tag);

	public static AdDisplayListener displayListener { get; private set; }

	public static void setDisplayListener(AdDisplayListener listener) { displayListener = listener; }

	public static void show(string tag)
	{
		HeyzapAds.Play(displayListener == null ? null : new Action<string, string>(displayListener), "interstitial", tag, false);
	}
}

public class HZIncentivizedAd
{
	public delegate void AdDisplayListener(string state, string tag);

	public static AdDisplayListener displayListener { get; private set; }

	public static void setDisplayListener(AdDisplayListener listener) { displayListener = listener; }

	public static bool isAvailable(string tag) { return true; }

	public static void show(string tag)
	{
		HeyzapAds.Play(displayListener == null ? null : new Action<string, string>(displayListener), "rewarded video", tag, true);
	}
}
