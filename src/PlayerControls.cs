/*
 * Flies the player plane: an intro glide from StartPosition to GamePlayPosition, then
 * accelerometer steering clamped to the screen, enemy collisions, timed power-ups and a respawn
 * with a blinking invulnerable period. Update branches on planeDestroyed, which clears power-ups
 * each frame, and on planeOnIntro, which glides until the curve reaches 1 and then posts
 * OnIntroDone. Otherwise it steers and counts down the power-up and restart timers. Notifications
 * bring in pickups, the screen-touch acceleration that toggles invencible, and play-again, while
 * the plane posts intro, destruction, nitro and score-multiplier changes.
 */
using UnityEngine;
using System.Collections;

public class PlayerControls : MonoBehaviour {

	const float INVULNERABLE_MAX_TIME = 6f;
	const float POWER_UP_DURATION = 7f;

	public Camera GameCamera;
	public AudioClip MotorSound;
	public Transform StartPosition;
	public Transform GamePlayPosition;
	public Transform ExplosionPrefab;
	public ParticleSystem LeftEngine;
	public ParticleSystem RightEngine;

	public float Speed = 1f;
	public float Oscillation = 0.02f;
	public AnimationCurve Curve;

	Vector3 PlayerOriginPos;

	float totalSteps;
	float blinkTime;
	float maxBlinkTime;
	float step, halfScreenWidth;
	float invulnerableTimer;
	
	bool invencible;
	bool planeDestroyed;
	bool planeOnIntro;
	bool planeBlinking;
	bool restartPlane;

	BoxCollider boxCollider;
	Vector3Notification destroyMessage;
	

	PowerUp currentPowerUp;
	GameObject NitroBar, MagnetBar, DoubleScoreBar;
	UISprite NitroProgress, MagnetProgress, DoubleScoreProgress;
	/// <summary>
	/// Extra seconds added to the base power-up length, set in Start from the chosen plane's
	/// upgrade level plus 1.
	/// </summary>
	float NitroExtraDuration, MagnetExtraDuration, DoubleScoreExtraDuration;

	GameObject doubleScoreSign;

	void Start () 
	{
		totalSteps = 0;
		blinkTime = 0;
		planeDestroyed = false;
		halfScreenWidth = Screen.width * 0.5f;
		planeOnIntro = true;
		planeBlinking = false;
		invencible = false;
		boxCollider = gameObject.GetComponent<BoxCollider>();
		destroyMessage = new Vector3Notification(NotificationType.OnEnemyDestroyed, transform.position);

		//---Notifications Listeners---//
		NotificationCenter.defaultCenter.addListener(OnTouchedScreenAccel, NotificationType.OnTouchedScreenAccel);
		NotificationCenter.defaultCenter.addListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
		NotificationCenter.defaultCenter.addListener(UsePowerUp, NotificationType.OnPowerUpUsed);


		NitroBar = GameObject.Find("NitroBar");
		NitroProgress = NitroBar.transform.FindChild("Progress").gameObject.GetComponent<UISprite>();
		NitroBar.SetActive(false);

		MagnetBar = GameObject.Find("MagnetBar");
		MagnetProgress = MagnetBar.transform.FindChild("Progress").gameObject.GetComponent<UISprite>();
		MagnetBar.SetActive(false);

		DoubleScoreBar = GameObject.Find("DoubleScoreBar");
		DoubleScoreProgress = DoubleScoreBar.transform.FindChild("Progress").gameObject.GetComponent<UISprite>();
		DoubleScoreBar.SetActive(false);

		doubleScoreSign = GameObject.Find("Double");
		doubleScoreSign.SetActive(false);

		// Picks the upgrade levels of the plane with index 0 to 3. Any other index leaves the
		// three extras at their default of 0, so power-ups last the base 7 seconds.
		switch(SingletonPlayerPref.Instance.PlayerAirplane)
		{
			case 0:
				NitroExtraDuration = 1 + SingletonPlayerPref.Instance.FirstNitroLevel;
				MagnetExtraDuration = 1 + SingletonPlayerPref.Instance.FirstMagnetLevel;
				DoubleScoreExtraDuration = 1 + SingletonPlayerPref.Instance.FirstScoreLevel;
				break;
			case 1:
				NitroExtraDuration = 1 + SingletonPlayerPref.Instance.SecondNitroLevel;
				MagnetExtraDuration = 1 + SingletonPlayerPref.Instance.SecondMagnetLevel;
				DoubleScoreExtraDuration = 1 + SingletonPlayerPref.Instance.SecondScoreLevel;
				break;
			case 2:
				NitroExtraDuration = 1 + SingletonPlayerPref.Instance.ThirdNitroLevel;
				MagnetExtraDuration = 1 + SingletonPlayerPref.Instance.ThirdMagnetLevel;
				DoubleScoreExtraDuration = 1 + SingletonPlayerPref.Instance.ThirdScoreLevel;
				break;
			case 3:
				NitroExtraDuration = 1 + SingletonPlayerPref.Instance.ForthNitroLevel;
				MagnetExtraDuration = 1 + SingletonPlayerPref.Instance.ForthMagnetLevel;
				DoubleScoreExtraDuration = 1 + SingletonPlayerPref.Instance.ForthScoreLevel;
				break;
		}


		currentPowerUp = PowerUp.None;		

		Init();
	}

