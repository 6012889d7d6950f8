/*
 * Bootstrap component that, on Android or iPhone, sets up Google Play sign-in and the leaderboard,
 * ad and promotion callbacks, local reminder notifications and Android in-app billing, then loads
 * the MainMenu scene. Connection and purchase state lives in SingletonPlayerPref. The handlers
 * change it and post NotificationCenter messages so other screens can refresh. Billing runs as a
 * chain: loadStore, then the setup-finished callback requests product details, and that callback
 * reconciles owned inventory with the stored flags in UpdateStoreData. Coin packs are granted only
 * after a consume succeeds. Planes, no-ads and unlock-all are granted directly by UnlockProducts
 * and revoked by RefundProducts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AppEventHandler : MonoBehaviour
{
	public const string LeaderboardId = "YOUR_LEADERBOARD_ID";
	public const string GAME_NAME = "Sky Survival - Aerial Warfare";
	
	/// <summary>
	/// Non-consumable products; UnlockProducts sets a SingletonPlayerPref flag to 1 for each of
	/// these, and RefundProducts sets it back to 0.
	/// </summary>
	public const string ThirdPlaneProductId = "com.sysalio.skysurvival.macchic200";
	public const string FourthPlaneProductId = "com.sysalio.skysurvival.dewoitined520";
	public const string UnlockAllProductId = "com.sysalio.skysurvival.unlockall";
	public const string NoAdsProductId = "com.sysalio.skysurvival.noads";

	/// <summary>
	/// Consumable coin packs; once a consume succeeds, UnlockProducts adds 1500, 3000 or 7500 coins
	/// for these three, in this order.
	/// </summary>
	public const string StackOfCoins = "com.sysalio.skysurvival.stackofcoins";
	public const string PileOfCoins = "com.sysalio.skysurvival.pileofcoins";
	public const string VaultOfCoins = "com.sysalio.skysurvival.vaultofcoins";
	
	private static bool playerAuth;
	private bool firstAppLauch;
	private const String androidAppToken = "YOUR_UPSIGHT_APP_TOKEN";
	private const String androidAppSecret = "YOUR_UPSIGHT_APP_SECRET";
	
	private bool isiOSorAndroid;
	private bool isAppDidBecomeActive;
	/// <summary>
	/// Each notification object is created on first use and then reused for every later post of its
	/// type.
	/// </summary>
	private Notification message;
	private Notification badgeMessage;
	private Notification scoreMessage;
	/// <summary>
	/// Created in Start before the incentivized ad listener is registered; that listener sets its
	/// flag and posts this same instance.
	/// </summary>
	private BoolNotification videoMessage;
	
	private static Dictionary<string,int> iq;
	private static Dictionary<string,int> ir;
	
	/// <summary>
	/// Index-matched with AchievementPoints: the achievement at index i is unlocked when the high
	/// score is at least AchievementPoints[i].
	/// </summary>
	public static readonly string[] Achievements = new string[] {
		"achievement_second_lieutenant",
		"achievement_first_lieutenant",
		"achievement_captain",
		"achievement_major",
		"achievement_general"};
		
	/// <summary>
	/// Delays in seconds, paired by index with NotificationsText; both arrays hold seven entries,
	/// so each scheduling pass queues seven reminders.
	/// </summary>
	private readonly int[] NotificationsTime = new int[] {
		172800, //48h
		432000, //5days
		604800, //7days
		1296000, //15days
		2074000, //24days
		2592000, //30 days
		5184000 //60 days
	};
	
	
	private readonly string[] NotificationsText = new string[] {
		"This is crazy! What is going on?",
		"What?! Someone just beat your high score!",
		"WOOOW! There is some heavy competition, Can you handle it?!",
		"OMG! How did you do that?! Show me your skills!",
		"How is this possible?! Check out!",
		"Hey! Its time to play!",
		"OMG?! Someone just beat your high score!"
	};
	
	public static readonly int[] AchievementPoints = new int[]{600, 1000, 1500, 2000, 2500};
	/// <summary>
	/// Number of launches that may try a Google Play connection while no connection has been
	/// recorded.
	/// </summary>
	private static int MaxConnectionAttemps = 3;
	
	/// <summary>
	/// Runs once. The platform check comes first because every SDK call below is guarded by
	/// isiOSorAndroid, and ShowPromotion checks it too.
	/// </summary>
	void Start()
	{
		FirstAppLaunch = true;
		
		videoMessage = new BoolNotification(NotificationType.OnVideoShown, false);
		
		Application.targetFrameRate = 60;
		
		isiOSorAndroid = (Application.platform == RuntimePlatform.Android || 
			Application.platform == RuntimePlatform.IPhonePlayer);
		
		if (isiOSorAndroid)
		{
			//Google play connection
			SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode ();
			SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", new UnionAssets.FLE.EventHandlerFunction(OnPlayerConnected));
			SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_disconnected", new UnionAssets.FLE.EventHandlerFunction(OnPlayerDisconnected));
			SA_Singleton<GooglePlayManager>.instance.addEventListener("score_request_received", new UnionAssets.FLE.DataEventHandlerFunction(OnScoreReceived));
	
			
			// Handles a connection that is already up right away, instead of waiting for the
			// player_connected event.
			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				OnPlayerConnected();
			}
			
			// A recorded connection always retries. Otherwise the counter limits attempts: with
			// counts 0, 1 and 2 a connect call is made, and from 3 on none is made until
			// OnPlayerDisconnected resets the counter.
			if(SingletonPlayerPref.Instance.PlayerConnected == 1 || SingletonPlayerPref.Instance.PlayerConnectionAttemps < MaxConnectionAttemps) {
				SingletonPlayerPref.Instance.PlayerConnectionAttemps ++;
				SA_Singleton<GooglePlayConnection>.instance.connect ();
			}
			
			// Reminders queued when the app was paused or quit are dropped once it runs again.
			SA_Singleton<AndroidNotificationManager>.instance.CancelAllLocalNotifications();
			
			//Heyzap
			HeyzapAds.start ("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS); //setup your publisher ID here
			// These listeners drive audio pausing, game time and video reward results while ads
			// are shown.
			HZInterstitialAd.setDisplayListener (InterstitialAdDisplayListener);
			HZIncentivizedAd.setDisplayListener (IncentivizedAdDisplayListener);

			//Upsight
			Upsight.init (androidAppToken, androidAppSecret, null);
			// Unsubscribed in OnDisable, so the handlers stop receiving events while this
			// component is disabled.
			UpsightManager.badgeCountRequestSucceededEvent += badgeCountRequestSucceededEvent;
		    UpsightManager.badgeCountRequestFailedEvent += badgeCountRequestFailedEvent;
		    UpsightManager.contentRequestFailedEvent += contentRequestFailedEvent;
		    UpsightManager.contentDismissedEvent += contentDismissedEvent;
			Upsight.requestAppOpen(); 
 			// The badge count comes back in badgeCountRequestSucceededEvent.
 			Upsight.getContentBadgeNumber("more_games");
	
			//In App Purchases
         	SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (ThirdPlaneProductId);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (FourthPlaneProductId);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (UnlockAllProductId);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (NoAdsProductId);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (StackOfCoins);
         	SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (PileOfCoins);
        	SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(VaultOfCoins);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_purchased", new UnionAssets.FLE.DataEventHandlerFunction(OnProductPurchased));
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_consumed", new UnionAssets.FLE.DataEventHandlerFunction(OnProductConsumed));
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", new UnionAssets.FLE.DataEventHandlerFunction(OnBillingConnected));
			SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
		}
		
		ShowPromotion ();

		SetAudioConfig();
		
		// Keeps this object and its handlers alive across the switch to MainMenu and later scene
		// loads.
		DontDestroyOnLoad(gameObject);
		Application.LoadLevel("MainMenu");
	}
	
	void OnDestroy() {
		if(isiOSorAndroid) {
			// Skips any singleton already reported as destroyed, so teardown does not touch it.
			if (!SA_Singleton<GooglePlayConnection>.IsDestroyed) {
				SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_connected", new UnionAssets.FLE.EventHandlerFunction(OnPlayerConnected));
				SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_disconnected", new UnionAssets.FLE.EventHandlerFunction(OnPlayerDisconnected));
			}
			
			if (!SA_Singleton<GooglePlayManager>.IsDestroyed) {
				SA_Singleton<GooglePlayManager>.instance.removeEventListener("score_request_received", new UnionAssets.FLE.DataEventHandlerFunction(OnScoreReceived));
			}
        }	
	}
	
	void OnDisable() {
		if(isiOSorAndroid) {
			UpsightManager.badgeCountRequestSucceededEvent -= badgeCountRequestSucceededEvent;
		    UpsightManager.badgeCountRequestFailedEvent -= badgeCountRequestFailedEvent;
		    UpsightManager.contentRequestFailedEvent -= contentRequestFailedEvent;
		    UpsightManager.contentDismissedEvent -= contentDismissedEvent;
		}
	}
	
	void OnApplicationQuit() {
		SingletonPlayerPref.Instance.Save ();
		
	}

	/// <summary>
	/// Pausing saves the preferences and queues the seven reminders. Resuming reports an app open,
	/// clears the reminders and reapplies the sound setting.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if (paused) {
			SingletonPlayerPref.Instance.Save ();
			
			if (isiOSorAndroid) {
				for (int i = 0; i < NotificationsTime.Length; i++) {
					SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification (GAME_NAME, NotificationsText [i], NotificationsTime [i]);
				}
			}
		} else {
			if(isiOSorAndroid) {
				Upsight.requestAppOpen(); 
				SA_Singleton<AndroidNotificationManager>.instance.CancelAllLocalNotifications ();
			}
			
			SetAudioConfig();
		}
	}

	void Update () {
		// On Android the back button arrives as Escape; each release opens a quit confirmation
		// dialog.
		if (Input.GetKeyUp(KeyCode.Escape) && isiOSorAndroid)
        {
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				//Action when back button is pressed
				AndroidDialog dialog = AndroidDialog.Create("Quit", "Are you sure you want to quit app?", "Yes", "No");
				dialog.OnComplete += OnQuitDialogComplete;
			}
        }
	}

	/// <summary>
	/// Only a YES answer quits. The seven reminders are queued first, the same way as on pause.
	/// </summary>
	private void OnQuitDialogComplete(AndroidDialogResult result) {
		if (result == AndroidDialogResult.YES) {
			for (int i = 0; i < NotificationsTime.Length; i++) {
					SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification (GAME_NAME, NotificationsText [i], NotificationsTime [i]);
			}
			Application.Quit ();
		}
	}

	/// <summary>
	/// Reads the PlayerConnected flag, which OnPlayerConnected sets to 1 and OnPlayerDisconnected
	/// sets to 0.
	/// </summary>
	public static bool IsPlayerGameCenterAuthenticated()
	{
		return SingletonPlayerPref.Instance.PlayerConnected > 0;
	}

	public bool FirstAppLaunch {
		get {
			return firstAppLauch;
		}
		set {
			firstAppLauch = value;
		}
	}

	/// <summary>
	/// Disables every active BoxCollider on the panel and its children; a null panel does nothing.
	/// </summary>
	public static void DisableAllButtons(GameObject panel)
	{
		if (panel != null) {
			BoxCollider[] colliders = panel.GetComponentsInChildren<BoxCollider> ();
			foreach (BoxCollider col in colliders)
			{
				col.enabled = false;
			}
		}
	}

	/// <summary>
	/// Resetting the attempt counter lets the next launches try to connect again, up to
	/// MaxConnectionAttemps times.
	/// </summary>
	private void OnPlayerDisconnected() {
		SingletonPlayerPref.Instance.PlayerConnected = 0;
		SingletonPlayerPref.Instance.PlayerConnectionAttemps = 0;
	}
	
	private void ShowPromotion ()
	{
		if (isiOSorAndroid) {
			Upsight.sendContentRequest ("cross", false, true, null);
		}
	}

	/// <summary>
	/// When the cross or more_games placement fails and no-ads has not been bought, an interstitial
	/// is shown instead; other placements are ignored.
	/// </summary>
	void contentRequestFailedEvent (string placement, string error)
	{
		if (placement == "cross" && SingletonPlayerPref.Instance.NoAdsPurchased == 0) {
			HZInterstitialAd.show("main-menu");
		} else if (placement == "more_games" && SingletonPlayerPref.Instance.NoAdsPurchased == 0) {
			HZInterstitialAd.show("main-menu");
		} 
	}
	
	/// <summary>
	/// A dismissal caused by missing content shows an interstitial for any placement, including
	/// cross, unless no-ads has been bought.
	/// </summary>
	void contentDismissedEvent (string placement, string dismissType)
	{
		if (placement == "cross" && dismissType == "NoContentTriggeredDismiss" && SingletonPlayerPref.Instance.NoAdsPurchased == 0) {
			HZInterstitialAd.show("main-menu");
		} else if (dismissType == "NoContentTriggeredDismiss" && SingletonPlayerPref.Instance.NoAdsPurchased == 0) {
			HZInterstitialAd.show("main-menu");
		} 
	}
	
	/// <summary>
	/// Stores the count and posts OnBadgeUpdate so listeners can read the new Badge value.
	/// </summary>
	void badgeCountRequestSucceededEvent (int badgeCount)
	{
		if (badgeMessage == null) {
			badgeMessage = new Notification(NotificationType.OnBadgeUpdate);
		}
		SingletonPlayerPref.Instance.Badge = badgeCount;
		NotificationCenter.defaultCenter.postNotification(badgeMessage);
	}
 
	void badgeCountRequestFailedEvent (string error)
	{
		
	}
	
	/// <summary>
	/// A SoundOption above zero unpauses the AudioListener; zero or below pauses it.
	/// </summary>
	private void SetAudioConfig() {
 		bool isSoundOff = SingletonPlayerPref.Instance.SoundOption > 0;
 		AudioListener.pause = !isSoundOff;
	}
	
	/// <summary>
	/// Syncs the leaderboard score with the local high score in both directions. Remote 1200 with
	/// local 900 makes local 1200 and posts OnScoreLoaded, and no submit follows because the two
	/// are now equal. Remote 800 with local 1500 submits 1500.
	/// </summary>
	private void OnScoreReceived(CEvent e) {
		GooglePlayResult res = e.data as GooglePlayResult;
		if(res.isSuccess) {
			GPLeaderBoard loaderboad = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(LeaderboardId);
			if(loaderboad != null) {
				GPScore score  = loaderboad.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
				if(score != null) {
					if((int)score.score > SingletonPlayerPref.Instance.HighScore) {
						SingletonPlayerPref.Instance.HighScore = (int)score.score;
						if (scoreMessage == null) {
							scoreMessage = new Notification(NotificationType.OnScoreLoaded);
						}
						NotificationCenter.defaultCenter.postNotification(scoreMessage);
					}
					
					if(SingletonPlayerPref.Instance.HighScore > 0 && SingletonPlayerPref.Instance.HighScore > (int)score.score) {
						SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(LeaderboardId, SingletonPlayerPref.Instance.HighScore);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A success goes on to OnProcessingPurchasedProduct; a failure may show a message.
	/// </summary>
	private void OnProductPurchased(CEvent e) {
	 BillingResult result = e.data as BillingResult;
        if(result.isSuccess) {
            	OnProcessingPurchasedProduct(result.purchase.SKU); 
       	} else {
        		// Response codes not listed here show no message.
        		if(result.response == 3) {
            		AndroidMessage.Create("Purchase Failed", "In App Purchases are not enabled on this device.");
       			} else if(result.response == 7) {
            		AndroidMessage.Create("Purchase Failed", "There is a purchase of this product in progress. Please connect the device to the network and restart the game.");
        		} else if(result.response == 4 || result.response == 5 || result.response == 6 || result.response == 8) {
            		AndroidMessage.Create("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
        		}
       		}
	}
	
	/// <summary>
	/// Coins are granted here, after the store confirms the consume. The failure messages match the
	/// purchase handler.
	/// </summary>
	private void OnProductConsumed(CEvent e) {
		BillingResult result = e.data as BillingResult;
        if(result.isSuccess) {
                OnProcessingConsumeProduct(result.purchase.SKU);
        } else {
        	if(result.response == 3) {
            	AndroidMessage.Create("Purchase Failed", "In App Purchases are not enabled on this device.");
        	} else if(result.response == 7) {
            	AndroidMessage.Create("Purchase Failed", "There is a purchase of this product in progress. Please connect the device to the network and restart the game.");
        	} else if(result.response == 4 || result.response == 5 || result.response == 6 || result.response == 8) {
            	AndroidMessage.Create("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
        	}
        }
	}
	
	private void OnProcessingConsumeProduct(string productIdentifier) {
		UnlockProducts(productIdentifier);
	}
	
	/// <summary>
	/// Removes itself before acting, so a later retrieval needs a fresh registration.
	/// </summary>
	private void OnRetriveProductsFinished(CEvent e) {
		BillingResult result = e.data as BillingResult;
		SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_retrieve_produc_finished", new UnionAssets.FLE.DataEventHandlerFunction(OnRetriveProductsFinished));
		if(result.isSuccess) {
			UpdateStoreData();
		} else {
			AndroidMessage.Create("Connection Failed", "An error ocurred while connecting to the network.");
		}
	}
	
	/// <summary>
	/// Reconciles the stored flags with the store inventory. Coin packs still owned are consumed,
	/// and the consume callback then grants their coins. Each owned non-consumable whose flag is 0
	/// gets unlocked. Each flag at 1 without ownership gets refunded.
	/// </summary>
	private void UpdateStoreData() {
		if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(StackOfCoins)) {
			SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(StackOfCoins);
        }
		
       	if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(PileOfCoins)) {
			SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(PileOfCoins);
        } else if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(VaultOfCoins)) {
			SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(VaultOfCoins);
         }
		
		// Unlock-all is checked before the planes so the plane checks see its result. Unlock-all
		// owned with flags 0 sets all three to 1, and the plane branches then do nothing. If
		// unlock-all is not owned but its flag is 1, all three flags are cleared, and an owned
		// plane is unlocked again below.
		if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(UnlockAllProductId)) {
			if(SingletonPlayerPref.Instance.UnlockAllPurchased == 0) {
				UnlockProducts(UnlockAllProductId);
			}
		} else if(SingletonPlayerPref.Instance.UnlockAllPurchased == 1) {
			RefundProducts(UnlockAllProductId);
		}
		
		if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(ThirdPlaneProductId) || 
			SingletonPlayerPref.Instance.UnlockAllPurchased == 1) {
			if(SingletonPlayerPref.Instance.ThirdPlanePurchased == 0) {
				UnlockProducts(ThirdPlaneProductId);
			}
		} else if(SingletonPlayerPref.Instance.ThirdPlanePurchased == 1) {
			RefundProducts(ThirdPlaneProductId);
		}
		
		if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(FourthPlaneProductId) 
			|| SingletonPlayerPref.Instance.UnlockAllPurchased == 1) {
			if(SingletonPlayerPref.Instance.FourthPlanePurchased == 0) {
				UnlockProducts(FourthPlaneProductId);
			}
		} else if(SingletonPlayerPref.Instance.FourthPlanePurchased == 1) {
			RefundProducts(FourthPlaneProductId);
		}
		
		if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(NoAdsProductId)) {
			if(SingletonPlayerPref.Instance.NoAdsPurchased == 0) {
				UnlockProducts(NoAdsProductId);
			}
		} else if(SingletonPlayerPref.Instance.NoAdsPurchased == 1) {
			RefundProducts(NoAdsProductId);
		}
	}
	
	/// <summary>
	/// Removes itself, and on success moves on to retrieving product details. That retrieval ends
	/// in OnRetriveProductsFinished.
	/// </summary>
	private void OnBillingConnected(CEvent e) {
		BillingResult result = e.data as BillingResult;
		SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished", new UnionAssets.FLE.DataEventHandlerFunction(OnBillingConnected));
		if(result.isSuccess) {
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", new UnionAssets.FLE.DataEventHandlerFunction(OnRetriveProductsFinished));
			SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
		}
	}

	
	/// <summary>
	/// Non-consumables are unlocked immediately. Coin packs are only consumed here, and the coins
	/// are added in OnProductConsumed. Unknown SKUs are ignored.
	/// </summary>
	private void OnProcessingPurchasedProduct(string productIdentifier) {
		switch (productIdentifier) {
				case AppEventHandler.ThirdPlaneProductId:
				case AppEventHandler.FourthPlaneProductId:
				case AppEventHandler.NoAdsProductId:
				case AppEventHandler.UnlockAllProductId:
					UnlockProducts(productIdentifier);
					break;
				case AppEventHandler.StackOfCoins:
				case AppEventHandler.PileOfCoins:
				case AppEventHandler.VaultOfCoins:
					SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(productIdentifier);
					break;
		}
	}
	
	private void OnProcessingConsumedProduct(GooglePurchaseTemplate purchase) {
		switch (purchase.SKU) {
					case AppEventHandler.StackOfCoins:
						UnlockProducts(purchase.SKU);
						break;
					case AppEventHandler.PileOfCoins:
						UnlockProducts(purchase.SKU);
						break;
					case AppEventHandler.VaultOfCoins:
						UnlockProducts(purchase.SKU);
						break;
		}
	}
	
	/// <summary>
	/// Coin packs also play this object's AudioSource.
	/// </summary>
	private void UnlockProducts(string productIdentifier) {
		if(productIdentifier == AppEventHandler.ThirdPlaneProductId) {
			SingletonPlayerPref.Instance.ThirdPlanePurchased = 1;
		} else if(productIdentifier == AppEventHandler.FourthPlaneProductId) {
			SingletonPlayerPref.Instance.FourthPlanePurchased = 1;
		} else if(productIdentifier == AppEventHandler.UnlockAllProductId) {
			SingletonPlayerPref.Instance.UnlockAllPurchased = 1;
			SingletonPlayerPref.Instance.ThirdPlanePurchased = 1;
			SingletonPlayerPref.Instance.FourthPlanePurchased = 1;
		}	else if(productIdentifier == AppEventHandler.NoAdsProductId) {
			SingletonPlayerPref.Instance.NoAdsPurchased = 1;
		} else if(productIdentifier == AppEventHandler.StackOfCoins) {
			base.audio.Play();
			SingletonPlayerPref.Instance.Coins += 1500;
      	} else if(productIdentifier == AppEventHandler.PileOfCoins) {
			base.audio.Play();
			SingletonPlayerPref.Instance.Coins += 3000;
		} else if(productIdentifier == AppEventHandler.VaultOfCoins) {
			base.audio.Play();
			SingletonPlayerPref.Instance.Coins += 7500;

		}
		
		// Owning both planes separately counts as unlock-all. For example, buying the third plane
		// and then the fourth sets UnlockAllPurchased to 1 on the second call.
		if(SingletonPlayerPref.Instance.UnlockAllPurchased == 0 && SingletonPlayerPref.Instance.ThirdPlanePurchased > 0 && SingletonPlayerPref.Instance.FourthPlanePurchased > 0) {
			SingletonPlayerPref.Instance.UnlockAllPurchased = 1;
		}
		
		// Saving comes before the OnBoughtItem broadcast, so listeners read updated values.
		SingletonPlayerPref.Instance.Save();
		if (message == null) {
			message = new Notification (NotificationType.OnBoughtItem);
		}
		NotificationCenter.defaultCenter.postNotification (message);
	}
	
	/// <summary>
	/// Mirrors UnlockProducts and posts the same OnBoughtItem message, so screens refresh after a
	/// revocation too.
	/// </summary>
	private void RefundProducts(string productIdentifier) {
		if(productIdentifier == AppEventHandler.ThirdPlaneProductId) {
			SingletonPlayerPref.Instance.ThirdPlanePurchased = 0;
		} else if(productIdentifier == AppEventHandler.FourthPlaneProductId) {
			SingletonPlayerPref.Instance.FourthPlanePurchased = 0;
		} else if(productIdentifier == AppEventHandler.UnlockAllProductId) {
			SingletonPlayerPref.Instance.UnlockAllPurchased = 0;
			SingletonPlayerPref.Instance.ThirdPlanePurchased = 0;
			SingletonPlayerPref.Instance.FourthPlanePurchased = 0;
		}	else if(productIdentifier == AppEventHandler.NoAdsProductId) {
			SingletonPlayerPref.Instance.NoAdsPurchased = 0;
		}
		
		// Clears unlock-all only when both plane flags end up at 0.
		if(SingletonPlayerPref.Instance.UnlockAllPurchased == 1 && SingletonPlayerPref.Instance.ThirdPlanePurchased == 0 && SingletonPlayerPref.Instance.FourthPlanePurchased == 0) {
			SingletonPlayerPref.Instance.UnlockAllPurchased = 0;
		}

		SingletonPlayerPref.Instance.Save();
		if (message == null) {
			message = new Notification(NotificationType.OnBoughtItem);
		}
		NotificationCenter.defaultCenter.postNotification (message);
	}
	
	/// <summary>
	/// Sets the connected flag and shows the leaderboard if a request is pending. A positive local
	/// high score is submitted first.
	/// </summary>
	private void OnPlayerConnected() {
		
		SingletonPlayerPref.Instance.PlayerConnected = 1;
		if (SingletonPlayerPref.Instance.ShouldShowLeaderboard) {
			SingletonPlayerPref.Instance.ShouldShowLeaderboard = false;
			SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById(LeaderboardId);
		}
		
		if(SingletonPlayerPref.Instance.HighScore > 0) {
			SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(LeaderboardId, SingletonPlayerPref.Instance.HighScore);
		}

		// Requests the player's all-time global score; OnScoreReceived, registered for
		// score_request_received, reconciles it with the local high score.
		SA_Singleton<GooglePlayManager>.instance.LoadPlayerCenteredScores (LeaderboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
		// A high score of 1600 unlocks the first three achievements (600, 1000 and 1500), and
		// again on each connection.
		for (int i = 0; i < AchievementPoints.Length; i++) {
			if (SingletonPlayerPref.Instance.HighScore >= AchievementPoints[i]) {
				SA_Singleton<GooglePlayManager> .instance.UnlockAchievement(Achievements[i]);
			}
		}
	}

	/// <summary>
	/// Ad audio pauses and resumes the game audio only when sound is enabled. With sound off, the
	/// listener stays paused.
	/// </summary>
	void InterstitialAdDisplayListener(string state, string tag) {
		if(state.Equals("audio_starting")) {
			if(SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = true;
			}
		} else if(state.Equals("audio_finished")) {
			if(SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = false;
			}
		}
	}
	
	/// <summary>
	/// Game time freezes while the video shows and resumes when it hides. A failure posts
	/// videoMessage with false; a completed view posts it with true.
	/// </summary>
	void IncentivizedAdDisplayListener(string state, string tag) {
		if(state.Equals("show")) {
			Time.timeScale = 0f;
			SingletonPlayerPref.Instance.VideoRewardShown = true;
		} else if(state.Equals("hide")) {
			Time.timeScale = 1f;
			SingletonPlayerPref.Instance.VideoRewardShown = false;
		} else if(state.Equals("failed")) {
			videoMessage.varBool = false;
			NotificationCenter.defaultCenter.postNotification (videoMessage);
		} else if(state.Equals("audio_starting")) {
			if(SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = true;
			}
		}else if(state.Equals("audio_finished")) {
			if(SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = false;
			}
		} else if(state.Equals("incentivized_result_complete")) {
			videoMessage.varBool = true;
			NotificationCenter.defaultCenter.postNotification (videoMessage);
		} 
	}
}
