/*
 * Runs the game headless from text commands. The static constructor echoes every notification type
 * and hooks scene building, and the constructor boots the app object and runs one frame. Execute
 * parses a command, acts on the engine or widgets, then calls Run, which steps fixed frames and
 * adds one more when a scene was just built. Print shows each distinct notification the first time
 * it is posted. Flush, at the end of each Run, reports the notifications that were posted more
 * than once and resets the counts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the host's part: boots the app object, runs frames of 1/60 s, builds each scene that is
/// loaded, turns typed commands into device input, and prints the notifications as they are
/// posted.
/// </summary>
public class Host
{
	/// <summary>
	/// One frame is about 0.0167 s, and Run divides by it, so "wait 1" gives Math.Round(60) = 60
	/// steps.
	/// </summary>
	public const float Frame = 1f / 60f;

	// Notifications printed during the current command, with how often each was posted.
	private static readonly Dictionary<string, int> posted = new Dictionary<string, int>();

	// Set when a scene was built in the last frame, so that one more frame starts its scripts.
	private static bool built;

	public AppEventHandler App { get; private set; }

	/// <summary>
	/// Listens to every NotificationType value, so any post anywhere in the game is echoed. Built
	/// scenes set a flag that Run reads.
	/// </summary>
	static Host()
	{
		foreach (NotificationType type in Enum.GetValues(typeof(NotificationType)))
			NotificationCenter.defaultCenter.addListener(Print, type);
		Engine.BuildScene = scene => {
			Scenes.Build(scene);
			// Without this flag, a scene built during the last frame would have no later step in
			// this command to run its scripts.
			built = true;
		};
	}

	/// <summary>
	/// The platform is set before the app object exists. The final Run lets that object's startup
	/// code run before the first command.
	/// </summary>
	public Host(RuntimePlatform platform)
	{
		Application.platform = platform;
		Console.WriteLine("boot on " + platform);
		GameObject boot = new GameObject("AppEventHandler");
		boot.AddComponent<AudioSource>();
		App = boot.AddComponent<AppEventHandler>();
		Run(Frame);
	}

	public void Run(float seconds)
	{
		// The rounding sets the frame count: "wait 0.02" gives 0.02 / 0.0167 = 1.2, which rounds
		// to 1 frame. "wait 0" or a negative time runs no frames. Quitting stops the loop between
		// frames.
		for (int frame = (int)Math.Round(seconds / Frame); frame > 0 && !Application.isQuitting; frame--)
			Engine.Step(Frame);
		// The flag is cleared before the extra step, so a scene built in that step gets no further
		// step until the next command.
		if (built && !Application.isQuitting)
		{
			built = false;
			Engine.Step(Frame);
		}
		// Flush runs after every Run, including the one in the constructor, so repeat counts cover
		// one command at a time.
		Flush();
	}

	/// <summary>Runs one command; false once the app has quit.</summary>
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// A blank line does nothing and runs no frames.
		if (words.Length == 0) return true;
		string argument = words.Length > 1 ? words[1] : "";
		// Every command except "wait" advances exactly one frame.
		float seconds = Frame;
		try
		{
			switch (words[0])
			{
				case "load":
					Application.LoadLevel(argument);
					break;
				case "wait":
					seconds = Number(argument);
					break;
				case "tilt":
					Input.acceleration = new Vector3(Number(argument), 0, 0);
					break;
				case "tap":
					GameObject target = GameObject.Find(argument);
					// With no object of that name, a tap still goes through as a click on empty
					// space when a generic event handler exists. Click returns false only when a
					// disabled collider or button on the target stops it.
					if (target == null && UICamera.genericEventHandler == null) Console.WriteLine("nothing named " + argument + " to tap");
					else if (!UICamera.Click(target)) Console.WriteLine(argument + " is disabled");
					break;
				case "key":
					// The argument is ignored, so any "key" command releases Escape.
					Input.Release(KeyCode.Escape);
					break;
				case "answer":
					GameObject dialog = GameObject.Find("AndroidDialog");
					if (dialog == null) Console.WriteLine("no dialog is open");
					else dialog.GetComponent<AndroidDialog>().Answer(argument == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO);
					break;
				case "pause":
				case "resume":
					// Both commands send the same message, with true for pause and false for
					// resume.
					Engine.Broadcast("OnApplicationPause", words[0] == "pause");
					break;
				case "post":
					Post(words);
					break;
				case "show":
					Show(argument);
					break;
				case "quit":
					Application.Quit();
					break;
				// An unknown command prints the help and runs no frames.
				default:
					Console.WriteLine("commands: load SCENE, wait SECONDS, tilt X, tap NAME, key escape, answer yes|no, pause, resume, post TYPE [true|false|NUMBER|X Y Z], show NAME, quit");
					return true;
			}
		}
		catch (Exception e)
		{
			// Any exception, such as a FormatException from "wait abc", is reported and the
			// command runs no frames. The host keeps going.
			Console.WriteLine(line.Trim() + ": " + e.GetType().Name + ": " + e.Message);
			return true;
		}
		// Frames run only after a command succeeded, so its effects show up in this command's
		// output.
		Run(seconds);
		if (Application.isQuitting) Console.WriteLine("app quit");
		return !Application.isQuitting;
	}

	private static float Number(string text)
	{
		// InvariantCulture makes "0.5" parse the same on every locale.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	private static void Post(string[] words)
	{
		// Enum.Parse is case-sensitive and throws ArgumentException on an unknown name. A missing
		// type word throws IndexOutOfRangeException. Both are caught in Execute.
		NotificationType type = (NotificationType)Enum.Parse(typeof(NotificationType), words[1]);
		bool flag;
		// The word count picks the kind of note. Two words give a plain note. Three words give a
		// bool note for true or false (in any case) and a float note otherwise. More than three
		// words read words 2 to 4 as X, Y and Z.
		if (words.Length < 3) NotificationCenter.defaultCenter.postNotification(new Notification(type));
		else if (words.Length > 3) NotificationCenter.defaultCenter.postNotification(new Vector3Notification(type, new Vector3(Number(words[2]), Number(words[3]), Number(words[4]))));
		else if (bool.TryParse(words[2], out flag)) NotificationCenter.defaultCenter.postNotification(new BoolNotification(type, flag));
		else NotificationCenter.defaultCenter.postNotification(new FloatNotification(type, Number(words[2])));
	}

	private static void Show(string name)
	{
		// OrderBy on !activeInHierarchy puts active objects (false) ahead of inactive ones, and
		// the sort is stable, so ties keep Engine.Live order. The result is null when no object
		// has the name.
		GameObject target = Engine.Live().Where(g => g.name == name).OrderBy(g => !g.activeInHierarchy).FirstOrDefault();
		if (target == null)
		{
			Console.WriteLine("nothing named " + name);
			return;
		}
		string text = name + ": " + (target.activeInHierarchy ? "active" : "inactive") + " at " + target.transform.position;
		UILabel label = target.GetComponent<UILabel>();
		if (label != null) text += ", label \"" + label.text + "\" alpha " + label.alpha.ToString("F1", CultureInfo.InvariantCulture);
		UISprite sprite = target.GetComponent<UISprite>();
		if (sprite != null) text += ", sprite \"" + sprite.spriteName + "\" fill " + sprite.fillAmount.ToString("F2", CultureInfo.InvariantCulture) + " alpha " + sprite.alpha.ToString("F1", CultureInfo.InvariantCulture);
		UITexture texture = target.GetComponent<UITexture>();
		if (texture != null && texture.mainTexture != null) text += ", texture " + texture.mainTexture.name + " shown " + texture.width + "x" + texture.height;
		UIButton button = target.GetComponent<UIButton>();
		// A button counts as enabled by the same test UICamera.Click applies: isEnabled, and
		// either no collider or an enabled one.
		if (button != null) text += ", button " + (button.isEnabled && (target.collider == null || target.collider.enabled) ? "enabled" : "disabled");
		Console.WriteLine(text);
	}

	private static void Print(Notification note)
	{
		string text = note.type.ToString();
		// The subclasses are tested before userInfo, so a typed note's userInfo is never printed.
		if (note is BoolNotification) text += " " + ((BoolNotification)note).varBool.ToString().ToLowerInvariant();
		else if (note is FloatNotification) text += " " + ((FloatNotification)note).varFloat.ToString(CultureInfo.InvariantCulture);
		else if (note is Vector3Notification) text += " at " + ((Vector3Notification)note).varVector3;
		else if (note.userInfo is GameObject) text += " " + ((GameObject)note.userInfo).name;
		else if (note.userInfo != null) text += " " + note.userInfo;
		int count;
		// TryGetValue leaves count at 0 for a new text. For a note posted 3 times in one command,
		// it is printed once here, and Flush then adds "(posted 3 times)".
		posted.TryGetValue(text, out count);
		posted[text] = count + 1;
		if (count == 0) Console.WriteLine("  > " + text);
	}

	private static void Flush()
	{
		// Only texts with a count above 1 get a second line, so a note posted once appears once.
		foreach (KeyValuePair<string, int> run in posted.Where(p => p.Value > 1))
			Console.WriteLine("  > " + run.Key + " (posted " + run.Value + " times)");
		posted.Clear();
	}
}
