/*
 * Hides its object on start; Rate opens the store page in a browser.
 */
using UnityEngine;

public class RateGameWP8Depandatnt : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		gameObject.SetActive(false);
	}
	
	public void Rate () {
	
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
	}
}
