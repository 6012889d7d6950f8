using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts share static state: the notification bus, the preferences, the engine's scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts with fresh preferences and reads what the app printed.</summary>
public abstract class GameTest
{
	private readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests", "prefs.txt");
		PlayerPrefs.DeleteAll();
		Engine.Reset();
		UICamera.genericEventHandler = null;
		Screen.width = 640;
		Screen.height = 1136;
		CoinObject.TargetPosition = Vector3.zero;
		Console.SetOut(output);
	}

	protected string Output { get { return output.ToString(); } }

	protected static SingletonPlayerPref Prefs { get { return SingletonPlayerPref.Instance; } }

	/// <summary>The notes of that type posted from now on.</summary>
	protected static List<Notification> Posted(NotificationType type)
	{
		List<Notification> notes = new List<Notification>();
		NotificationCenter.defaultCenter.addListener(notes.Add, type);
		return notes;
	}

	protected static string Labels(params string[] names)
	{
		return string.Join(" ", names.Select(name => GameObject.Find(name).GetComponent<UILabel>().text));
	}

	protected static GameObject[] Active(string name)
	{
		return Engine.Live().Where(g => g.name == name && g.activeInHierarchy).ToArray();
	}

	protected static Host Scene(string scene, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Host host = new Host(platform);
		host.Execute("load " + scene);
		return host;
	}
}
