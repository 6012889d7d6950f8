/*
 * Loads the settings, shop, tutorial and main menu scenes and checks what their buttons, labels,
 * fades and backgrounds do. Calls to outside services are checked through the text that the fake
 * services print, which the base class collects as Output. Android is chosen wherever a service
 * has to be there, such as the leaderboard or the store.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void TheSoundButtonFlipsTheOptionTheIconAndTheMuteAndTheOptionIsSaved()
	{
		Host host = Scene("Configuration");
		UISprite icon = GameObject.Find("Icon").GetComponent<UISprite>();
		// The tap swaps the icon from on to off and pauses the AudioListener.
		Assert.Equal("icono-sonido-on", icon.spriteName);
		host.Execute("tap SoundButton");
		Assert.Equal("icono-sonido-off", icon.spriteName);
		Assert.True(AudioListener.pause);

		host.Execute("quit");
		// Quitting writes the preferences file with the sound option set to 0.
		Assert.Contains("SoundOption=0", File.ReadAllText(PlayerPrefs.path));
	}

	[Fact]
	public void SettingsBackDisablesTheButtonsAndFadesOutToMainMenu()
	{
		Host host = Scene("Configuration");
		host.Execute("tap BackButton");
		// The buttons are disabled at once, so a second tap during the fade does nothing.
		Assert.False(GameObject.Find("RateButton").collider.enabled);
		host.Execute("wait 0.3");
		// Three tenths of a second in, the fade is partway, with alpha between 0.5 and 0.8; by 0.6
		// seconds the main menu's plane picker is loaded.
		Assert.InRange(GameObject.Find("SceneFade").GetComponent<UISprite>().alpha, 0.5f, 0.8f);
		host.Execute("wait 0.3");
		Assert.NotNull(GameObject.Find("PlanePicker"));
	}

	[Fact]
	public void TheLeaderboardOpensAtOnceForASignedInPlayer()
	{
		// Boot signs in on Android with no earlier attempts, so the board opens without a dialog.
		Scene("Configuration", RuntimePlatform.Android).Execute("tap LeaderboardButton");
		Assert.Contains("Google Play: leaderboard", Output);
		Assert.DoesNotContain("dialog", Output);
	}

	[Fact]
	public void ASignedOutPlayerSignsInThroughTheDialogAndThenSeesTheBoard()
	{
		// After three attempts, boot no longer signs in, so the player starts signed out.
		Prefs.PlayerConnectionAttemps = 3;
		Host host = Scene("Configuration", RuntimePlatform.Android);
		host.Execute("tap LeaderboardButton");
		Assert.Contains("dialog \"Leaderboard\"", Output);
		Assert.DoesNotContain("Google Play: leaderboard", Output);
		// Answering yes signs the player in, and the board then opens.
		host.Execute("answer yes");
		Assert.Contains("Google Play: leaderboard", Output);
	}

	[Fact]
	public void ContactMailsTheFeedbackAddressAndRateAsksForARating()
	{
		Host host = Scene("Configuration");
		host.Execute("tap ContactButton");
		host.Execute("tap RateButton");
		// Both buttons only print what they would do.
		Assert.Contains("mail to feedback@game-studio.example", Output);
		Assert.Contains("please rate this app", Output);
	}

	[Fact]
	public void TheShopShowsPacksBuyPricesAndTheBalanceAndABuyFailsUnpaid()
	{
		Prefs.Coins = 250;
		Host host = Scene("Coins", RuntimePlatform.Android);
		// Pack sizes are fixed, and the prices read BUY until the store has loaded its own.
		Assert.Equal("1500 3000 7500", Labels("QuantitySmallCoins", "QuantityMediumCoins", "QuantityBigCoins"));
		Assert.Equal("BUY BUY BUY", Labels("PriceSmallCoins", "PriceMediumCoins", "PriceBigCoins"));
		Assert.Equal("250", Labels("Coins"));
		host.Execute("tap BuyCoinsBig");
		// With no paid store open, the purchase fails and prints the failure message.
		Assert.Contains("message \"Purchase Failed\"", Output);

		Prefs.Coins = 300;
		// OnBoughtItem makes the balance label read the preferences again.
		host.Execute("post OnBoughtItem");
		Assert.Equal("300", Labels("Coins"));
	}

	[Fact]
	public void ShopPricesComeFromTheStoreOnceItIsConnectedAndLoaded()
	{
		// The paid store is opened before the scene loads, so every price label shows the store's
		// price.
		SA_Singleton<AndroidInAppPurchaseManager>.instance.OpenPaidStore("$0.99");
		Scene("Coins", RuntimePlatform.Android);
		Assert.Equal("$0.99 $0.99 $0.99", Labels("PriceSmallCoins", "PriceMediumCoins", "PriceBigCoins"));
	}

	[Fact]
	public void ShopBackFadesOutToTheSceneThatOpenedIt()
	{
		Host host = Scene("Coins");
		host.Execute("tap BackButton");
		// Six tenths of a second is long enough for the fade out and the load.
		host.Execute("wait 0.6");
		Assert.NotNull(GameObject.Find("PlanePicker"));
	}

	[Fact]
	public void ThePickerShowsPlayOnBoughtPlanesAndDisablesUnlockAllOnceBought()
	{
		// A host made with no load command stays on the main menu.
		Host host = new Host(RuntimePlatform.LinuxPlayer);
		string[] planes = { "Plane1", "Plane2", "Plane3", "Plane4" };
		Assert.Equal(new[] { "", "icono-play", "", "" }, planes.Select(name => GameObject.Find(name).GetComponent<UISprite>().spriteName));

		// Buying the third and fourth planes gives them the play icon, and the unlock-all purchase
		// disables its button and fades its label to alpha 0.3.
		Prefs.ThirdPlanePurchased = Prefs.FourthPlanePurchased = Prefs.UnlockAllPurchased = 1;
		host.Execute("post OnBoughtItem");
		Assert.Equal(new[] { "", "icono-play", "icono-play", "icono-play" }, planes.Select(name => GameObject.Find(name).GetComponent<UISprite>().spriteName));
		Assert.False(GameObject.Find("UnlockAll").GetComponent<UIButton>().isEnabled);
		Assert.Equal(0.3f, GameObject.Find("UnlockAllLabel").GetComponent<UILabel>().color.a);
	}

	[Fact]
	public void ATapAnywhereInTheTutorialMarksItShownAndLoadsGamePlay()
	{
		Host host = Scene("HowToPlay");
		AudioSource click = GameObject.Find("HowToPlay").GetComponent<AudioSource>();
		// One tap plays the click, marks the tutorial as shown, drops the generic tap handler and
		// loads GamePlay with its plane.
		host.Execute("tap anywhere");
		Assert.True(click.isPlaying);
		Assert.True(Prefs.TutorialShowedToPlayer);
		Assert.Null(UICamera.genericEventHandler);
		Assert.NotNull(GameObject.Find("Player"));
	}

	/// <summary>
	/// 640x1136 gets the 1136 background at half size, 320x568; sizes with no row of their own,
	/// such as 720x1280, get the iPad X2 texture at 0x0.
	/// </summary>
	[Theory]
	[InlineData(640, 1136, "Background1136", "320x568")]
	[InlineData(960, 640, "Background960", "320x480")]
	[InlineData(768, 1024, "BackgroundIpad", "768x1024")]
	[InlineData(1536, 2048, "BackgroundIpadX2", "768x1024")]
	[InlineData(720, 1280, "BackgroundIpadX2", "0x0")]
	public void TheBackgroundMatchesTheDeviceAndItsPixelSize(int width, int height, string texture, string shown)
	{
		Screen.width = width;
		Screen.height = height;
		Scene("GamePlay");
		UITexture background = GameObject.Find("Background").GetComponent<UITexture>();
		Assert.Equal(texture, background.mainTexture.name);
		Assert.Equal(shown, background.width + "x" + background.height);
	}
}
