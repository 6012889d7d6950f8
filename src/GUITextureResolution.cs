/*
 * Chooses a UITexture's image from the active device reported by the retina atlas controller, and
 * can resize the widget by the device's pixel size. The texture is set once in Start; when
 * calculatePixelSize is on, the size is recalculated every frame.
 */
using UnityEngine;

public class GUITextureResolution : MonoBehaviour
{
	//resolution texture
	public bool calculatePixelSize = false;
	public Texture2D texIphone960X2;
	public Texture2D texIphone1136X2;
	public Texture2D texIpad;
	public Texture2D texIpadX2;
	
	private UITexture texture;
	
	private retinaProRuntimeDevice device;
	private retinaProRuntimeScreen screen;
	
	void Start()
	{
		texture = transform.GetComponent<UITexture>();
		
		retinaProAtlasController.sharedInstance.getActiveDevice(out device);
		retinaProAtlasController.sharedInstance.getActiveScreen(out screen);		
		
		// With no device, the iPad@2x texture is used; a device name not listed here leaves the
		// texture unchanged.
		if(device != null){
			switch(device.name)
			{
			case "iPad@2x":
				texture.mainTexture = texIpadX2;
				break;
			case "iPad":
				texture.mainTexture = texIpad;
				break;
			case "iPhone@2x":
				// Only a screen 960 high gets the 960 texture; any other height, or no screen,
				// uses the 1136 texture.
				if(screen != null){
					if(screen.height == 960)
					{
						texture.mainTexture = texIphone960X2;
					}
					else if (screen.height == 1136){
						texture.mainTexture = texIphone1136X2;
					} else {
						texture.mainTexture = texIphone1136X2;
					}
				} else {
					texture.mainTexture = texIphone1136X2;
				}
				break;
			}	
		} else {
			texture.mainTexture = texIpadX2;
		}
		
		
		
		if(calculatePixelSize)
		{
			CalculatePixelSize();
		}
	}
	
	void Update()
	{
		if(calculatePixelSize)
		{
			CalculatePixelSize();
		}
	}
	
	private void CalculatePixelSize()
	{
		if(device != null){
			// For example, a texture 512 wide with a pixelSize of 0.5 gives a width of 256.
			texture.width = (int)(texture.mainTexture.width * device.pixelSize);
			texture.height = (int)(texture.mainTexture.height * device.pixelSize);
		}
	}
}
