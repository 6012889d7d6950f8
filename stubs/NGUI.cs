// Stand-in for the NGUI user-interface library: the widgets' state that the game's scripts set,
// and the click routing of UICamera, with nothing drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = new Color(1, 1, 1, 1);
	public int width, height;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;

	public void MakePixelPerfect() { }
}

public class UITexture : UIWidget
{
	public Texture2D mainTexture;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	/// <summary>What the button calls when it is clicked.</summary>
	public Action onClick;

	void OnClick()
	{
		if (onClick != null) onClick();
	}
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject current;
	}

	public static MouseOrTouch currentTouch;
	public static GameObject genericEventHandler;

	/// <summary>
	/// A click on the object, or on empty space when it is null: its button and its scripts'
	/// OnClick, and the generic event handler. False when a disabled button or collider stops it.
	/// </summary>
	public static bool Click(GameObject target)
	{
		if (target != null && ((target.collider != null && !target.collider.enabled) || (target.GetComponent<UIButton>() != null && !target.GetComponent<UIButton>().isEnabled)))
			return false;
		currentTouch = new MouseOrTouch { current = target };
		if (genericEventHandler != null && genericEventHandler != target)
			genericEventHandler.SendMessage("OnClick");
		if (target != null)
			target.SendMessage("OnClick");
		return true;
	}
}
