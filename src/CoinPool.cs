/*
 * Pre-creates a fixed number of coins parked at y = -100 and hands them out in short diagonal
 * lines when OnCoinSpawn is posted. Coins come back to the queue when OnCoinDespawn is posted. It
 * also sets the shared static coin speed that every CoinObject reads, and keeps it across
 * speed-ups and game restarts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CoinPool: MonoBehaviour
{
	/// <summary>
	/// Total number of coins that can be on screen at once; a spawn beyond this logs a warning and
	/// places fewer coins.
	/// </summary>
	public int poolSize = 25;
	public GameObject coin;
	public float coinVelocity = -20f;
	
	private Queue<GameObject> pool;
	private float lastGameVelocity;

	void Start ()
	{
		pool = new Queue<GameObject> ();

		// The speed is static, so this one assignment sets the speed for every pooled coin.
		CoinObject.CoinsZVelocity = coinVelocity;
		
		for (int i = 0; i < poolSize; i++) {//by using a pool we avoid the instantiate and destroy method
			GameObject go = Instantiate (coin, Vector3.up * -100f, Quaternion.identity) as GameObject;
			pool.Enqueue (go);
		}
		
		NotificationCenter.defaultCenter.addListener (new OnNotificationDelegate (DespawnCoin), NotificationType.OnCoinDespawn);
		NotificationCenter.defaultCenter.addListener (new OnNotificationDelegate (SpawnCoin), NotificationType.OnCoinSpawn);
		NotificationCenter.defaultCenter.addListener (new OnNotificationDelegate (ChangeCoinsVelocity), NotificationType.OnSpeedUp);
		NotificationCenter.defaultCenter.addListener (new OnNotificationDelegate (ChangeCoinsVelocity), NotificationType.OnPlayerDestroyed);
		NotificationCenter.defaultCenter.addListener (new OnNotificationDelegate (ChangeCoinsVelocity), NotificationType.OnPressedPlayAgain);
	}
	
	void OnDestroy ()
	{
		NotificationCenter.defaultCenter.removeListener (new OnNotificationDelegate (DespawnCoin), NotificationType.OnCoinDespawn);
		NotificationCenter.defaultCenter.removeListener (new OnNotificationDelegate (SpawnCoin), NotificationType.OnCoinSpawn);
		NotificationCenter.defaultCenter.removeListener (new OnNotificationDelegate (ChangeCoinsVelocity), NotificationType.OnSpeedUp);
		NotificationCenter.defaultCenter.removeListener (new OnNotificationDelegate (ChangeCoinsVelocity), NotificationType.OnPlayerDestroyed);
		NotificationCenter.defaultCenter.removeListener (new OnNotificationDelegate (ChangeCoinsVelocity), NotificationType.OnPressedPlayAgain);
	}
 
	/// <summary>
	/// Places 3 to 5 coins, starting at x from -3 to 2 and z from 90 to 99, each next coin 6 units
	/// closer in z.
	/// </summary>
	void SpawnCoin (Notification note)
	{
		int rows = UnityEngine.Random.Range (3, 6);
		int cols = UnityEngine.Random.Range (-3, 3);
		int height = UnityEngine.Random.Range (90, 100);
		for (int i = 0; i < rows; i++) {
			if (pool.Count > 0) {
				GameObject coin = pool.Dequeue ();
				coin.SetActive (true);
				// The integer division yields ±1, so x steps toward 0. For cols = 2, x goes 2, 1,
				// 0; for cols = 0 the divisor becomes 1 and x stays 0.
				coin.transform.position = new Vector3 (cols - i * (cols / (cols == 0 ? 1 : Mathf.Abs (cols))), -2f, height - i * 6);
			} else {
				Debug.LogWarning ("CoinPool is empty");
			}
		}
	}
 
	/// <summary>
	/// Parks and deactivates the coin and queues it again; userInfo must be the coin GameObject.
	/// </summary>
	void DespawnCoin (Notification note)
	{
		GameObject coin = note.userInfo as GameObject;
		coin.transform.position = Vector3.up * -100f;
		// Cancels pending Invoke calls on the first MonoBehaviour found on the coin.
		coin.GetComponent<MonoBehaviour> ().CancelInvoke ();
		coin.SetActive (false);
		pool.Enqueue (coin);
	}
	
	/// <summary>
	/// A speed-up subtracts varFloat from the shared speed. Destruction stores the current speed,
	/// and Play Again restores it.
	/// </summary>
	void ChangeCoinsVelocity (Notification note)
	{
		switch (note.type) {
		case NotificationType.OnSpeedUp:
			CoinObject.CoinsZVelocity -= ((FloatNotification)note).varFloat;
			break;
		case NotificationType.OnPlayerDestroyed:
				lastGameVelocity = CoinObject.CoinsZVelocity;
				break;
		case NotificationType.OnPressedPlayAgain:
				CoinObject.CoinsZVelocity = lastGameVelocity;
				break;
		}
	}
}
