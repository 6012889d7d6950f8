using UnityEngine;

public class Particles : MonoBehaviour
{

	float dissapearCounter;

	void Start()
	{
		dissapearCounter = 0;
	}

	void Update()
	{
		dissapearCounter += Time.deltaTime;

		if (dissapearCounter > 1.0f)						//The normal particle system shuts off on it's own
		{
			this.gameObject.SetActive(false);				//This one will not, so we have to shut our particles off
		}
	}

	/// <summary>
	/// The pool resets this to 0 on each reuse, so every activation stays visible for about one
	/// second.
	/// </summary>
	public float DissapearCounter
	{
		get { return dissapearCounter; }
		set { dissapearCounter = value; }
	}

}
