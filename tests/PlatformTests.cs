/*
 * Boots on Android or desktop and checks sign-in, ads, local notifications, purchases, the
 * leaderboard and sound, through the text that the fake services print and the preferences they
 * change. Store returns the shared purchase manager, which tests set up before boot or drive after
 * it. Scheduled counts how many times the scheduling line appears in Output.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlatformTests : GameTest
{
	private static AndroidInAppPurchaseManager Store { get { return SA_Singleton<AndroidInAppPurchaseManager>.instance; } }

	private int Scheduled { get { return Regex.Matches(Output, "notification scheduled").Count; } }

	[Fact]
	public void BootOnAndroidSignsInFallsBackToAnInterstitialKeepsTheBadgeAndLoadsMainMenu()
	{
		Prefs.Badge = 5;
		var badge = Posted(NotificationType.OnBadgeUpdate);
		new Host(RuntimePlatform.Android);

		// Boot on Android signs in, counts the attempt, turns on immersive mode and cancels
		// pending notifications.
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		Assert.Equal(1, Prefs.PlayerConnectionAttemps);
		Assert.True(SA_Singleton<ImmersiveMode>.instance.isOn);
		Assert.Contains("notifications cancelled", Output);
		// When the cross promotion has no content, the main-menu interstitial plays next.
		Assert.Contains("Upsight: no content for 'cross'\nad: interstitial 'main-menu' plays", Output);
		// The saved badge of 5 is reset to 0 and posted once.
		Assert.Equal(0, Prefs.Badge);
		Assert.Single(badge);
		Assert.NotNull(GameObject.Find("PlanePicker"));
	}

	[Fact]
	public void BootStopsSigningInAfterThreeTriesAndShowsNoAdOnceNoAdsIsBought()
	{
		Prefs.PlayerConnectionAttemps = 3;
		Prefs.NoAdsPurchased = 1;
		new Host(RuntimePlatform.Android);

		// After three attempts, boot neither signs in nor counts another attempt, and owning
		// no-ads shows no ad at all.
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);
		Assert.Equal(3, Prefs.PlayerConnectionAttemps);
		Assert.DoesNotContain("ad:", Output);
	}

	[Fact]
	public void BootOnADesktopTouchesNoServiceButAppliesTheSoundOption()
	{
		Prefs.SoundOption = 0;
		new Host(RuntimePlatform.LinuxPlayer);

		// On desktop the store, sign-in and notification singletons are destroyed, but the saved
		// sound option still mutes the audio.
		Assert.True(SA_Singleton<GooglePlayConnection>.IsDestroyed);
		Assert.True(SA_Singleton<AndroidInAppPurchaseManager>.IsDestroyed);
		Assert.True(SA_Singleton<AndroidNotificationManager>.IsDestroyed);
		Assert.True(AudioListener.pause);
		Assert.NotNull(GameObject.Find("PlanePicker"));
	}

	[Fact]
	public void PauseSavesAndSchedulesTheSevenNotificationsResumeCancelsThemAndQuitSaves()
	{
		Host host = new Host(RuntimePlatform.Android);
		Prefs.Coins = 5;
		host.Execute("pause");
		Assert.Contains("Coins=5", File.ReadAllText(PlayerPrefs.path));
		// Pausing saves the preferences and schedules seven notifications, which resuming cancels.
		Assert.Equal(7, Scheduled);

		Prefs.SoundOption = 0;
		host.Execute("resume");
		Assert.Contains("notifications cancelled: 7", Output);
		Assert.True(AudioListener.pause);

		Prefs.Coins = 6;
		host.Execute("quit");
		Assert.Contains("Coins=6", File.ReadAllText(PlayerPrefs.path));
	}

	[Fact]
	public void TheBackButtonAsksToQuitAndQuitsOnYesOnly()
	{
		Host host = new Host(RuntimePlatform.Android);
		host.Execute("key escape");
		Assert.Contains("dialog \"Quit\"", Output);
		// Execute returns true while the app keeps running: "no" keeps it and schedules nothing,
		// while "yes" quits and schedules the seven, as a pause does.
		Assert.True(host.Execute("answer no"));
		Assert.Equal(0, Scheduled);

		host.Execute("key escape");
		Assert.False(host.Execute("answer yes"));
		Assert.Equal(7, Scheduled);
	}

	[Fact]
	public void PurchasesFailUnpaidAndBehindAPaidStoreUnlockAndCreditCoins()
	{
		new Host(RuntimePlatform.Android);
		var bought = Posted(NotificationType.OnBoughtItem);
		Store.purchase(AppEventHandler.UnlockAllProductId);
		Assert.Contains("message \"Purchase Failed\": In App Purchases are not enabled on this device.", Output);
		Assert.Equal(0, Prefs.UnlockAllPurchased);

		Store.OpenPaidStore("$0.99");
		Store.purchase(AppEventHandler.UnlockAllProductId);
		// Buying unlock all also sets the third and fourth planes.
		Assert.Equal(1, Prefs.ThirdPlanePurchased);
		Assert.Equal(1, Prefs.FourthPlanePurchased);
		Prefs.UnlockAllPurchased = Prefs.ThirdPlanePurchased = Prefs.FourthPlanePurchased = 0;
		Store.purchase(AppEventHandler.ThirdPlaneProductId);
		Assert.Equal(0, Prefs.UnlockAllPurchased);
		Store.purchase(AppEventHandler.FourthPlaneProductId);
		// With the flags cleared, the third plane alone does not set unlock all, but the fourth
		// plane completes it.
		Assert.Equal(1, Prefs.UnlockAllPurchased);

		Store.purchase(AppEventHandler.NoAdsProductId);
		Assert.Equal(1, Prefs.NoAdsPurchased);
		Store.purchase(AppEventHandler.PileOfCoins);
		Assert.Equal(3000, Prefs.Coins);
		// The coin pack adds 3000 and is consumed, so the store no longer counts it as owned.
		Assert.False(Store.inventory.IsProductPurchased(AppEventHandler.PileOfCoins));
		// Five purchases went through: unlock all, the third and fourth planes, no-ads and the
		// coin pack.
		Assert.Equal(5, bought.Count);
	}

	[Fact]
	public void TheStoreCheckUnlocksWhatIsOwnedConsumesCoinPacksAndTakesBackTheRest()
	{
		Prefs.NoAdsPurchased = 1;
		Store.OpenPaidStore("$1.99", AppEventHandler.ThirdPlaneProductId, AppEventHandler.StackOfCoins);
		new Host(RuntimePlatform.Android);

		Assert.Equal(1, Prefs.ThirdPlanePurchased);
		Assert.Equal(0, Prefs.FourthPlanePurchased);
		// The owned third plane is unlocked, the owned stack of coins is consumed for 1500, and
		// no-ads, not owned in the store, is cleared.
		Assert.Equal(1500, Prefs.Coins);
		Assert.Equal(0, Prefs.NoAdsPurchased);
	}

	[Fact]
	public void SignInSubmitsTheHighScoreUnlocksItsAchievementsAndShowsAnAskedForBoard()
	{
		Prefs.HighScore = 1200;
		Prefs.ShouldShowLeaderboard = true;
		new Host(RuntimePlatform.Android);

		// Signing in submits the high score of 1200, which earns the first lieutenant achievement
		// but not captain.
		Assert.Equal(1200, SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(AppEventHandler.LeaderboardId).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score);
		Assert.Contains("achievement unlocked: achievement_first_lieutenant", Output);
		Assert.DoesNotContain("achievement_captain", Output);
		Assert.Contains("Google Play: leaderboard", Output);
		// The board that was asked for opens, and its flag is cleared.
		Assert.False(Prefs.ShouldShowLeaderboard);
	}

	[Fact]
	public void AHigherScoreOnTheBoardBecomesTheHighScoreAndSignOutClearsTheFlags()
	{
		SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(AppEventHandler.LeaderboardId, 3000);
		var loaded = Posted(NotificationType.OnScoreLoaded);
		new Host(RuntimePlatform.Android);
		// The board's 3000 is higher than the local high score of 0, so it replaces it, and
		// OnScoreLoaded is posted once.
		Assert.Equal(3000, Prefs.HighScore);
		Assert.Single(loaded);
		Assert.True(AppEventHandler.IsPlayerGameCenterAuthenticated());

		SA_Singleton<GooglePlayConnection>.instance.dispatch("player_disconnected");
		// Signing out resets the attempt count and the signed-in check.
		Assert.Equal(0, Prefs.PlayerConnectionAttemps);
		Assert.False(AppEventHandler.IsPlayerGameCenterAuthenticated());
	}

	[Fact]
	public void TheInterstitialMutesTheSoundWhileItPlays()
	{
		new Host(RuntimePlatform.Android);
		HeyzapAds.AdDisplayListener app = HZInterstitialAd.displayListener;
		string heard = "";
		// The wrapper runs the app's listener first, then records whether audio is paused, so each
		// entry shows the state that the app's listener left.
		HZInterstitialAd.setDisplayListener((state, tag) => {
			app(state, tag);
			heard += state + "=" + AudioListener.pause + " ";
		});
		HZInterstitialAd.show("main-menu");
		// The sound is muted only between the audio start and the audio finish.
		Assert.Equal("show=False audio_starting=True audio_finished=False hide=False ", heard);
	}

	[Fact]
	public void PlayAgainOnAndroidPlaysTheRewardedVideoWithTimeStopped()
	{
		Host host = new Host(RuntimePlatform.Android);
		host.Execute("load GamePlay");
		var shown = Posted(NotificationType.OnVideoShown);
		float scale = -1;
		// Reads the time scale at the moment the video notification is posted, while the video is
		// playing.
		NotificationCenter.defaultCenter.addListener(note => scale = Time.timeScale, NotificationType.OnVideoShown);
		host.Execute("tap PlayAgain");
		Assert.True(((BoolNotification)Assert.Single(shown)).varBool);
		Assert.Equal(0, scale);
		Assert.Equal(1, Time.timeScale);

		// A failed video posts false.
		HZIncentivizedAd.displayListener("failed", "continue-free");
		Assert.False(((BoolNotification)shown.Last()).varBool);
	}
}
