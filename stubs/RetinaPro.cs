// Stand-in for the Retina Pro atlas plug-in: its table of devices and screens, with the active
// device and screen being those that match the screen's size in either orientation.
using System.Linq;
using UnityEngine;

public class retinaProRuntimeScreen
{
	public int width, height;
}

public class retinaProRuntimeDevice
{
	public string name;
	public float pixelSize;
	public retinaProRuntimeScreen[] screens;
}

public class retinaProAtlasController
{
	public static readonly retinaProAtlasController sharedInstance = new retinaProAtlasController();

	private readonly retinaProRuntimeDevice[] devices = {
		Device("iPhone@2x", 0.5f, 640, 960, 640, 1136),
		Device("iPad", 1f, 768, 1024),
		Device("iPad@2x", 0.5f, 1536, 2048)
	};

	private static retinaProRuntimeDevice Device(string name, float pixelSize, params int[] sizes)
	{
		return new retinaProRuntimeDevice { name = name, pixelSize = pixelSize, screens = Enumerable.Range(0, sizes.Length / 2).Select(i => new retinaProRuntimeScreen { width = sizes[2 * i], height = sizes[2 * i + 1] }).ToArray() };
	}

	private static bool Matches(retinaProRuntimeScreen screen)
	{
		return (screen.width == Screen.width && screen.height == Screen.height) || (screen.width == Screen.height && screen.height == Screen.width);
	}

	public void getActiveDevice(out retinaProRuntimeDevice device)
	{
		device = devices.FirstOrDefault(d => d.screens.Any(Matches));
	}

	public void getActiveScreen(out retinaProRuntimeScreen screen)
	{
		screen = devices.SelectMany(d => d.screens).FirstOrDefault(Matches);
	}
}