	public void Init()
	{
		PlayerOriginPos = GamePlayPosition.position;
		transform.position = StartPosition.position;
		// step is the per-second increase of the curve input, scaled by path length: at a distance
		// of 15 units, step is 0.1, so totalSteps reaches 1 after 10 seconds.
		step = 1.5f / Vector3.Distance(PlayerOriginPos, StartPosition.position);
	}

	void OnDestroy()
	{
		//---Remove Notifications Listeners---//
		NotificationCenter.defaultCenter.removeListener(OnTouchedScreenAccel, NotificationType.OnTouchedScreenAccel);
		NotificationCenter.defaultCenter.removeListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
		NotificationCenter.defaultCenter.removeListener(UsePowerUp, NotificationType.OnPowerUpUsed);
	}
		

	void Update () 
	{
		if(!planeDestroyed)
		{
			if(planeOnIntro)
			{
				totalSteps += step * Time.deltaTime;
				float t = Curve.Evaluate(totalSteps);
				// Curve maps elapsed progress to the lerp fraction, which shapes the speed of the
				// glide. The intro ends on the first frame the curve output reaches 1.
				transform.position = Vector3.Lerp(StartPosition.position, PlayerOriginPos, t);
				// Only the z component of the rotation is rewritten, using a sine of time scaled
				// by Oscillation, which rocks the plane.
				transform.rotation = new Quaternion(transform.rotation.x, transform.rotation.y, Mathf.Sin(Time.time * 3.0f) * Oscillation, transform.rotation.w);

				if(t >= 1)
				{
					Notification intro = new Notification(NotificationType.OnIntroDone);
					NotificationCenter.defaultCenter.postNotification(intro);
					planeOnIntro = false;
				}
			}
			else
			{
				PowerUpBehaviour();

				// The shift is the tilt times the plane's offset from halfScreenWidth × 0.02. On
				// an 800-pixel screen that point is x = 8, so at x = 3 with Speed 1, tilt 0.5 and
				// a 0.02 s frame, x moves by +0.05.
				transform.position -= new Vector3((transform.position.x - (halfScreenWidth * 0.02f)) * Speed * Input.acceleration.x * Time.deltaTime,0,0);
				// The bank follows the tilt only within ±0.5; beyond that, the last rotation is
				// kept.
				if(Input.acceleration.x < 0.5f && Input.acceleration.x > -0.5f)
				{
					transform.rotation = new Quaternion(transform.rotation.x, transform.rotation.y, -1 * Input.acceleration.x * halfScreenWidth * 0.001f + Mathf.Sin(Time.time * 3.0f) * Oscillation, transform.rotation.w);
				}
				
				if(planeBlinking)
				{
					blinkTime += Time.deltaTime;
					
					if(blinkTime >= maxBlinkTime)
					{
						gameObject.GetComponent<BoxCollider>().enabled = true;
						planeBlinking = false;
					}
				}
				
				// After a restart this timer runs alongside the blink timer and also re-enables
				// the collider after INVULNERABLE_MAX_TIME (6 seconds), then clears its own flag.
				if(restartPlane)
				{
					invulnerableTimer += Time.deltaTime;
					if(invulnerableTimer >= INVULNERABLE_MAX_TIME)
					{
						invulnerableTimer = 0f;
						boxCollider.enabled = true;
						restartPlane = false;
					}
				}
				
				// The screen edges are taken at the plane's depth from the camera, at 10% and 90%
				// across the viewport, and the plane's x is clamped between them.
				float distance = (transform.position - GameCamera.transform.position).z;
				float leftBorder = GameCamera.ViewportToWorldPoint(new Vector3(0.1f, 0, distance)).x;
				float rightBorder = GameCamera.ViewportToWorldPoint(new Vector3(0.9f, 0, distance)).x;
				
				transform.position = new Vector3(Mathf.Clamp(transform.position.x, leftBorder, rightBorder), transform.position.y, transform.position.z);
			}
		}
		else
		{
			// This runs every frame while the plane is destroyed, so the nitro-off and
			// multiplier-1 notifications are posted each frame.
			DeactivateAllPowerUp();
		}
	}

