/*
 * Handles the game-over buttons by the name of the touched object. On Android or iOS, PlayAgain
 * shows the rewarded ad when one is ready and otherwise posts OnVideoShown with false; on other
 * platforms it posts OnPressedPlayAgain. EndButton posts OnPressedReturnToMenu. A single
 * notification object is reused and given a new type before each post.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {

	Notification message;
	BoolNotification videoMessage;

	void Start(){
		message = new Notification(NotificationType.OnPressedReturnToMenu);
		videoMessage = new BoolNotification(NotificationType.OnVideoShown, false);
	}

	void OnClick(){
		if(UICamera.currentTouch != null){
			if(UICamera.currentTouch.current != null){
				string buttonPressed = UICamera.currentTouch.current.name;
				
				if(buttonPressed == "PlayAgain"){
					if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
						if(HZIncentivizedAd.isAvailable("continue-free")){
							HZIncentivizedAd.show("continue-free");
						} else {
							videoMessage.varBool = false;
							NotificationCenter.defaultCenter.postNotification(videoMessage);
						}
					} else {
						message.type = NotificationType.OnPressedPlayAgain;
						NotificationCenter.defaultCenter.postNotification(message);
					}
				} else if(buttonPressed == "EndButton"){
					message.type = NotificationType.OnPressedReturnToMenu;
					NotificationCenter.defaultCenter.postNotification(message);
				}
			}
		}
	}

}
