/*
 * Pickup that, on touching a Player-tagged collider, adds energy and one point, then destroys
 * itself, showing the inherited death effect.
 */
using UnityEngine;

public class Food : DestructableWithEffectObject {

	public float lightBonus = 0.2f;

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == "Player")
		{
			GameManager.Instance.playerController.IncreaseEnergy(lightBonus);
			GameManager.Instance.IncreaseScore(1);
			Destroy(gameObject);
		}
	}
}
