/*
 * Drives the GamePlay scene through a scripted host and checks how the plane, power-ups, enemies,
 * coins and hit effects respond. Most tests start with Play, then send host commands such as
 * "tilt", "wait" and "post", and read notifications that the base class's Posted collects. PickUp
 * and EnemyAtThePlane trigger a pickup or a collision directly, so the tests do not depend on when
 * things spawn. The host and player fields are set by Play, so the helpers only work after it has
 * run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GamePlayTests : GameTest
{
	/// <summary>
	/// Set by Play, or by Scene in the desktop buttons test; helpers that use it before then fail
	/// on null.
	/// </summary>
	private Host host;
	private GameObject player;

	private void Play()
	{
		host = Scene("GamePlay");
		// Waits out the intro flight so the plane is at its play position; StartTests shows
		// OnIntroDone has not fired by 9.5 seconds.
		host.Execute("wait 10.2");
		player = GameObject.Find("Player");
	}

	private void PickUp(PowerUp kind)
	{
		// The object name joins the enum name and "PowerUp", so Magnet finds "MagnetPowerUp".
		GameObject item = GameObject.Find(kind + "PowerUp");
		// Posts the pickup notification itself instead of flying the item into the plane; the one
		// frame after it lets the listeners react before the test asserts.
		NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnPowerUpUsed, item));
		host.Run(Host.Frame);
	}

	// An enemy from the pool, placed against the plane.
	private GameObject EnemyAtThePlane()
	{
		host.Execute("post OnSpawnEnemy");
		// Shot-down enemies stop being kinematic, so this picks a live one; First throws if the
		// spawn produced none.
		GameObject enemy = Active("Enemy(Clone)").First(e => e.rigidbody.isKinematic);
		// Puts the enemy at the plane's play spot (0, -2) one unit ahead on z; the 0.1 second wait
		// lets the collision happen.
		enemy.transform.position = new Vector3(0, -2, 1);
		host.Execute("wait 0.1");
		return enemy;
	}

	[Fact]
	public void TiltSteersThePlaneInsideTheViewBand()
	{
		Play();
		host.Execute("tilt 0.4");
		host.Execute("wait 0.5");
		// Half a second at tilt 0.4 moves the plane more than 0.5 units right of its start at x 0.
		Assert.True(player.transform.position.x > 0.5f);

		host.Execute("tilt -1");
		host.Execute("wait 5");
		Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
		// Five seconds of full left tilt pins the plane at the edge of the band, at viewport x 0.1
		// and depth 30, compared to three decimal places.
		Assert.Equal(camera.ViewportToWorldPoint(new Vector3(0.1f, 0, 30)).x, player.transform.position.x, 3);
	}

	[Fact]
	public void MagnetRunsSevenPlusOnePlusTheChosenPlanesLevelAndPullsCoins()
	{
		// With plane 1 and magnet level 2, the magnet should last 7 + 1 + 2 = 10 seconds: it is
		// still on at 9.5 and off at 10.1.
		Prefs.PlayerAirplane = 1;
		Prefs.SecondMagnetLevel = 2;
		Play();
		PickUp(PowerUp.Magnet);
		host.Execute("wait 9.5");
		Assert.NotNull(GameObject.Find("MagnetBar"));
		// While the magnet runs, coins head for the plane; at the end the target goes back to
		// zero.
		Assert.Equal(player.transform.position, CoinObject.TargetPosition);

		host.Execute("wait 0.6");
		Assert.Null(GameObject.Find("MagnetBar"));
		Assert.Equal(Vector3.zero, CoinObject.TargetPosition);
	}

	[Fact]
	public void NitroAndDoubleScorePostTheirStartAndEnd()
	{
		Play();
		var nitro = Posted(NotificationType.OnNitroAccel);
		var multiplier = Posted(NotificationType.OnScoreMultiplierChanged);
		PickUp(PowerUp.Nitro);
		// Nitro posts true at its start and false when it ends, and while it lasts the plane's
		// collider is a trigger.
		Assert.True(((BoolNotification)nitro.Last()).varBool);
		Assert.True(player.collider.isTrigger);
		host.Execute("wait 8");
		Assert.False(((BoolNotification)nitro.Last()).varBool);
		Assert.Null(GameObject.Find("NitroBar"));

		PickUp(PowerUp.DoubleScore);
		// Double score posts 2 as the multiplier and then 1 when it ends, eight seconds later.
		Assert.Equal(2, multiplier.Last().userInfo);
		Assert.NotNull(GameObject.Find("Double"));
		host.Execute("wait 8");
		Assert.Equal(1, multiplier.Last().userInfo);
		Assert.Null(GameObject.Find("Double"));
	}

	[Fact]
	public void WithNitroAnEnemyMetIsShotDownWhileTheScreenIsHeldAndPassesOtherwise()
	{
		Play();
		var shotDown = Posted(NotificationType.OnEnemyDestroyed);
		var destroyed = Posted(NotificationType.OnPlayerDestroyed);
		PickUp(PowerUp.Nitro);
		// Holding the screen is what makes nitro shoot down the enemy it meets.
		host.Execute("post OnTouchedScreenAccel true");
		GameObject rammed = EnemyAtThePlane();
		Vector3 at = ((Vector3Notification)Assert.Single(shotDown)).varVector3;
		// Only x and y are compared, since the enemy sits one unit ahead of the plane on z.
		Assert.Equal(new Vector3(0, -2, 0), new Vector3(at.x, at.y, 0));
		Assert.Equal(at, Assert.Single(Active("EnemyExplosion(Clone)")).transform.position);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		// The shot-down enemy has stopped being kinematic.
		Assert.False(rammed.rigidbody.isKinematic);

		host.Execute("post OnTouchedScreenAccel false");
		GameObject passing = EnemyAtThePlane();
		// After the release, the second enemy adds no shoot-down and stays kinematic, so it passes
		// through.
		Assert.Single(shotDown);
		Assert.True(passing.rigidbody.isKinematic);
		// Under nitro, neither enemy destroys the plane.
		Assert.Empty(destroyed);
	}

	[Fact]
	public void AnEnemyDestroysThePlaneUnlessItAccelerates()
	{
		Play();
		var destroyed = Posted(NotificationType.OnPlayerDestroyed);
		host.Execute("post OnTouchedScreenAccel true");
		GameObject rammed = EnemyAtThePlane();
		Assert.Empty(destroyed);
		// An accelerating plane survives the hit and the enemy falls under gravity.
		Assert.True(rammed.rigidbody.useGravity);

		host.Execute("post OnTouchedScreenAccel false");
		EnemyAtThePlane();
		Assert.Single(destroyed);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		host.Execute("wait 1");
		// Within a second the wrecked plane has dropped below -2.5 and the explosion effect is
		// gone.
		Assert.True(player.transform.position.y < -2.5f);
		Assert.Null(GameObject.Find("Explosion(Clone)"));
	}

	[Fact]
	public void PlayAgainPutsThePlaneBackBlinkingAndInvulnerableForSixSeconds()
	{
		Play();
		var destroyed = Posted(NotificationType.OnPlayerDestroyed);
		EnemyAtThePlane();
		host.Execute("post OnPressedPlayAgain");
		// Play again returns the plane to (0, -2, 0), and its renderer is off at that moment
		// because it is blinking.
		Assert.Equal(new Vector3(0, -2, 0), player.transform.position);
		Assert.False(player.renderer.enabled);
		EnemyAtThePlane();
		// During the window a second enemy does not add a crash, so the count stays at one.
		Assert.Single(destroyed);

		// A power-up picked up in the window ends the one before.
		var multiplier = Posted(NotificationType.OnScoreMultiplierChanged);
		PickUp(PowerUp.Magnet);
		PickUp(PowerUp.DoubleScore);
		// Picking up double score ended the magnet: its bar is gone and the coin target is back at
		// zero.
		Assert.Null(GameObject.Find("MagnetBar"));
		Assert.Equal(Vector3.zero, CoinObject.TargetPosition);
		PickUp(PowerUp.Magnet);
		// The magnet in turn ends double score, which posts the multiplier back to 1.
		Assert.Null(GameObject.Find("Double"));
		Assert.Equal(1, multiplier.Last().userInfo);

		// About 5.7 seconds after play again, counting the 0.1 second enemy wait and the pickup
		// frames, the plane is still a trigger; about half a second later, past six seconds, it no
		// longer is.
		host.Execute("wait 5.6");
		Assert.True(player.collider.isTrigger);
		host.Execute("wait 0.5");
		Assert.False(player.collider.isTrigger);
	}

	[Fact]
	public void CoinsFlyToThePlaneAndGoBackToThePool()
	{
		Play();
		var got = Posted(NotificationType.OnCoinGet);
		var back = Posted(NotificationType.OnCoinDespawn);
		host.Execute("post OnCoinSpawn");
		GameObject[] coins = Active("Coin(Clone)");
		// A coin spawn lays out three to five coins, all at the plane's height of -2.
		Assert.InRange(coins.Length, 3, 5);
		Assert.All(coins, coin => Assert.Equal(-2, coin.transform.position.y));

		// Puts the plane under the first coin's x, so that coin flies to it.
		player.transform.position = new Vector3(coins[0].transform.position.x, -2, 0);
		host.Execute("wait 7");
		Assert.Contains(got, note => note.userInfo == coins[0]);
		// By seven seconds every coin in the row has gone back to the pool, each posting
		// OnCoinDespawn once.
		Assert.Equal(coins.Length, back.Count);
		Assert.Empty(Active("Coin(Clone)"));
	}

	[Fact]
	public void CoinSpeedIsKeptThroughACrashAndRestoredOnPlayAgain()
	{
		Play();
		host.Execute("post OnSpeedUp 5");
		// A speed-up of 5 brings the coins' z velocity to -25.
		Assert.Equal(-25, CoinObject.CoinsZVelocity);
		host.Execute("post OnPlayerDestroyed");
		host.Execute("post OnSpeedUp 5");
		host.Execute("post OnPressedPlayAgain");
		// A speed-up posted during the crash does not change the value after play again.
		Assert.Equal(-25, CoinObject.CoinsZVelocity);
	}

	[Fact]
	public void EnemiesSpawnOneOrTwoAtSpawnPointsAndAFullPoolDropsTheRequest()
	{
		Play();
		host.Execute("post OnSpawnEnemy");
		// One request spawns one enemy; the multiple request adds a pair at different x.
		GameObject first = Assert.Single(Active("Enemy(Clone)"));
		host.Execute("post OnSpawnMultipleEnemies");
		GameObject[] pair = Active("Enemy(Clone)").Where(e => e != first).ToArray();
		Assert.Equal(2, pair.Length);
		Assert.NotEqual(pair[0].transform.position.x, pair[1].transform.position.x);
		EnemyAirplanePool pool = GameObject.Find("GameLogic").GetComponent<EnemyAirplanePool>();
		// The enemy wears one of the textures listed on the pool.
		Assert.Contains(pair[0].renderer.material.mainTexture, pool.EnemiesTextures);

		host.Execute("post OnSpawnMultipleEnemies");
		host.Execute("post OnSpawnEnemy");
		// 1 + 2 + 2 = 5 enemies fill the pool, so the last single request adds none and the count
		// stays 5.
		Assert.Equal(5, Active("Enemy(Clone)").Length);
	}

	[Fact]
	public void EnemySpeedUpsEaseInOverASecondOrComeAtOnceWhileAccelerating()
	{
		Play();
		host.Execute("post OnSpawnEnemy");
		EnemyBehaviour enemy = Active("Enemy(Clone)")[0].GetComponent<EnemyBehaviour>();
		host.Execute("post OnSpeedUp 2");
		host.Execute("wait 0.5");
		// A +2 speed-up eases in over a second: halfway through, the final speed is near 11, on
		// its way from 10 to 12.
		Assert.InRange(enemy.FinalSpeed, 10.5f, 11.5f);
		host.Execute("wait 0.6");
		Assert.Equal(12, enemy.Speed);

		host.Execute("post OnTouchedScreenAccel true");
		host.Execute("post OnSpeedUp 2");
		// While accelerating, the next +2 is applied at once, 12 to 14.
		Assert.Equal(14, enemy.Speed);
	}

	[Fact]
	public void DamagePastTheHitPointsShootsTheEnemyDownOnceIntoTheWaterAndBackToThePool()
	{
		Play();
		var destroyed = Posted(NotificationType.OnEnemyDestroyed);
		var water = Posted(NotificationType.OnEnemyHitWater);
		host.Execute("post OnSpawnEnemy");
		GameObject enemy = Active("Enemy(Clone)")[0];
		// A hit of 10 is below the hit points, so nothing is posted yet.
		enemy.GetComponent<EnemyBehaviour>().ReceiveDamage(10);
		Assert.Empty(destroyed);
		enemy.GetComponent<EnemyBehaviour>().ReceiveDamage(10);
		enemy.GetComponent<EnemyBehaviour>().ReceiveDamage(10);
		// Three hits total 30 and only one OnEnemyDestroyed is posted.
		Assert.Single(destroyed);

		host.Execute("wait 5");
		Assert.Single(water);
		// Within five seconds the wreck hits the water once and is deactivated back into the pool.
		Assert.False(enemy.activeSelf);
	}

	[Fact]
	public void EffectsShowAtThePostedPositionForASecondAndAFullPoolDropsTheRequest()
	{
		Play();
		// Each pairing links an effect's notification to the name of the pooled effect it shows.
		foreach (var effect in new[] { (NotificationType.OnEnemyDestroyed, "EnemyExplosion(Clone)"), (NotificationType.OnEnemyReceiveDamage, "EnemyHit(Clone)"), (NotificationType.OnEnemyHitWater, "WaterSplash(Clone)") })
		{
			NotificationCenter.defaultCenter.postNotification(new Vector3Notification(effect.Item1, new Vector3(1, 2, 3)));
			Assert.Equal(new Vector3(1, 2, 3), Assert.Single(Active(effect.Item2)).transform.position);
		}
		for (int i = 0; i < 10; i++)
			NotificationCenter.defaultCenter.postNotification(new Vector3Notification(NotificationType.OnEnemyHitWater, Vector3.zero));
		// With the splash from the loop still active, 11 splashes are asked for but only 10 are
		// active, so the pool holds 10 and the extra request is dropped.
		Assert.Equal(10, Active("WaterSplash(Clone)").Length);

		host.Execute("wait 1.1");
		// Every effect goes back to its pool after about a second.
		Assert.Empty(Active("WaterSplash(Clone)"));
	}

	[Fact]
	public void APowerUpShowsItsMeshFliesInAndIsPickedUpThenAsksToDespawn()
	{
		Play();
		var used = Posted(NotificationType.OnPowerUpUsed);
		var despawn = Posted(NotificationType.OnPowerUpDespawn);
		GameObject item = GameObject.Find("MagnetPowerUp");
		GameObject halo = item.transform.FindChild("Halo").gameObject;
		// GetComponentsInChildren includes the root itself, so Skip(1) leaves the children in
		// order: the mesh named after the kind, then the halo.
		Assert.Equal(new[] { "Magnet", "Halo" }, item.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.gameObject.name));
		// The item comes in far ahead, between z 90 and 100, already turned and with an enlarged
		// halo.
		Assert.InRange(item.transform.position.z, 90, 100);
		Assert.NotEqual(0, item.transform.rotation.y);
		Assert.InRange(halo.transform.localScale.x, 1.05f, 2);

		player.transform.position = new Vector3(3, -2, 0);
		// Placed five units ahead of the plane, the item reaches it within 0.3 seconds and posts
		// OnPowerUpUsed once, with itself as userInfo.
		item.transform.position = new Vector3(3, -2, 5);
		host.Execute("wait 0.3");
		Assert.Same(item, Assert.Single(used).userInfo);
		Assert.False(halo.activeSelf);
		player.transform.position = Vector3.zero;
		host.Execute("wait 1");
		// A second after the pickup, one despawn request has been posted.
		Assert.Single(despawn);

		host.Execute("wait 1.2");
		// More despawn requests follow later; the test only requires more than one.
		Assert.True(despawn.Count > 1);
	}

	[Fact]
	public void GameOverButtonsPostPlayAgainAndReturnToMenuOnADesktop()
	{
		// Loads the scene without waiting out the intro, since only the game over buttons are
		// used.
		host = Scene("GamePlay");
		var again = Posted(NotificationType.OnPressedPlayAgain);
		var menu = Posted(NotificationType.OnPressedReturnToMenu);
		host.Execute("tap PlayAgain");
		Assert.Single(again);
		host.Execute("tap EndButton");
		Assert.Single(menu);
		// The end button posts only a return to the menu; the play again count stays at one.
		Assert.Single(again);
	}
}
