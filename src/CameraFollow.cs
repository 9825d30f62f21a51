/*
 * While the game state is Game, the camera climbs by curSpeed each physics step; other code can
 * raise this speed up to a cap or reset it.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public Transform playerTransform;
	private Transform thisTransform;
	public Vector3 offset;
	
	private float curSpeed;
	private float baseSpeed = 0.07f;
	
	// Use this for initialization
	void Start ()
	{
		thisTransform = transform;
		
		float screenHeight = Screen.currentResolution.height;
		float screenWidth = Screen.currentResolution.width;
		
		// Aspect below 0.7 (narrow screens) gets a larger x offset and a 6.4 orthographic size.
		if ( screenWidth/screenHeight >= 0.7f )
		{
			offset = new Vector3( NGUITools.GetSides(camera)[0].x + 3.0f, 0, 10 );
		}
		else
		{
			offset = new Vector3( NGUITools.GetSides(camera)[0].x + 4.0f, 0, 10 );
			camera.orthographicSize = 6.4f;
		}

		curSpeed = baseSpeed;
	}
	
	void FixedUpdate ()
	{
		if ( GameManager.Instance.gameState == GameState.Game )
		{
			// Lerp with t = 1 returns its target, so x snaps to 0 and y rises by curSpeed.
			thisTransform.position = Vector3.Lerp( thisTransform.position, new Vector3( 0, thisTransform.position.y + curSpeed, thisTransform.position.z ), 1.0f );
		}
	}
	
	public void ResetSpeed()
	{
		curSpeed = baseSpeed;
	}
	
	public void IncreaseSpeed()
	{
		// The check happens before adding, so the speed can end just above 0.9.
		if ( curSpeed < 0.9f )
		{
			curSpeed += 0.005f;
		}
	}
}
