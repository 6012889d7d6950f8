// Stand-in for the Android native plug-in: Google Play sign-in, leaderboards and achievements,
// in-app billing, dialogs, local notifications, mail and immersive mode. There is no device or
// Google service here: each part works from what it is given and prints what the device would
// show. Billing answers that it is unavailable, unless a test opens a paid store.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
	public delegate void EventHandlerFunction();
	public delegate void DataEventHandlerFunction(CEvent e);

	public class EventDispatcher : MonoBehaviour
	{
		private readonly List<KeyValuePair<string, Delegate>> listeners = new List<KeyValuePair<string, Delegate>>();

		public void addEventListener(string eventName, EventHandlerFunction handler) { listeners.Add(new KeyValuePair<string, Delegate>(eventName, handler)); }
		public void addEventListener(string eventName, DataEventHandlerFunction handler) { listeners.Add(new KeyValuePair<string, Delegate>(eventName, handler)); }
		public void removeEventListener(string eventName, EventHandlerFunction handler) { Remove(eventName, handler); }
		public void removeEventListener(string eventName, DataEventHandlerFunction handler) { Remove(eventName, handler); }

		private void Remove(string eventName, Delegate handler)
		{
			int index = listeners.FindIndex(l => l.Key == eventName && l.Value.Equals(handler));
			if (index >= 0) listeners.RemoveAt(index);
		}

		public void dispatch(string eventName, object data = null)
		{
			foreach (KeyValuePair<string, Delegate> listener in listeners.Where(l => l.Key == eventName).ToArray())
			{
				EventHandlerFunction plain = listener.Value as EventHandlerFunction;
				if (plain != null) plain();
				else ((DataEventHandlerFunction)listener.Value)(new CEvent { data = data, dispatcher = this });
			}
		}
	}
}

public class CEvent
{
	public object data;
	public EventDispatcher dispatcher;
}

/// <summary>One instance per type, on an object kept across scenes, made on first use.</summary>
public static class SA_Singleton<T> where T : Component, new()
{
	private static T current;

	public static T instance
	{
		get
		{
			if (IsDestroyed)
			{
				GameObject holder = new GameObject(typeof(T).Name);
				UnityEngine.Object.DontDestroyOnLoad(holder);
				current = holder.AddComponent<T>();
			}
			return current;
		}
	}

	public static bool IsDestroyed { get { return current == null || current.gameObject.destroyed; } }
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }
public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { GLOBAL }

/// <summary>Sign-in: the device's player signs in at once.</summary>
public class GooglePlayConnection : EventDispatcher
{
	private bool connected;

	public static GPConnectionState state
	{
		get { return !SA_Singleton<GooglePlayConnection>.IsDestroyed && SA_Singleton<GooglePlayConnection>.instance.connected ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED; }
	}

	public void connect()
	{
		connected = true;
		Console.WriteLine("Google Play: player signed in");
		dispatch("player_connected");
	}
}

public class GooglePlayResult
{
	public bool isSuccess;
}

public class GPScore
{
	public long score;
}

public class GPLeaderBoard
{
	internal GPScore playerScore;

	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection) { return playerScore; }
}

/// <summary>Leaderboards and achievements, kept in memory.</summary>
public class GooglePlayManager : EventDispatcher
{
	private readonly Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();
	private readonly List<string> achievements = new List<string>();

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		GPLeaderBoard board;
		return boards.TryGetValue(leaderboardId, out board) ? board : null;
	}

	/// <summary>The board keeps the player's best score.</summary>
	public void SubmitScoreById(string leaderboardId, long score)
	{
		if (!boards.ContainsKey(leaderboardId)) boards[leaderboardId] = new GPLeaderBoard();
		GPLeaderBoard board = boards[leaderboardId];
		if (board.playerScore == null || score > board.playerScore.score) board.playerScore = new GPScore { score = score };
	}

	public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection, int maxResults)
	{
		dispatch("score_request_received", new GooglePlayResult { isSuccess = true });
	}

	public void ShowLeaderBoardById(string leaderboardId)
	{
		GPLeaderBoard board = GetLeaderBoard(leaderboardId);
		Console.WriteLine("Google Play: leaderboard " + leaderboardId + ", your best: " + (board == null ? "none" : board.playerScore.score.ToString()));
	}

	public void UnlockAchievement(string achievementId)
	{
		if (achievements.Contains(achievementId)) return;
		achievements.Add(achievementId);
		Console.WriteLine("Google Play: achievement unlocked: " + achievementId);
	}
}

public class GoogleProductTemplate
{
	public string SKU;
	public string price;
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public int response;
	public GooglePurchaseTemplate purchase;
	public bool isSuccess { get { return response == 0; } }
}

