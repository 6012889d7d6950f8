/*
 * Enemy spawner that pre-creates PoolSize inactive enemy copies under the GameLogic object and
 * reuses them. OnSpawnEnemy activates one free copy and OnSpawnMultipleEnemies up to two, each
 * with a random texture at one of three spawn points. Speed-up and touch notifications are tracked
 * here so each newly configured enemy starts with the current speed and touch state. A copy counts
 * as free when it is inactive in the hierarchy, which EnemyBehaviour sets when the enemy leaves
 * view.
 */
using UnityEngine;

public class EnemyAirplanePool : MonoBehaviour {

	public int PoolSize = 5;
	public GameObject EnemyPrefab;
	/// <summary>
	/// ConfigureEnemy picks spawn index 0 to 2 and texture index 0 to 4, so these arrays need at
	/// least 3 and 5 entries.
	/// </summary>
	public Transform[] PositionForEnemy = new Transform[3];
	public float EnemiesActualSpeed = 10.0f;
	public float HitPoints = 15.0f;
	public int FireBullets = 6;
	public Texture2D[] EnemiesTextures = new Texture2D[5];

	private GameObject[] Enemies;

	private bool ActualTouchScreen;

	// Use this for initialization
	void Start () {
		// The pool size is fixed at Start; later edits to PoolSize change nothing.
		Enemies = new GameObject[PoolSize];
		
		Transform inGameLogic = GameObject.Find ("GameLogic").transform;
		for(int i = 0 ; i < PoolSize ; i++){
			Enemies[i] = Instantiate(EnemyPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			Enemies[i].transform.parent = inGameLogic;
			Enemies[i].SetActive(false);
		}

		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPlaceEnemy), NotificationType.OnSpawnEnemy);

		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnSpeedUp), NotificationType.OnSpeedUp);

		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnTouchedScreenAccel), NotificationType.OnTouchedScreenAccel);

		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPlaceMultipleEnemies), NotificationType.OnSpawnMultipleEnemies);

	}

	void OnDestroy(){
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnPlaceEnemy), NotificationType.OnSpawnEnemy);

		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnSpeedUp), NotificationType.OnSpeedUp);
		
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnTouchedScreenAccel), NotificationType.OnTouchedScreenAccel);

		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnPlaceMultipleEnemies), NotificationType.OnSpawnMultipleEnemies);
	}

	private void OnPlaceEnemy(Notification note){
		int indexForEnemy = -1;

		for(int i = 0 ; i < Enemies.Length ; i++){
			if(!Enemies[i].activeInHierarchy){
				indexForEnemy = i;
				break;
			}
		}

		// When every copy is active, the spawn request is dropped.
		if(indexForEnemy >= 0){
			ConfigureEnemy(indexForEnemy,Random.Range(0,5),Random.Range(0,3));
		}
	}
	
	private void OnPlaceMultipleEnemies(Notification note){
		int indexForEnemy1 = -1;
		int indexForEnemy2 = -1;
		
		// Takes the first two inactive copies in array order; if only one is free, only one enemy
		// is placed.
		for(int i = 0 ; i < Enemies.Length ; i++){
			if(!Enemies[i].activeInHierarchy){
				if(indexForEnemy1 < 0){
					indexForEnemy1 = i;
				} else {
					indexForEnemy2 = i;
					break;
				}
			}
		}

		int indexPosition = Random.Range(0,3);

		if(indexForEnemy1 >= 0){
			ConfigureEnemy(indexForEnemy1,Random.Range(0,5),indexPosition);
		}

		if(indexForEnemy2 >= 0){
			// Keeps the second enemy off the first one's spawn point: 0 becomes 1, 1 becomes 2,
			// and 2 becomes a random 0 or 1.
			if(indexPosition > 1){
				indexPosition = Random.Range(0,2);
			} else if(indexPosition <= 1){
				indexPosition++;
			}

			ConfigureEnemy(indexForEnemy2,Random.Range(0,5),indexPosition);
		}
	}

	private void OnSpeedUp(Notification note){
		FloatNotification increment = note as FloatNotification;

		// Increments accumulate: for example, 10 plus two notes of 1.5 gives 13 for the next enemy
		// spawned.
		EnemiesActualSpeed += increment.varFloat;
	}

	private void OnTouchedScreenAccel(Notification note){
		BoolNotification touched = note as BoolNotification;

		ActualTouchScreen = touched.varBool;
	}

	private void ConfigureEnemy(int enemyIndex, int enemyTexture, int enemyPosition){
		Enemies[enemyIndex].SetActive(true);
		Enemies[enemyIndex].renderer.material.mainTexture = EnemiesTextures[enemyTexture];
		Enemies[enemyIndex].transform.position = PositionForEnemy[enemyPosition].position;
		Enemies[enemyIndex].transform.rotation = PositionForEnemy[enemyPosition].rotation;
		
		// A pooled copy that fell as wreckage is non-kinematic, so its velocities are zeroed
		// before it is made kinematic again.
		if(!Enemies[enemyIndex].transform.rigidbody.isKinematic){
			Enemies[enemyIndex].transform.rigidbody.angularVelocity = Vector3.zero;
			Enemies[enemyIndex].transform.rigidbody.velocity = Vector3.zero;
			Enemies[enemyIndex].transform.rigidbody.isKinematic = true;
		}
		Enemies[enemyIndex].transform.rigidbody.useGravity = false;
		
		EnemyBehaviour behaviourEnemy = Enemies[enemyIndex].GetComponent("EnemyBehaviour") as EnemyBehaviour;
		behaviourEnemy.resetRigidbody();
		behaviourEnemy.Speed = EnemiesActualSpeed;
		behaviourEnemy.EditableSpeed = EnemiesActualSpeed;
		behaviourEnemy.TouchedScreen = ActualTouchScreen;
		// HP and Dead clear the previous life's damage and death state.
		behaviourEnemy.HP = HitPoints;
		behaviourEnemy.Dead = false;
	}

}
