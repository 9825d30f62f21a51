/*
 * Spawns the optional death effect at the object's position when it is destroyed, except while the
 * application is quitting.
 */
using UnityEngine;

public class DestructableWithEffectObject : MonoBehaviour {
	
	public GameObject deathEffect;
	protected bool isShuttingDown;

	public void DisplayHit () {
	if(deathEffect)
	Instantiate(deathEffect, transform.position, Quaternion.identity);
		
	}
	void OnDestroy()
	{
		if(!isShuttingDown)
		{
			DisplayHit();
		}
	}

	void OnApplicationQuit()
	{
		isShuttingDown = true;
	}
}
