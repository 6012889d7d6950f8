using UnityEngine;

/// <summary>
/// Fades the menu out by raising the alpha of the widget on its own object, then tells the menu
/// that it can load the next scene.
/// </summary>
public class SceneFade : MonoBehaviour {

	public float Duration = 0.5f;

	private UIWidget widget;
	private float fadeTime;
	private bool fadingOut;

	void Start(){
		widget = GetComponent<UIWidget>();
	}

	public void FadeOut(){
		fadeTime = 0;
		fadingOut = true;
	}

	void Update(){
		if(fadingOut){
			fadeTime += Time.deltaTime;
			widget.alpha = Mathf.Clamp01(fadeTime / Duration);

			if(fadeTime >= Duration){
				fadingOut = false;
				NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnFadeOutDone));
			}
		}
	}
}
