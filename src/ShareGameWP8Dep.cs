/*
 * Holds three object references and deactivates its own object when it starts.
 */
using UnityEngine;

public class ShareGameWP8Dep : MonoBehaviour {
	
	public GameObject watchReplayGO;
	public GameObject tryAgainGO;
	public GameObject everyplayGO;

	void Start () {
	
		gameObject.SetActive(false);
	}
	
	public void Share () {
	
	}
}
