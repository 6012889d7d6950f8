/*
 * Builds each named scene by creating objects in code and wiring their components to one another,
 * as the game scripts expect to find them. Build is called with the scene name and picks one
 * builder. The builders share small helpers: Make places a new object under an optional parent,
 * Button adds a collider and a click action, Label adds a text widget, Fade adds the fade overlay,
 * and Texture makes a blank sized texture. Textures, clips and meshes are empty objects that only
 * carry names and sizes.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds each scene in code, as the editor would have saved it, with blank placeholders for art
/// and sound.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The name must match exactly. An unknown name prints a message and builds nothing, and
	/// "loaded" is printed only after a builder ran.
	/// </summary>
	public static void Build(string scene)
	{
		switch (scene)
		{
			case "MainMenu": MainMenu(); break;
			case "HowToPlay": HowToPlay(); break;
			case "GamePlay": GamePlay(); break;
			case "Configuration": Configuration(); break;
			case "Coins": Coins(); break;
			default:
				Console.WriteLine("no scene named " + scene);
				return;
		}
		Console.WriteLine("scene " + scene + " loaded");
	}

	private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject made = new GameObject(name);
		// The parent is set before localPosition, so the coordinates are relative to the parent.
		// Without a parent they are world coordinates.
		if (parent != null) made.transform.parent = parent.transform;
		made.transform.localPosition = new Vector3(x, y, z);
		return made;
	}

	private static GameObject Button(string name, GameObject parent, Action onClick)
	{
		GameObject button = Make(name, parent);
		// The collider lets UICamera.Click refuse the button once the collider is disabled.
		button.AddComponent<BoxCollider>();
		button.AddComponent<UIButton>().onClick = onClick;
		return button;
	}

	private static UILabel Label(string name, GameObject parent)
	{
		return Make(name, parent).AddComponent<UILabel>();
	}

	private static void Fade()
	{
		GameObject fade = Make("SceneFade");
		// The overlay starts fully transparent. SceneFade later raises the alpha of this sprite,
		// which it finds as its UIWidget.
		fade.AddComponent<UISprite>().alpha = 0;
		fade.AddComponent<SceneFade>();
	}

	private static Texture2D Texture(string name, int width, int height)
	{
		// Only the name and size carry meaning, for the texture's name and size.
		return new Texture2D(width, height) { name = name };
	}

	private static void MainMenu()
	{
		GameObject menu = Make("PlanePicker");
		PickPlayerConfiguration picker = menu.AddComponent<PickPlayerConfiguration>();
		// The array length is set by PickPlayerConfiguration itself. One sprite object, Plane1
		// onward, is made per slot.
		for (int i = 0; i < picker.ButtonPositions.Length; i++)
		{
			GameObject plane = Make("Plane" + (i + 1), menu);
			plane.AddComponent<UISprite>();
			picker.ButtonPositions[i] = plane.transform;
		}
		picker.ButtonUnlockAll = Make("UnlockAll", menu);
		// UnlockAll gets a button but no collider and no click action here.
		picker.ButtonUnlockAll.AddComponent<UIButton>();
		picker.ButtonUnlockAllLabel = Make("UnlockAllLabel", picker.ButtonUnlockAll);
		picker.ButtonUnlockAllLabel.AddComponent<UILabel>().text = "UNLOCK ALL";
	}

	private static void HowToPlay()
	{
		GameObject tutorial = Make("HowToPlay");
		AudioSource click = tutorial.AddComponent<AudioSource>();
		// The click sound plays through the tutorial object's own AudioSource.
		tutorial.AddComponent<HowToPlayEventHandler>().ClickAudio = click;
	}

	private static void Configuration()
	{
		GameObject menu = Make("ConfigurationMenu");
		ConfigurationMenu settings = menu.AddComponent<ConfigurationMenu>();
		// Each click action is bound to the menu instance made just above. The sound button is
		// kept on the menu and given an Icon sprite child.
		settings.SoundButton = Button("SoundButton", menu, settings.ToggleSound);
		Make("Icon", settings.SoundButton).AddComponent<UISprite>();
		Button("BackButton", menu, settings.GoBack);
		Button("LeaderboardButton", menu, settings.ShowLeaderboard);
		Button("ContactButton", menu, settings.ContactUs);
		Button("RateButton", menu, settings.RateUs);
		// The fade overlay is created last, outside the menu's hierarchy.
		Fade();
	}

	private static void Coins()
	{
		GameObject menu = Make("CoinsMenu");
		CoinsMenu shop = menu.AddComponent<CoinsMenu>();
		shop.PriceSmallCoins = Label("PriceSmallCoins", menu);
		shop.PriceMediumCoins = Label("PriceMediumCoins", menu);
		shop.PriceBigCoins = Label("PriceBigCoins", menu);
		shop.QuantitySmallCoins = Label("QuantitySmallCoins", menu);
		shop.QuantityMediumCoins = Label("QuantityMediumCoins", menu);
		shop.QuantityBigCoins = Label("QuantityBigCoins", menu);
		// Coins is passed as a GameObject rather than a label, so the UILabel is added separately.
		shop.Coins = Make("Coins", menu);
		shop.Coins.AddComponent<UILabel>();
		Button("BuyCoinsLittle", menu, shop.BuyCoinsLittle);
		Button("BuyCoinsMedium", menu, shop.BuyCoinsMedium);
		Button("BuyCoinsBig", menu, shop.BuyCoinsBig);
		Button("BackButton", menu, shop.GoBack);
		Fade();
	}

	private static void GamePlay()
	{
		// The camera sits 30 units behind the play position, at the same height of -2.
		Camera camera = Make("Main Camera", null, 0, -2, -30).AddComponent<Camera>();

		// The explosion is made as a prefab and given its components, then passed to the player as
		// a Transform.
		GameObject explosion = Engine.Prefab("Explosion");
		explosion.AddComponent<ParticleSystem>();
		explosion.AddComponent<DestroyExplosion>();

		// The plane glides in from behind the camera to its play position, at the coins' height.
		GameObject player = Make("Player", null, 0, -2, -15);
		// The tag lets other scripts tell the player's object apart.
		player.tag = "Player";
		player.AddComponent<Renderer>();
		player.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
		// Gravity is off so that only the controls move the plane.
		player.AddComponent<Rigidbody>().useGravity = false;
		player.AddComponent<AudioSource>();
		PlayerControls controls = player.AddComponent<PlayerControls>();
		controls.GameCamera = camera;
		controls.MotorSound = new AudioClip();
		// StartPosition matches the player's initial z of -15, and GamePlayPosition is at z 0, 15
		// units ahead.
		controls.StartPosition = Make("StartPosition", null, 0, -2, -15).transform;
		controls.GamePlayPosition = Make("GamePlayPosition", null, 0, -2, 0).transform;
		controls.ExplosionPrefab = explosion.transform;
		// The engines sit 1 unit to either side of the plane, in its local space.
		controls.LeftEngine = Make("LeftEngine", player, -1).AddComponent<ParticleSystem>();
		controls.RightEngine = Make("RightEngine", player, 1).AddComponent<ParticleSystem>();
		// A linear curve that maps 0 to 0 and 1 to 1.
		controls.Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

		GameObject logic = Make("GameLogic");
		GameObject coin = Engine.Prefab("Coin");
		// The coin template is inactive, so only copies made by CoinPool take part in play.
		coin.SetActive(false);
		coin.AddComponent<AudioSource>();
		coin.AddComponent<Renderer>();
		// A trigger collider reports overlaps without a physical collision.
		coin.AddComponent<BoxCollider>().isTrigger = true;
		Make("Sparkle", coin).AddComponent<ParticleSystem>();
		coin.AddComponent<CoinObject>();
		logic.AddComponent<CoinPool>().coin = coin;

		GameObject enemy = Engine.Prefab("Enemy");
		enemy.tag = "Enemy";
		enemy.AddComponent<Renderer>();
		enemy.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
		Rigidbody body = enemy.AddComponent<Rigidbody>();
		// Kinematic enemies are moved by their scripts, and physics does not push them.
		body.isKinematic = true;
		body.useGravity = false;
		enemy.AddComponent<EnemyBehaviour>();
		EnemyAirplanePool enemies = logic.AddComponent<EnemyAirplanePool>();
		enemies.EnemyPrefab = enemy;
		for (int i = 0; i < enemies.PositionForEnemy.Length; i++)
		{
			// Spawn points stand at x = i - 1, so the first three are at -1, 0 and 1, at z 60. The
			// 180-degree turn about up makes them face -z, toward the player.
			enemies.PositionForEnemy[i] = Make("EnemySpawn" + (i + 1), null, i - 1, -2, 60).transform;
			enemies.PositionForEnemy[i].rotation = Quaternion.AngleAxis(180, Vector3.up);
		}
		for (int i = 0; i < enemies.EnemiesTextures.Length; i++)
			enemies.EnemiesTextures[i] = Texture("Enemy" + (i + 1), 256, 256);

		ParticlesPool effects = logic.AddComponent<ParticlesPool>();
		effects.enemyExplosionParticle = Effect("EnemyExplosion");
		effects.hitEnemyExplosionParticle = Effect("EnemyHit");
		effects.waterParticle = Effect("WaterSplash");

		foreach (string bar in new[] { "NitroBar", "MagnetBar", "DoubleScoreBar" })
			Make("Progress", Make(bar)).AddComponent<UISprite>();
		Make("Double").AddComponent<UILabel>().text = "x2";

		// One power-up of each kind, off the plane's line, arriving 5, 15 and 25 s after the intro.
		PowerUp[] kinds = { PowerUp.Magnet, PowerUp.Nitro, PowerUp.DoubleScore };
		// These are the x positions of the Magnet, Nitro and DoubleScore power-ups, in the order
		// of kinds.
		float[] columns = { 3, -3, 5 };
		for (int i = 0; i < kinds.Length; i++)
		{
			// The power-ups stand at z 300, 500 and 700 on the plane's height.
			GameObject powerUp = Make(kinds[i] + "PowerUp", null, columns[i], -2, 300 + 200 * i);
			powerUp.AddComponent<AudioSource>();
			powerUp.AddComponent<ParticleSystem>();
			powerUp.AddComponent<BoxCollider>().isTrigger = true;
			// Every power-up carries all three meshes, whatever its kind.
			foreach (string mesh in new[] { "Nitro", "Magnet", "DoubleScore" })
				Make(mesh, powerUp).AddComponent<Renderer>();
			Make("Halo", powerUp).AddComponent<HaloParticle>();
			powerUp.AddComponent<PowerUpObject>().type = kinds[i];
		}

		GameObject background = Make("Background");
		background.AddComponent<UITexture>();
		GUITextureResolution resolution = background.AddComponent<GUITextureResolution>();
		// Four backgrounds of different sizes are supplied for GUITextureResolution to choose
		// from.
		resolution.calculatePixelSize = true;
		resolution.texIphone960X2 = Texture("Background960", 640, 960);
		resolution.texIphone1136X2 = Texture("Background1136", 640, 1136);
		resolution.texIpad = Texture("BackgroundIpad", 768, 1024);
		resolution.texIpadX2 = Texture("BackgroundIpadX2", 1536, 2048);

		// Two separate objects each carry a GameOver script.
		Make("PlayAgain").AddComponent<GameOver>();
		Make("EndButton").AddComponent<GameOver>();
	}

	private static GameObject Effect(string name)
	{
		GameObject effect = Engine.Prefab(name);
		effect.AddComponent<ParticleSystem>();
		effect.AddComponent<Particles>();
		return effect;
	}
}
