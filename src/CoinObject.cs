using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Collider))]
public class CoinObject: MonoBehaviour
{
	public static float CoinsZVelocity = -20f;
	public static Vector3 TargetPosition = Vector3.zero;
	private ParticleSystem pick;
	private bool pausedUpdate;
	/// <summary>
	/// Static so the pickup pitch run is shared by all coins.
	/// </summary>
	private static float SoundPitch = 1f;
	private static float LastTimePicked = 0f;
	
	void Start ()
	{
		pick = GetComponentInChildren<ParticleSystem> ();
	}

	void Update ()
	{
		if (!pausedUpdate) {
			transform.Rotate (Vector3.up, 180f * Time.deltaTime);
			
			// Vector3.zero means no target. Within 5 units of the target along z, the coin eases
			// toward it, twice as fast on x as on z.
			if (TargetPosition != Vector3.zero) {
				if (transform.position.z - TargetPosition.z < 5f) {
					transform.position = new Vector3 (Mathf.Lerp (transform.position.x, TargetPosition.x, 10f * Time.deltaTime),
											transform.position.y,
											Mathf.Lerp (transform.position.z, TargetPosition.z, 5f * Time.deltaTime));
				} else {
					transform.Translate (
						Vector3.forward * CoinsZVelocity * Time.deltaTime, Space.World);
				}
			} else {
				transform.Translate (
						Vector3.forward * CoinsZVelocity * Time.deltaTime, Space.World);
			}

		

			// Below z = -25 the coin has passed the player and is returned to the pool.
			if (transform.position.z < -25f) {
				Notification n = new Notification (NotificationType.OnCoinDespawn, gameObject);
				NotificationCenter.defaultCenter.postNotification (n);
			}
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		if(other.gameObject.GetComponentInParent<PlayerControls>() != null) {
			IncreasePitch();//increments pitch for better sound efects
			audio.pitch = SoundPitch;
			audio.Play();//play sound
			pick.Play();//particle effect
			renderer.enabled = false;//hide coin
			collider.enabled = false;//remove collider
			pausedUpdate = true;//pause the coin script...we use it to hide the coin
			Notification n = new Notification(NotificationType.OnCoinGet, gameObject);
			NotificationCenter.defaultCenter.postNotification(n);//notify observers
			
			Invoke("CallDespawn", 1f);//wait a second for the sound to finish and respawn
		}
	}
	
	/// <summary>
	/// Quick pickups raise the pitch. After a gap of more than 2 s it restarts at 0.9, so three
	/// quick coins play at 0.9, 0.95 and 1.0.
	/// </summary>
	private void IncreasePitch() {
		if(Time.time - LastTimePicked > 2f) {//basically, if you get another coin before 2sec is spent, pitch increases
			SoundPitch = 0.9f;
		} else {
			SoundPitch += 0.05f;
		}
		
		LastTimePicked = Time.time;
	}
	
	void CallDespawn() {
		renderer.enabled = true;//show coin
		collider.enabled = true;//allow process collisions
		pausedUpdate = false;//play the coin script
		Notification n = new Notification(NotificationType.OnCoinDespawn, gameObject);
		NotificationCenter.defaultCenter.postNotification(n);//notify observers for process on despawn coin
	}
}
