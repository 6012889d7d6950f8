/*
 * Moves a pooled enemy forward along its local z axis at FinalSpeed, wobbling its rotation until
 * it dies. Speed rises in steps: an OnSpeedUp note sets the step and CanIncrementSpeed, and Update
 * then blends EditableSpeed toward Speed plus the step over one second. While the screen is
 * touched, the enemy instead lerps toward MaxSpeedLimiter, a touch ceiling kept above Speed.
 * ReceiveDamage posts the destroyed notification and turns the body into a falling rigid body.
 * Dropping below the water line posts a splash once, and leaving view deactivates the object back
 * into the pool.
 */
using UnityEngine;

public class EnemyBehaviour : MonoBehaviour {
	
	public float Speed = 10.0f;
	public float EditableSpeed = 10.0f;
	public float SpeedIncrement = 1.5f;
	public float MaxSpeedLimiter = 25.0f;
	public float EditableTouchSpeed;

	public float Oscillation = 0.05f;
	public float MaxSpeed;

	public float FinalSpeed;

	private Vector3 enemyDir;
	private float timeForSpeed;
	private float timeForMaxSpeed;
	private float hitPoints;

	private bool touchedScreen = false;
	private bool CanIncrementSpeed = false;
	private bool WaterInstantiated = false;
	private bool dead = false;

	private GameObject player;

	private Vector3Notification destroyMessage;
	private Vector3Notification waterMessage;
	
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");

		dead = false;

		MaxSpeed = MaxSpeedLimiter;

		timeForSpeed = 0;
		timeForMaxSpeed = 0;

		enemyDir = new Vector3(0,0,FinalSpeed);

		CanIncrementSpeed = false;

		// Both messages are created once; only their position is updated before each post.
		destroyMessage = new Vector3Notification(NotificationType.OnEnemyDestroyed, transform.position);

		waterMessage = new Vector3Notification(NotificationType.OnEnemyHitWater, transform.position);
	}

	/// <summary>
	/// Listeners follow enable and disable, so inactive pooled enemies receive no notifications.
	/// </summary>
	void OnEnable(){
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnTouchedScreenAccel), NotificationType.OnTouchedScreenAccel);
		
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnSpeedUp), NotificationType.OnSpeedUp);
	}
	
	void OnDisable(){
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnTouchedScreenAccel), NotificationType.OnTouchedScreenAccel);
		
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnSpeedUp), NotificationType.OnSpeedUp);
	}

	// Update is called once per frame
	void Update () {
		
		// WaterInstantiated makes the water notice fire once per life; OnBecameInvisible clears
		// it.
		if(transform.position.y < -5.9f && !WaterInstantiated){
			waterMessage.varVector3 = new Vector3(transform.position.x, -5.99f, transform.position.z);
			NotificationCenter.defaultCenter.postNotification(waterMessage);
			WaterInstantiated = true;
		}

		transform.Translate(enemyDir * Time.deltaTime);

		if(!dead){
			// Only the x component is replaced, with a sine wobble at three radians per second
			// scaled by Oscillation.
			transform.rotation = new Quaternion(Mathf.Sin(Time.time*3) * Oscillation, transform.rotation.y, transform.rotation.z, transform.rotation.w);
		}

		if(touchedScreen){
			// Keeps the touch ceiling above the base speed: with Speed 25 and a step of 1.5,
			// MaxSpeedLimiter becomes 26.5.
			if(Speed >= MaxSpeedLimiter){
				MaxSpeedLimiter = Speed + SpeedIncrement;
			}

			// A raised ceiling restarts the one-second lerp from FinalSpeed up to it; after one
			// second, MaxSpeed is pinned to the touch speed reached.
			if(MaxSpeedLimiter > MaxSpeed){
				MaxSpeed = MaxSpeedLimiter;
				timeForMaxSpeed = 0.0f;
			}
			timeForMaxSpeed += Time.deltaTime;

			if(timeForMaxSpeed < 1.0f){
				EditableTouchSpeed = Mathf.Lerp(FinalSpeed,MaxSpeedLimiter, timeForMaxSpeed);
			} else {
				MaxSpeed = EditableTouchSpeed;
			}
		} else {
			timeForMaxSpeed = 0.0f;
			EditableTouchSpeed = 0.0f;
		}

		if(CanIncrementSpeed){
			// Without touch, the step is spread over one second before Speed is committed; while
			// touched, both speeds jump by the step at once.
			if(!touchedScreen){
				timeForSpeed += Time.deltaTime;
				
				if(timeForSpeed < 1.0f){
					EditableSpeed = Mathf.Lerp(Speed,Speed + SpeedIncrement, timeForSpeed);
				} else {
					Speed = Speed + SpeedIncrement;
					timeForSpeed = 0.0f;
					CanIncrementSpeed = false;
				}
			} else {
				EditableSpeed = EditableSpeed + SpeedIncrement;
				Speed = Speed + SpeedIncrement;
				CanIncrementSpeed = false;
			}
		}
		
		if(touchedScreen){
			FinalSpeed = EditableTouchSpeed;
		} else {
			FinalSpeed = EditableSpeed;
		}
		enemyDir.z = FinalSpeed;


		//Trackear playa
		if(player != null){
			Vector3 playerDirection = player.transform.position - transform.position;
			playerDirection.Normalize();
		}

	}

	/// <summary>
	/// Leaving every camera's view returns the object to the pool as inactive.
	/// </summary>
	void OnBecameInvisible(){
		WaterInstantiated = false;
		gameObject.SetActive(false);
	}

	public void Destroyed(){
		transform.Rotate(Vector3.up, 0, Space.Self);
		transform.rigidbody.isKinematic = false;
		transform.rigidbody.useGravity = true;
		// Hands the body to physics and pushes it down and sideways; the force is applied five
		// units to the right of the centre, so the body also spins.
		transform.rigidbody.AddForceAtPosition(new Vector3(20.0f, -80.0f, 0.0f), transform.position + new Vector3(5,0,0));
	}

	public void resetRigidbody(){
		transform.rigidbody.isKinematic = true;
	}
	
	public void ReceiveDamage(float damage){
		hitPoints -= damage;

		// Once dead is set, further hits post nothing more.
		if(!dead && hitPoints <= 0.0f){
			dead = true;
			destroyMessage.varVector3 = transform.position;
			NotificationCenter.defaultCenter.postNotification(destroyMessage);

			Destroyed();
		}
	}

	private void OnTouchedScreenAccel(Notification note){
		BoolNotification touched = note as BoolNotification;

		touchedScreen = touched.varBool;
	}

	private void OnSpeedUp(Notification note){
		FloatNotification increment = note as FloatNotification;

		SpeedIncrement = increment.varFloat;

		CanIncrementSpeed = true;
	}

	public bool TouchedScreen{
		set {
			touchedScreen = value;
		}
	}

	public bool Dead{
		set {
			dead = value;
		}
	}

	public float HP{
		set {
			hitPoints = value;
		}
	}

}
