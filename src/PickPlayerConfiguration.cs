/*
 * Sets the plane-choice buttons' sprites to the play icon according to the purchases stored in
 * SingletonPlayerPref, and greys out the unlock-all button once it has been bought. The same setup
 * runs at Start and again on every OnBoughtItem notification, so a purchase shows at once.
 */
using UnityEngine;

public class PickPlayerConfiguration : MonoBehaviour {

	public GameObject ButtonUnlockAll;
	public GameObject ButtonUnlockAllLabel;
	public Transform[] ButtonPositions = new Transform[4];

	const string BUTTON_NAME = "icono-play";

	void Start()
	{
		//---Notifications Listeners---//
		NotificationCenter.defaultCenter.addListener(OnBoughtItem, NotificationType.OnBoughtItem);
		ConfigureButtons();
	}

	void OnDestroy()
	{
		//---Remove Notifications Listeners---//
		NotificationCenter.defaultCenter.removeListener(OnBoughtItem, NotificationType.OnBoughtItem);
	}

	void ConfigureButtons()
	{
		// The second entry is always switched to the play icon. The first entry is not touched
		// here, and the third and fourth change only when their purchase counters are above zero.
		UISprite sprite = ButtonPositions[1].gameObject.GetComponent<UISprite>();
		sprite.spriteName = BUTTON_NAME;
		if (SingletonPlayerPref.Instance.ThirdPlanePurchased > 0)
		{
			sprite = ButtonPositions[2].gameObject.GetComponent<UISprite>();
			sprite.spriteName = BUTTON_NAME;
			sprite.MakePixelPerfect();
		}
		if (SingletonPlayerPref.Instance.FourthPlanePurchased > 0)
		{
			sprite = ButtonPositions[3].gameObject.GetComponent<UISprite>();
			sprite.spriteName = BUTTON_NAME;
			sprite.MakePixelPerfect();
		}

		if (SingletonPlayerPref.Instance.UnlockAllPurchased > 0)
		{
			UIButton boton = ButtonUnlockAll.GetComponent<UIButton>();
			boton.isEnabled = false;
			UILabel label = ButtonUnlockAllLabel.GetComponent<UILabel>();
			// White at 0.3 alpha dims the label to match the disabled button.
			label.color = new Color(1, 1, 1, 0.3f);
		}

	}

	void DeactivateButtons()
	{
		ButtonUnlockAll.SetActive(false);
		UILabel label = ButtonUnlockAllLabel.GetComponent<UILabel>();
		label.color = new Color(1, 1, 1, 0.3f);

		for(int i=0;i<ButtonPositions.Length;i++)
		{
			UISprite sprite = ButtonPositions[i].gameObject.GetComponent<UISprite>();
			sprite.spriteName = BUTTON_NAME;
		}
	}

	void OnBoughtItem(Notification note)
	{
		ConfigureButtons();
	}
}
