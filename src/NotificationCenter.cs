using System.Collections.Generic;

public delegate void OnNotificationDelegate(Notification note);

/// <summary>
/// The game's notification bus: a post reaches every listener of the note's type, in the order
/// they were added.
/// </summary>
public class NotificationCenter
{
	private static NotificationCenter instance;

	private Dictionary<NotificationType, List<OnNotificationDelegate>> listeners = new Dictionary<NotificationType, List<OnNotificationDelegate>>();

	public static NotificationCenter defaultCenter
	{
		get {
			if (instance == null) {
				instance = new NotificationCenter();
			}
			return instance;
		}
	}

	public void addListener(OnNotificationDelegate newListenerDelegate, NotificationType type)
	{
		if (!listeners.ContainsKey(type)) {
			listeners.Add(type, new List<OnNotificationDelegate>());
		}
		listeners[type].Add(newListenerDelegate);
	}

	/// <summary>
	/// A new delegate instance removes the one added for the same target and method.
	/// </summary>
	public void removeListener(OnNotificationDelegate listenerDelegate, NotificationType type)
	{
		if (listeners.ContainsKey(type)) {
			listeners[type].Remove(listenerDelegate);
		}
	}

	public void postNotification(Notification note)
	{
		if (listeners.ContainsKey(note.type)) {
			// A copy, since listeners are added and removed while the post runs.
			foreach (OnNotificationDelegate listener in listeners[note.type].ToArray()) {
				listener(note);
			}
		}
	}
}
