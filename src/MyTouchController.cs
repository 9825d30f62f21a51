/*
 * Moves the player object to the touch or held mouse point during play, and runs a timed coroutine
 * that drains its light energy and ends the game at zero. StartGame begins the manager's game
 * before refilling energy, and FinishGame, run on an Enemy hit, ends it at once. Energy is
 * mirrored to the manager's slider.
 */
using UnityEngine;
using System.Collections;

public class MyTouchController : MonoBehaviour
{

	Transform myTransform;
	
	
	Touch myTouch;
	float activeTime;
	
	public float lightBaseEnergy;
	public float lightCurEnergy;
	public float lightPerTick;
	public float tickTime;
	
	public Light2D lightRays;
	public ParticleSystem lightParticle;
	public ParticleSystem raystParticle;
	public ParticleSystem pulseTrailParticle;
	public ParticleSystem starTraitParticle;
	
	void Start()
	{
		myTransform = transform;
	}
	
	void FixedUpdate()
	{
		CheckPlayerInput();
	}
	

	
	void CheckPlayerInput()
	{



		// A touch takes priority over the mouse, and only the first touch is read.
		if(Input.touchCount > 0)
		{
			myTouch = Input.GetTouch(0);
		
			if(GameManager.Instance.gameState == GameState.Game)
			{
				Vector2 p = Camera.main.ScreenToWorldPoint(myTouch.position);
				// Only a point within 2 world units moves the object, so a drag must start on or
				// near it and a far jump is ignored.
				if(Vector2.Distance(p, myTransform.position) < 2f)
					myTransform.position = p;
			}
		}
		else if(Input.GetMouseButton(0))
		{
			
			if(GameManager.Instance.gameState == GameState.Game)
			{
				Vector2 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				if(Vector2.Distance(p, myTransform.position) < 2f)
					myTransform.position = p ;
			}
		}

	}
	
	public void StartGame()
	{
		GameManager.Instance.StartGame();
		ResetValues();
	}
	
	void ResetValues()
	{
		lightCurEnergy = lightBaseEnergy;
		// Started by name so that FinishGame can stop it with the same string.
		StartCoroutine("LightFadeCoroutine");
		
		collider2D.enabled = true;
	}
	
	IEnumerator LightFadeCoroutine()
	{
		GameManager.Instance.energySlider.value = lightBaseEnergy;
		
		// Example: base energy 1 and 0.1 per tick give about ten ticks before the loop ends.
		while(GameManager.Instance.gameState == GameState.Game && lightCurEnergy > 0f)
		{
			yield return new WaitForSeconds(tickTime);
			lightCurEnergy -= lightPerTick;
			GameManager.Instance.energySlider.value = lightCurEnergy;
			
			// Energy 0.45 gives size 0.25; at 0.2 or below the last size stays.
			if(lightCurEnergy > 0.5f)
				GameManager.Instance.snowParticle.startSize = 0.125f;
			else if(lightCurEnergy > 0.4f)
				GameManager.Instance.snowParticle.startSize = 0.25f;
			else if(lightCurEnergy > 0.2f)
				GameManager.Instance.snowParticle.startSize = 0.4f;
		}
		
		GameManager.Instance.GameOver();
	}
	
	
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == "Enemy")
			FinishGame();
	}

	public void FinishGame()
	{
		GameManager.Instance.gameState = GameState.GameOverScreen;

		collider2D.enabled = false;
		// Game over comes at once: the fade waits up to a tick, and Escape to the menu would stop it first.
		StopCoroutine("LightFadeCoroutine");
		GameManager.Instance.GameOver();
	}
	
	public void IncreaseEnergy(float value)
	{
		lightCurEnergy += value;
		// Capped at 1, so 0.8 plus 0.5 gives 1.
		if(lightCurEnergy > 1f)
			lightCurEnergy = 1f;
		GameManager.Instance.energySlider.value = lightCurEnergy;
		GameManager.Instance.StopCoroutine("ChangeColorSchemeCoroutine");
		GameManager.Instance.StartCoroutine("ChangeColorSchemeCoroutine", 0.5f);
	}
}
