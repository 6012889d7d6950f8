/*
 * Settings screen that toggles sound, opens the Google Play leaderboard or a login prompt, and
 * starts the mail and rating actions. Sound state lives in SoundOption, and SetSound applies it to
 * both the audio listener and the button icon. GoBack fades out, and on OnFadeOutDone the main
 * menu scene is loaded.
 */
using UnityEngine;
using UnionAssets.FLE;

public class ConfigurationMenu : MonoBehaviour {

	public GameObject SoundButton;

	private SceneFade sceneFade;

	void Start(){
		sceneFade = GameObject.Find("SceneFade").GetComponent("SceneFade") as SceneFade;
		
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(LoadLastScene), NotificationType.OnFadeOutDone);

		SetSound();
	}

	void OnDestroy(){
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(LoadLastScene), NotificationType.OnFadeOutDone);
	}
	
	private void SetSound(){
		// Any positive SoundOption counts as on. ToggleSound only writes 0 or 1, so any stored
		// value other than 1 toggles to 1.
		bool soundOn = SingletonPlayerPref.Instance.SoundOption > 0;
		
		// Pausing the AudioListener silences all audio while sound is off.
		AudioListener.pause = !soundOn;
		
		// The icon sprite is looked up under the button's first child, so that child must exist.
		UISprite buttonSprite = SoundButton.transform.GetChild(0).GetComponentInChildren<UISprite>();
		
		if(soundOn){
			buttonSprite.spriteName = "icono-sonido-on";
		} else {
			buttonSprite.spriteName = "icono-sonido-off";
		}
	}
	
	public void ToggleSound(){
		SingletonPlayerPref.Instance.SoundOption = (SingletonPlayerPref.Instance.SoundOption == 1) ? 0 : 1;
		
		SetSound();
	}
	
	
	public void GoBack(){
		AppEventHandler.DisableAllButtons(gameObject);
		
		sceneFade.FadeOut ();
		SingletonPlayerPref.Instance.ShouldFadeIn = true;
	}
	
	public void ShowLeaderboard(){
		if(AppEventHandler.IsPlayerGameCenterAuthenticated()){
			SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById(AppEventHandler.LeaderboardId);
		} else {
			// When the player is not authenticated, a yes/no dialog asks them to log in, and its
			// "complete" event goes to OnDialogClose.
			AndroidDialog dialog = AndroidDialog.Create("Leaderboard", "You are not logged in Google Play to see the leaderboard. Do you want to login now?");
			dialog.addEventListener("complete", OnDialogClose);
		}
	}
	
	public void ContactUs(){
		string emailAddress = "feedback@game-studio.example";
		string subject = "Sky Survival - Aerial Warfare feedback!";

		AndroidSocialGate.SendMail(string.Empty, string.Empty, subject, emailAddress, null);
	}
	
	public void RateUs(){
		UniRate.Instance.RateIfNetworkAvailable();
	}

	private void LoadLastScene(Notification note){
		Application.LoadLevel("MainMenu");
	}

	private void OnDialogClose(CEvent e) {
		(e.dispatcher as AndroidDialog).removeEventListener("complete", OnDialogClose);
		
		// The dialog passes its result as an int in e.data, which is cast back to the result enum.
		AndroidDialogResult result = (AndroidDialogResult) ((int) e.data);
		
		if(result == AndroidDialogResult.YES) {
			// ShouldShowLeaderboard is stored before connecting; this class does not read it back.
			SingletonPlayerPref.Instance.ShouldShowLeaderboard = true;
			SA_Singleton<GooglePlayConnection>.instance.connect();
		}
	}
}