public class AndroidInventory
{
	internal readonly Dictionary<string, GoogleProductTemplate> products = new Dictionary<string, GoogleProductTemplate>();
	internal readonly List<string> purchases = new List<string>();

	public bool IsProductPurchased(string SKU) { return purchases.Contains(SKU); }

	public GoogleProductTemplate GetProductDetails(string SKU)
	{
		GoogleProductTemplate product;
		return products.TryGetValue(SKU, out product) ? product : null;
	}
}

/// <summary>
/// Billing. There is no store here, so every request answers 3, billing unavailable, unless a
/// test opens a paid store with OpenPaidStore.
/// </summary>
public class AndroidInAppPurchaseManager : EventDispatcher
{
	private const int BillingUnavailable = 3;
	private const int ItemNotOwned = 8;

	private readonly List<string> skus = new List<string>();
	private string price;

	public AndroidInventory inventory = new AndroidInventory();
	public bool IsConnectd { get; private set; }
	public bool IsInventoryLoaded { get; private set; }

	/// <summary>For tests only: a store that sells every product at the price, the owned ones already bought.</summary>
	public void OpenPaidStore(string price, params string[] owned)
	{
		this.price = price;
		inventory.purchases.AddRange(owned);
	}

	public void addProduct(string SKU) { skus.Add(SKU); }

	public void loadStore()
	{
		IsConnectd = price != null;
		dispatch("on_billing_setup_finished", new BillingResult { response = price != null ? 0 : BillingUnavailable });
	}

	public void retrieveProducDetails()
	{
		if (price != null)
		{
			foreach (string sku in skus) inventory.products[sku] = new GoogleProductTemplate { SKU = sku, price = price };
			IsInventoryLoaded = true;
		}
		dispatch("on_retrieve_produc_finished", new BillingResult { response = price != null ? 0 : BillingUnavailable });
	}

	public void purchase(string SKU)
	{
		if (price != null) inventory.purchases.Add(SKU);
		dispatch("on_product_purchased", new BillingResult { response = price != null ? 0 : BillingUnavailable, purchase = new GooglePurchaseTemplate { SKU = SKU } });
	}

	public void consume(string SKU)
	{
		int response = price == null ? BillingUnavailable : inventory.purchases.Remove(SKU) ? 0 : ItemNotOwned;
		dispatch("on_product_consumed", new BillingResult { response = response, purchase = new GooglePurchaseTemplate { SKU = SKU } });
	}
}

public enum AndroidDialogResult { YES, NO }

/// <summary>A dialog stays open until the player answers it.</summary>
public class AndroidDialog : EventDispatcher
{
	public event Action<AndroidDialogResult> OnComplete;

	public static AndroidDialog Create(string title, string message, string yes = "Yes", string no = "No")
	{
		Console.WriteLine("dialog \"" + title + "\": " + message + " [" + yes + "] [" + no + "]");
		GameObject holder = new GameObject("AndroidDialog");
		DontDestroyOnLoad(holder);
		return holder.AddComponent<AndroidDialog>();
	}

	public void Answer(AndroidDialogResult result)
	{
		Destroy(gameObject, 0);
		if (OnComplete != null) OnComplete(result);
		dispatch("complete", (int)result);
	}
}

public class AndroidMessage
{
	public static void Create(string title, string message)
	{
		Console.WriteLine("message \"" + title + "\": " + message);
	}
}

public class AndroidNotificationManager : MonoBehaviour
{
	private readonly List<string> scheduled = new List<string>();

	public void ScheduleLocalNotification(string title, string message, int seconds)
	{
		scheduled.Add(title + ": " + message + ", in " + seconds + " s");
		Console.WriteLine("notification scheduled: " + scheduled.Last());
	}

	public void CancelAllLocalNotifications()
	{
		Console.WriteLine("notifications cancelled: " + scheduled.Count);
		scheduled.Clear();
	}
}

public class AndroidSocialGate
{
	/// <summary>
	/// Only the recipients and subject are printed; the body, title and texture are ignored. The
	/// real plug-in hands them to the device's mail app.
	/// </summary>
	public static void SendMail(string bodyTitle, string body, string subject, string recipients, Texture2D texture)
	{
		Console.WriteLine("mail to " + recipients + ": " + subject);
	}
}

public class ImmersiveMode : MonoBehaviour
{
	public bool isOn { get; private set; }

	/// <summary>
	/// This only sets a flag. The real plug-in hides the Android system bars.
	/// </summary>
	public void EnableImmersiveMode() { isOn = true; }
}
