// Stand-in for the Upsight SDK: no content is served here, so every content request fails and
// the badge count is 0.
using System;
using System.Collections.Generic;

public class Upsight
{
	/// <summary>
	/// Empty here: the arguments are ignored and nothing needs to run before the other calls.
	/// </summary>
	public static void init(string appToken, string appSecret, string gcmProjectNumber) { }

	public static void requestAppOpen() { }

	public static void sendContentRequest(string placementID, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, object> dimensions)
	{
		Console.WriteLine("Upsight: no content for '" + placementID + "'");
		UpsightManager.ContentRequestFailed(placementID, "no content available");
	}

	public static void getContentBadgeNumber(string placementID)
	{
		UpsightManager.BadgeCountRequestSucceeded(0);
	}
}

public class UpsightManager
{
	public static event Action<int> badgeCountRequestSucceededEvent;
	public static event Action<string> badgeCountRequestFailedEvent;
	public static event Action<string, string> contentRequestFailedEvent;
	public static event Action<string, string> contentDismissedEvent;

	internal static void ContentRequestFailed(string placement, string error)
	{
		if (contentRequestFailedEvent != null) contentRequestFailedEvent(placement, error);
	}

	internal static void BadgeCountRequestSucceeded(int badgeCount)
	{
		if (badgeCountRequestSucceededEvent != null) badgeCountRequestSucceededEvent(badgeCount);
	}
}
