using UnityEngine;

/// <summary>
/// The area the player presses to start a run.
/// </summary>
public class GameStartActiveArea : MonoBehaviour {

	void OnMouseDown()
	{
		GameManager.Instance.playerController.StartGame();
	}

	public void SetColInactive()
	{
		collider2D.enabled = false;
	}

	public void SetColActive()
	{
		collider2D.enabled = true;
	}
}
