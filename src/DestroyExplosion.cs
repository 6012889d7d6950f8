/*
 * Removes its object once its particle system's duration has elapsed.
 */
using UnityEngine;

public class DestroyExplosion : MonoBehaviour {

	// Use this for initialization
	void Start () {
		float duration = gameObject.GetComponent<ParticleSystem>().duration;
	
		Destroy(gameObject,duration);
	}

}
