/*
 * Destroys any game object whose collider enters this trigger.
 */
using UnityEngine;

public class Destructor : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other)
	{
		Destroy(other.gameObject);
	}
}
