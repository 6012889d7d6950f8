/*
 * Coin store screen. On Start it shows the fixed coin amounts, fills the three price labels from
 * the Android in-app purchase inventory (falling back to "BUY" and asking the manager to load the
 * store), and shows the player's balance. Each Buy method raises a flag and passes a product id to
 * the purchase manager, and the OnBoughtItem notification then refreshes the balance. GoBack fades
 * out, and the OnFadeOutDone notification loads the scene recorded as last loaded. Listeners added
 * in Start are removed in OnDestroy.
 */
using UnityEngine;

public class CoinsMenu : MonoBehaviour {

	/// <summary>
	/// Coin amounts of the three packs, used here only as the text of the quantity labels.
	/// </summary>
	public const int COINS_LITTLE = 1500;
	public const int COINS_MEDIUM = 3000;
	public const int COINS_BIG = 7500;

	public GameObject Coins;

	public UILabel PriceSmallCoins;

	public UILabel PriceMediumCoins;

	public UILabel PriceBigCoins;


	public UILabel QuantitySmallCoins;
	public UILabel QuantityMediumCoins;
	public UILabel QuantityBigCoins;


	private SceneFade sceneFade;


	void Start(){
		sceneFade = GameObject.Find("SceneFade").GetComponent("SceneFade") as SceneFade;
		
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(LoadLastScene), NotificationType.OnFadeOutDone);

		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(SetCoins), NotificationType.OnBoughtItem);

		QuantitySmallCoins.text = COINS_LITTLE.ToString();
		QuantityMediumCoins.text = COINS_MEDIUM.ToString();
		QuantityBigCoins.text = COINS_BIG.ToString();
	

		// Store prices are read only on Android when the manager reports both a connection and a
		// loaded inventory; in any other case every price label reads "BUY" and a store load is
		// requested.
		if(Application.platform == RuntimePlatform.Android && SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectd && SA_Singleton<AndroidInAppPurchaseManager>.instance.IsInventoryLoaded) {
			GoogleProductTemplate productSmall = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.GetProductDetails("com.sysalio.skysurvival.stackofcoins");
			
			if(productSmall != null){
				PriceSmallCoins.text = productSmall.price;
			} else {
				PriceSmallCoins.text = "BUY";
				// A product missing from the inventory gets the generic label and triggers another
				// store load, so one Start can request up to three loads.
				SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
			}
			
			GoogleProductTemplate productMedium = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.GetProductDetails("com.sysalio.skysurvival.pileofcoins");
			
			if(productMedium != null){
				PriceMediumCoins.text = productMedium.price;
			} else {
				PriceMediumCoins.text = "BUY";
				SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
			}
			
			GoogleProductTemplate productBig = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.GetProductDetails("com.sysalio.skysurvival.vaultofcoins");
			
			if(productBig != null){
				PriceBigCoins.text = productBig.price;
			} else {
				PriceBigCoins.text = "BUY";
				SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
			}
		} else {
			PriceSmallCoins.text = "BUY";
			PriceMediumCoins.text = "BUY";
			PriceBigCoins.text = "BUY";
			SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
		}


		// Called directly so the balance shows before any purchase notification arrives; the note
		// argument is not read.
		SetCoins(new Notification(NotificationType.OnBoughtItem));

	}
	
	void OnDestroy(){
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(LoadLastScene), NotificationType.OnFadeOutDone);

		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(SetCoins), NotificationType.OnBoughtItem);
	}

	private void SetCoins(Notification note){
		Coins.GetComponentInChildren<UILabel>().text = SingletonPlayerPref.Instance.Coins.ToString();
	}

	public void GoBack(){
		AppEventHandler.DisableAllButtons(gameObject);
		
		// NextSceneToLoad must be set before FadeOut, because LoadLastScene reads it when
		// OnFadeOutDone arrives.
		SingletonPlayerPref.Instance.NextSceneToLoad = SingletonPlayerPref.Instance.LastSceneLoaded;
		sceneFade.FadeOut ();
		SingletonPlayerPref.Instance.ShouldFadeIn = true;
	}
	
	public void BuyCoinsLittle(){
		// PlayerBuying is raised before the purchase request is sent; nothing in this class clears
		// it.
		SingletonPlayerPref.Instance.PlayerBuying = true;
		SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase("com.sysalio.skysurvival.stackofcoins");
	}
	
	public void BuyCoinsMedium(){
		SingletonPlayerPref.Instance.PlayerBuying = true;
		SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase("com.sysalio.skysurvival.pileofcoins");
	}
	
	public void BuyCoinsBig(){
		SingletonPlayerPref.Instance.PlayerBuying = true;
		SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase("com.sysalio.skysurvival.vaultofcoins");
	}

	/// <summary>
	/// Runs on OnFadeOutDone and loads whatever NextSceneToLoad holds, which GoBack set to the last
	/// loaded scene.
	/// </summary>
	public void LoadLastScene(Notification note){
		Application.LoadLevel(SingletonPlayerPref.Instance.NextSceneToLoad);
	}

}