	/// <summary>
	/// Only currentPowerUp is ticked. Its bar's fillAmount starts at 1 and drains by 1 / (7 +
	/// extra) per second until it is at or below 0.01, so with extra 1 a power-up lasts about 7.9
	/// seconds.
	/// </summary>
	void PowerUpBehaviour()
	{
		switch(currentPowerUp)
		{
			case PowerUp.Nitro:

					if(NitroProgress.fillAmount > 0.01f)
					{
						// fillAmount equals exactly 1 only on the first frame after UsePowerUp
						// sets it, so the nitro-on notification is posted once.
						if(NitroProgress.fillAmount == 1)
						{
							NotificationCenter.defaultCenter.postNotification(new BoolNotification(NotificationType.OnNitroAccel, true));
						}
					// During nitro the collider is an enabled trigger, so enemies are handled by
					// OnTriggerEnter instead of OnCollisionEnter.
					boxCollider.enabled = true;
					boxCollider.isTrigger = true;
					NitroProgress.fillAmount -= 1 / (POWER_UP_DURATION + NitroExtraDuration) * Time.deltaTime;
					}
					else
					{
						NotificationCenter.defaultCenter.postNotification(new BoolNotification(NotificationType.OnNitroAccel, false));
						NitroProgress.fillAmount = 1;
						NitroBar.SetActive(false);
						boxCollider.isTrigger = false;
						currentPowerUp = PowerUp.None;
					}


				break;

			case PowerUp.Magnet:
				
					if(MagnetProgress.fillAmount > 0.01f)
					{
						// CoinObject.TargetPosition follows the plane each frame while the magnet
						// lasts and is set to zero when it ends.
						CoinObject.TargetPosition = transform.position;
						MagnetProgress.fillAmount -= 1 / (POWER_UP_DURATION + MagnetExtraDuration) * Time.deltaTime;
					}
					else
					{
						CoinObject.TargetPosition = Vector3.zero;
						MagnetProgress.fillAmount = 1;
						MagnetBar.SetActive(false);
						currentPowerUp = PowerUp.None;
					}

				break;

			case PowerUp.DoubleScore:
						
						if(DoubleScoreProgress.fillAmount > 0.01f)
						{
							// As with nitro, the multiplier of 2 is posted once, on the first
							// frame, and reset to 1 on expiry.
							if(DoubleScoreProgress.fillAmount == 1)
							{
								NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnScoreMultiplierChanged, 2));
								doubleScoreSign.SetActive(true);
							}
							DoubleScoreProgress.fillAmount -= 1 / (POWER_UP_DURATION + DoubleScoreExtraDuration) * Time.deltaTime;
						}
						else
						{
							DoubleScoreProgress.fillAmount = 1;
							DoubleScoreBar.SetActive(false);
							doubleScoreSign.SetActive(false);
							currentPowerUp = PowerUp.None;

							NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnScoreMultiplierChanged, 1));
						}
				break;
		}
	}

	/// <summary>
	/// Resets all three power-ups whether or not they were active, turns off the trigger, and posts
	/// nitro off and multiplier 1.
	/// </summary>
	void DeactivateAllPowerUp()
	{
		NotificationCenter.defaultCenter.postNotification(new BoolNotification(NotificationType.OnNitroAccel, false));
		NitroProgress.fillAmount = 1;
		NitroBar.SetActive(false);
		boxCollider.isTrigger = false;
		currentPowerUp = PowerUp.None;

		CoinObject.TargetPosition = Vector3.zero;
		MagnetProgress.fillAmount = 1;
		MagnetBar.SetActive(false);
		currentPowerUp = PowerUp.None;

		DoubleScoreProgress.fillAmount = 1;
		DoubleScoreBar.SetActive(false);
		doubleScoreSign.SetActive(false);
		currentPowerUp = PowerUp.None;
		
		NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnScoreMultiplierChanged, 1));
	}

	void OnTouchedScreenAccel(Notification note)
	{
		BoolNotification msg = note as BoolNotification;

		if(msg.varBool)
		{
			invencible = true;
			LeftEngine.enableEmission = true;
			RightEngine.enableEmission = true;
		}
		else
		{
			invencible = false;
			LeftEngine.enableEmission = false;
			RightEngine.enableEmission = false;
		}

	}

	void OnCollisionEnter(Collision collision)
	{
		// Once the plane is destroyed, further collisions are ignored. Otherwise the touched
		// object's EnemyBehaviour is destroyed and, unless invencible is set, the plane is
		// destroyed too.
		if(!planeDestroyed)
		{
			EnemyBehaviour enemy = collision.gameObject.GetComponent<EnemyBehaviour>();
			enemy.Destroyed();
			if(!invencible)
			{
				playerDestroyed();
			}

		}
	}

	void OnTriggerEnter(Collider other)
	{
		// Enemies are handled here only while invencible is set and the post-restart blink has
		// ended.
		if(invencible && other.tag.Equals("Enemy") && !planeBlinking)
		{
			EnemyBehaviour enemy = other.gameObject.GetComponent<EnemyBehaviour>();
			
			// The single destroyMessage is reused with the enemy's position, which ParticlesPool's
			// OnEnemyDestroyed reads to place an explosion.
			destroyMessage.varVector3 = other.transform.position;
			NotificationCenter.defaultCenter.postNotification(destroyMessage);
			
			enemy.Destroyed();
			Instantiate(ExplosionPrefab, transform.position, transform.rotation);
		}
	}

	void playerDestroyed()
	{
		boxCollider.enabled = false;
		transform.Rotate(Vector3.up, 0, Space.Self);
		// Gravity and an off-centre force make the plane fall and spin. planeDestroyed, set last,
		// stops all steering in Update.
		transform.rigidbody.useGravity = true;
		
		transform.rigidbody.AddForceAtPosition(new Vector3(20.0f,20.0f,0.0f), transform.position + new Vector3(5,0,0));
		
		Instantiate(ExplosionPrefab, transform.position, transform.rotation);
		
		audio.Stop();
		
		Notification note = new Notification(NotificationType.OnPlayerDestroyed);
		NotificationCenter.defaultCenter.postNotification(note);
		planeDestroyed = true;
	}

	/// <summary>
	/// Toggles every child renderer off and on every 0.2 seconds until the duration ends, so a
	/// 6-second blink gives 15 off-on cycles. Afterwards the collider stops being a trigger and
	/// invencible is cleared.
	/// </summary>
	IEnumerator Blink(float duration)
	{
		float endTime = Time.time + duration;
		// StartCoroutine runs this body up to the first yield at once, so this enabling takes
		// effect after OnPressedPlayAgain has disabled the collider.
		boxCollider.enabled = true;
		while(Time.time < endTime)
		{
			Renderer[] rendererers = gameObject.GetComponentsInChildren<Renderer>();
			for(int i = 0; i < rendererers.Length; i++)
			{
				rendererers[i].enabled = false;
			}
			
			yield return new WaitForSeconds(0.2f);
			
			for(int i = 0; i < rendererers.Length; i++)
			{
				rendererers[i].enabled = true;
			}
			
			yield return new WaitForSeconds(0.2f);
		}

		boxCollider.isTrigger = false;
		invencible = false;
	}

	void UsePowerUp(Notification note)
	{
		// The previous power-up is reset first. During the restart window the collider keeps
		// its trigger, so the plane still passes through enemies.
		bool wasTrigger = boxCollider.isTrigger;
		DeactivateAllPowerUp();
		if(restartPlane)
		{
			boxCollider.isTrigger = wasTrigger;
		}

		// userInfo is the power-up's GameObject, as PowerUpObject posts it on pickup; its type
		// decides which bar to fill.
		PowerUp powerType = ((GameObject)note.userInfo).GetComponent<PowerUpObject>().type; 
		switch(powerType)
		{
			case PowerUp.Nitro:
				currentPowerUp = PowerUp.Nitro;
				NitroProgress.fillAmount = 1;
				NitroBar.SetActive(true);
				break;
			case PowerUp.Magnet:
				currentPowerUp = PowerUp.Magnet;
				MagnetProgress.fillAmount = 1;
				MagnetBar.SetActive(true);
				break;
			case PowerUp.DoubleScore:
				currentPowerUp = PowerUp.DoubleScore;
				DoubleScoreProgress.fillAmount = 1;
				DoubleScoreBar.SetActive(true);
				break;
		}

	}

	void OnPressedPlayAgain(Notification note)
	{
		// Restores the plane at GamePlayPosition with no intro, zero velocities, no gravity and
		// the engine loop playing. It also starts three overlapping 6-second timers:
		// planeBlinking, restartPlane and the Blink coroutine.
		invencible = true;
		planeDestroyed = false;
		gameObject.GetComponent<BoxCollider>().enabled = true; 
		boxCollider.isTrigger = true;
		restartPlane = true;
		planeOnIntro = false;
		transform.position = GamePlayPosition.position;
		transform.rotation = GamePlayPosition.rotation;
		transform.rigidbody.angularVelocity = Vector3.zero;
		transform.rigidbody.velocity = Vector3.zero;
		transform.rigidbody.useGravity = false;
		planeBlinking = true;
		blinkTime = 0f;
		maxBlinkTime = INVULNERABLE_MAX_TIME;
		gameObject.GetComponent<BoxCollider>().enabled = false; 
		audio.clip = MotorSound;
		audio.loop = true;
		audio.Play();
		StartCoroutine("Blink", INVULNERABLE_MAX_TIME);
	}
}
