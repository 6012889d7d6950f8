/*
 * Keeps three fixed pools of particle objects, created inactive under the GameLogic object in
 * Start, and plays one at a given position whenever an enemy is destroyed, damaged or hits water.
 * Each notification handler reads the position from a Vector3Notification, picks the first
 * inactive entry of its pool and hands it to ConfigureParticle, which activates and places it. The
 * Particles component on each entry turns it off again about one second later, which returns it to
 * the pool. When every entry of a pool is active, the event shows no particle.
 */
using UnityEngine;

public class ParticlesPool : MonoBehaviour
{
	public GameObject enemyExplosionParticle;
	public GameObject hitEnemyExplosionParticle;
	public GameObject waterParticle;
	public int PoolSize = 30;

	GameObject[] enemyExplosions;
	GameObject[] hitEnemyExplosions;
	GameObject[] waters;

	Vector3 positionForParticle;

	void Start()
	{
		// Integer division splits PoolSize evenly across the three pools and drops any remainder:
		// 30 gives 10 each, and 31 also gives 10 each.
		enemyExplosions = new GameObject[PoolSize / 3];
		hitEnemyExplosions = new GameObject[PoolSize / 3];
		waters = new GameObject[PoolSize / 3 ];

		// Pooled objects are parented to the object named GameLogic, so that object must exist
		// when Start runs.
		Transform particleSpawner = GameObject.Find("GameLogic").transform;

		for (int i = 0; i < enemyExplosions.Length; i++)
		{
			enemyExplosions[i] = Instantiate(enemyExplosionParticle, Vector3.zero, Quaternion.identity) as GameObject;
			enemyExplosions[i].transform.parent = particleSpawner;
			enemyExplosions[i].SetActive(false);
		}
		for (int i = 0; i < hitEnemyExplosions.Length; i++)
		{
			hitEnemyExplosions[i] = Instantiate(hitEnemyExplosionParticle, Vector3.zero, Quaternion.identity) as GameObject;
			hitEnemyExplosions[i].transform.parent = particleSpawner;
			hitEnemyExplosions[i].SetActive(false);
		}
		for (int i = 0; i < waters.Length; i++)
		{
			waters[i] = Instantiate(waterParticle, Vector3.zero, Quaternion.identity) as GameObject;
			waters[i].transform.parent = particleSpawner;
			waters[i].SetActive(false);
		}


		//---Notifications Listeners---//
		NotificationCenter.defaultCenter.addListener(OnEnemyDestroyed, NotificationType.OnEnemyDestroyed);
		NotificationCenter.defaultCenter.addListener(OnEnemyReceiveDamage, NotificationType.OnEnemyReceiveDamage);
		NotificationCenter.defaultCenter.addListener(OnEnemyHitWater, NotificationType.OnEnemyHitWater);
	}

	void OnDestroy()
	{
		//---Remove Notifications Listeners---//
		NotificationCenter.defaultCenter.removeListener(OnEnemyDestroyed, NotificationType.OnEnemyDestroyed);
		NotificationCenter.defaultCenter.removeListener(OnEnemyReceiveDamage, NotificationType.OnEnemyReceiveDamage);
		NotificationCenter.defaultCenter.removeListener(OnEnemyHitWater, NotificationType.OnEnemyHitWater);
	}

	void OnEnemyDestroyed(Notification note)
	{
		Vector3Notification msg = note as Vector3Notification;
		positionForParticle = msg.varVector3;
		// -1 means no free entry was found. The loop breaks on the first inactive entry, so the
		// earliest free slot is always reused first.
		int enemyExplosionFlagIndex = -1;
		for (int i = 0; i < enemyExplosions.Length; i++)				//find a deactivated particle
		{
			if (!enemyExplosions[i].activeInHierarchy && enemyExplosionFlagIndex < 0)
			{
				enemyExplosionFlagIndex = i;
				break;
			}
		}

		if (enemyExplosionFlagIndex >= 0)								//set particle position and activate
		{
			ConfigureParticle(enemyExplosionFlagIndex, enemyExplosions, positionForParticle);
		}

	}

	void OnEnemyReceiveDamage(Notification note)
	{
		Vector3Notification msg = note as Vector3Notification;
		positionForParticle = msg.varVector3;

		int enemyHitExplosionFlagIndex = -1;
		for (int i = 0; i < hitEnemyExplosions.Length; i++)				//find a deactivated particle
		{
			if (!hitEnemyExplosions[i].activeInHierarchy && enemyHitExplosionFlagIndex < 0)
			{
				enemyHitExplosionFlagIndex = i;
				break;
			}
		}

		if (enemyHitExplosionFlagIndex >= 0)							//set particle position and activate
		{
			ConfigureParticle(enemyHitExplosionFlagIndex, hitEnemyExplosions, positionForParticle);
		}
	}

	void OnEnemyHitWater(Notification note)
	{
		Vector3Notification msg = note as Vector3Notification;
		positionForParticle = msg.varVector3;

		int waterFlagIndex = -1;
		for (int i = 0; i < waters.Length; i++)						//find a deactivated particle
		{
			if (!waters[i].activeInHierarchy && waterFlagIndex < 0)
			{
				waterFlagIndex = i;
				break;
			}
		}

		if (waterFlagIndex >= 0)										//set particle position and activate
		{
			ConfigureParticle(waterFlagIndex, waters, positionForParticle);
		}
	}

	void ConfigureParticle(int particleIndex, GameObject[] particleToActivate, Vector3 positionOfParticle)
	{
		// The counter is reset to 0 so that a reused entry stays visible a full second from now,
		// not just for what remained of its previous run. Its Particles component deactivates it
		// once the counter passes 1.0.
		particleToActivate[particleIndex].SetActive(true);
		particleToActivate[particleIndex].transform.position = positionOfParticle;
		Particles currentParticle = particleToActivate[particleIndex].GetComponent<Particles>();
		currentParticle.DissapearCounter = 0;
	}

}
