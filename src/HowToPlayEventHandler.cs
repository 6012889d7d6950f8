/*
 * Makes this object the UI's generic event handler, so any click plays a sound, records the
 * tutorial as seen and loads the GamePlay scene.
 */
using UnityEngine;

public class HowToPlayEventHandler : MonoBehaviour {
	
	public AudioSource ClickAudio;
	
	void Start(){
		UICamera.genericEventHandler = gameObject;
	}
	
	void OnClick(){
		ClickAudio.Play();
		
		SingletonPlayerPref.Instance.ShouldFadeIn = false;
		// The handler is cleared before the scene load, so later clicks no longer reach this
		// object.
		UICamera.genericEventHandler = null;
		SingletonPlayerPref.Instance.TutorialShowedToPlayer = true;
		
		Application.LoadLevel("GamePlay");
	}
}
