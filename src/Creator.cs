/*
 * Spawns obstacles at this object's position whenever its trigger has held no colliders for longer
 * than respTime and it is not paused. The trigger callbacks keep the colliders list, so a spawned
 * obstacle still inside the area holds back the next spawn until it leaves. The spawn source is
 * chosen in order: a random testing obstacle if any are set, else one level-change obstacle after
 * SuspendBuilder, else a random obstacle from the current pool. ResetObstacles loads the first
 * tier of levelObstacles into the pool and IncreaseObstaclesDifficulty moves through later tiers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Creator : MonoBehaviour {

	public float respTime = 0.1f;
	public List<Collider2D> colliders;
	public float curTimeWithoutColliders;
	public GameObject[] testingObstacles;
	public GameObject[] levelChangeObstacles;
	public bool isPaused;

	public List<MultidimArray> levelObstacles;
	public List<GameObject> curObstacles;
	int curObstacleIndex;

	void Start() {
		colliders 		= new List<Collider2D>();
		curObstacles 	= new List<GameObject>();
	}

	public void SetToStart()
	{
		// Starting at respTime makes the first spawn happen on the first empty frame after any
		// time passes.
		curTimeWithoutColliders = respTime;
		isPaused = false;
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		colliders.Add(other);
	}

	void OnTriggerExit2D (Collider2D other) {
		colliders.Remove(other);
	}

	bool isSuspended;
	bool wasSpawned;
	void Update()
	{
		if(colliders.Count == 0 && !isPaused)
		{
			curTimeWithoutColliders += Time.deltaTime;
			if(curTimeWithoutColliders > respTime)
			{
				// The timer resets only after a spawn, and it only counts while the trigger is
				// empty.
				curTimeWithoutColliders = 0;
				if(testingObstacles.Length != 0)
				{
					Instantiate(testingObstacles[Random.Range(0, testingObstacles.Length)], transform.position, Quaternion.identity);
				}
				else if(isSuspended)
				{
					// Level numbers start at one, so curLevel 2 with three entries picks index 1,
					// while curLevel 3 or more picks the last entry.
					GameObject obsToSpawn = GameManager.Instance.curLevel < levelChangeObstacles.Length ? levelChangeObstacles[GameManager.Instance.curLevel - 1] : levelChangeObstacles[levelChangeObstacles.Length-1];
					Instantiate(obsToSpawn, transform.position, Quaternion.identity);
					isSuspended = false;
				}
				else
				{
					// Each pick is removed from the pool so tiers drain without repeats; the last
					// one stays and is reused, and wasSpawned records that.
					int obsIndex = Random.Range(0, curObstacles.Count);
					Instantiate(curObstacles[obsIndex], transform.position, Quaternion.identity);
					if(curObstacles.Count > 1)
					{
						curObstacles.RemoveAt(obsIndex);
					}
					else
					{
						wasSpawned = true;
					}
				}
			}
		}
	}

	public void ResetObstacles()
	{
		curObstacleIndex = 0;
		isSuspended = false;
		wasSpawned = false;
		curObstacles.Clear();
		curObstacles.AddRange(levelObstacles[0].goArray);
	}

	public void IncreaseObstaclesDifficulty()
	{
		// Past the second tier, a pool still holding more than five obstacles is left alone.
		if(curObstacles.Count > 5 && curObstacleIndex != 0 && curObstacleIndex != 1)
		{
			return;
		}
		else if (curObstacleIndex == 0 || curObstacleIndex == 1) 
		{
			// For the first two tiers the next tier replaces the pool instead of adding to it.
			curObstacles.Clear();
		}
		curObstacleIndex++;
		// After the last tier it wraps to tier 0 with an empty pool.
		if(curObstacleIndex >= levelObstacles.Count)
		{
			curObstacleIndex = 0;
			curObstacles.Clear();
		}
		
		// A pool worn down to its reused last obstacle is emptied before the new tier is added.
		if(wasSpawned)
		{
			curObstacles.Clear();
			wasSpawned = false;
		}
		curObstacles.AddRange(levelObstacles[curObstacleIndex].goArray);
	}

	public void ClearCreatorPool()
	{
		colliders.Clear();
	}

	public void SuspendBuilder()
	{
		isSuspended = true;
	}

	public void ResumeBuilder()
	{
	}
}
