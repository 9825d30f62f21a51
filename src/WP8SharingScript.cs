/*
 * Deactivates its own object as soon as Start runs.
 */
using UnityEngine;

public class WP8SharingScript : MonoBehaviour {

	void Start () {
	
		gameObject.SetActive(false);
	}
	
	public void Share () {
	
	}
}
