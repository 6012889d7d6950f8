/*
 * Moves a spinning power-up pickup toward negative z and posts OnPowerUpDespawn when it passes z =
 * -20, or one second after the player touches it. On pickup it posts OnPowerUpUsed with itself,
 * which PlayerControls.UsePowerUp reads.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Collider))]
public class PowerUpObject : MonoBehaviour {

	/// <summary>
	/// Static, so one value sets the z speed of every pickup: -20 units per second.
	/// </summary>
	public static float PowerUpsZVelocity = -20;

	public PowerUp type;

	GameObject Nitro, Magnet, DoubleScore, halo;
	ParticleSystem pick;

	bool pausedUpdate;

	// Use this for initialization
	void Start () {
		// The four children must exist. SetPowerUpMesh uses them, so it can only run after Start.
		Nitro = transform.FindChild("Nitro").gameObject;
		Magnet = transform.FindChild("Magnet").gameObject;
		DoubleScore = transform.FindChild("DoubleScore").gameObject;
		halo = transform.FindChild("Halo").gameObject;

		SetPowerUpMesh();

		pick = GetComponentInChildren<ParticleSystem>();
	}

	public void SetPowerUpMesh()
	{
		DeactivateMeshes();
		switch (type) {
		case PowerUp.Nitro:
			Nitro.SetActive(true);
			break;
		case PowerUp.Magnet:
			Magnet.SetActive(true);
			break;
		case PowerUp.DoubleScore:
			DoubleScore.SetActive (true);
			break;
		default:
			break;
		}
	}

	void DeactivateMeshes()
	{
		Nitro.SetActive (false);
		Magnet.SetActive (false);
		DoubleScore.SetActive (false);
	}

	// Update is called once per frame
	void Update () {
		if(!pausedUpdate)
		{
			transform.Rotate(Vector3.up, 180f*Time.deltaTime, Space.World);
			transform.Translate(Vector3.forward * PowerUpsZVelocity * Time.deltaTime, Space.World);
			
			// Posted each frame while the pickup stays below -20 and is not paused.
			if(transform.position.z < -20)
			{
				NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnPowerUpDespawn, gameObject));
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.GetComponentInParent<PlayerControls>() != null)
		{
			Notification msg = new Notification(NotificationType.OnPowerUpUsed, gameObject);
			NotificationCenter.defaultCenter.postNotification(msg);

			audio.Play();
			pick.Play();
			DeactivateMeshes();

			collider.enabled=false;
			halo.SetActive(false);

			// Movement and despawn checks stop until CallDespawn runs. CallDespawn restores the
			// collider and halo but not the meshes, which stay hidden until SetPowerUpMesh runs
			// again.
			pausedUpdate = true;

			Invoke("CallDespawn", 1);
		}
	}

	void CallDespawn()
	{
		collider.enabled=true;
		halo.SetActive(true);
		pausedUpdate = false;

		Notification msg = new Notification(NotificationType.OnPowerUpDespawn, gameObject);
		NotificationCenter.defaultCenter.postNotification(msg);
	}
}
