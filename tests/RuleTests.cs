/*
 * Pins the finer rules under the game's jobs: the order the creator draws obstacles from its pool,
 * difficulty per stage and its reset per run, the camera speed cap, the bonus multiplier,
 * checkpoint fallback and ad frequency. Cases drive a fresh Play and sometimes call the creator,
 * camera or GameManager directly to skip ahead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, related cases together.</summary>
public class RuleTests
{
	/// <summary>
	/// Polls each step for clones other than Spark effects and records each one's name once, in the
	/// order first seen, until count names are known.
	/// </summary>
	static List<string> Spawns(Play play, int count)
	{
		var seen = new HashSet<GameObject>();
		var names = new List<string>();
		play.Until(() =>
		{
			foreach (GameObject o in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(o => o.name.EndsWith("(Clone)") && o.name != "Spark(Clone)"))
				if (seen.Add(o))
					names.Add(o.name);
			return names.Count >= count;
		});
		return names;
	}

	[Fact]
	public void CreatorPool_NoRepeatsUntilTheLast_ThenOneLevelChangeObstacle()
	{
		var play = new Play().Do(Play.AtLight);
		List<string> spawns = Spawns(play, 5);
		// The first three spawns are distinct and the next two repeat the third; after
		// SuspendBuilder a StageGate comes before that same obstacle again.
		Assert.Equal(3, spawns.Take(3).Distinct().Count());
		Assert.Equal(new[] { spawns[2], spawns[2] }, spawns.Skip(3));
		play.game.scene.creator.SuspendBuilder();
		Assert.Equal(new[] { "StageGate(Clone)", spawns[2] }, Spawns(play, 7).Skip(5));
	}

	[Fact]
	public void CreatorPool_GetsHarderPerStage_WrapsAround_AndResetsPerRun()
	{
		var play = new Play().Do(Play.AtLight);
		Creator creator = play.game.scene.creator;
		// Each call moves the current pool to the next level, wrapping from index 1 to index 0;
		// after the energy runs out and escape, the colliders are cleared and a new run starts
		// with two obstacles.
		creator.IncreaseObstaclesDifficulty();
		Assert.Equal(creator.levelObstacles[1].goArray, creator.curObstacles);
		creator.IncreaseObstaclesDifficulty();
		Assert.Equal(creator.levelObstacles[0].goArray, creator.curObstacles);
		play.Do("release", "wait 10.6", "key escape");
		Assert.Empty(creator.colliders);
		play.Do(Play.AtLight);
		Assert.Equal(2, creator.curObstacles.Count);
	}

	[Fact]
	public void CameraSpeed_StopsGrowingNearNine()
	{
		var play = new Play().Do(Play.AtLight);
		Transform camera = play.game.scene.camera.transform;
		// After 200 increases one 0.02 s step climbs about 0.9 units, so further increases no
		// longer raise the speed.
		for (int i = 0; i < 200; i++)
			camera.GetComponent<CameraFollow>().IncreaseSpeed();
		float y = camera.position.y;
		play.Do("wait 0.02");
		Assert.InRange(camera.position.y - y, 0.89f, 0.91f);
	}

	[Fact]
	public void BonusMultiplier_GrowsEveryTenAndIsAddedOnce()
	{
		var play = new Play().Do(Play.AtLight);
		// Twenty points give a multiplier of 2 and a finish bonus of 20 * 2 = 40, so the score
		// becomes 20 + 40 = 60; below, ten points with the energy forced low end at 10 + 10 = 20.
		for (int i = 0; i < 20; i++)
			play.gm.IncreaseScore(1);
		Assert.Equal("2", play.gm.bunusMultiplierLaber.text);
		play.Do("release").Until(() => play.gm.finishBonusLabel.text != "", 4);
		Assert.Equal("+40", play.gm.finishBonusLabel.text);
		Assert.Equal(60, play.gm.score);

		play = new Play().Do(Play.AtLight);
		for (int i = 0; i < 10; i++)
			play.gm.IncreaseScore(1);
		play.game.scene.player.lightCurEnergy = 0.01f;
		play.Do("release", "wait 0.6");
		Assert.Equal("score: 20", play.gm.scoreGOLabel.text);
		play.Do("key escape", "wait 3");
		Assert.Equal(0, play.gm.score);
	}

	[Fact]
	public void CheckpointList_FallsBackWithoutTheShopForComingSoon()
	{
		var play = new Play().Do("select Coming soon..");
		Assert.Equal("Checkpoint 1", play.gm.checkpointList.value);
		Assert.Equal(0, Play.Alpha(play.gm.shopPanel));
	}

	[Fact]
	public void Ads_InterstitialEveryFifthGameCount_NoneOnceRemoved()
	{
		var play = new Play();
		// Over four crash-and-escape rounds only the fourth shows an interstitial, and three of
		// the four game-over screens show a banner.
		for (int games = 1; games <= 4; games++)
		{
			play.Crash().Do("key escape");
			Assert.Equal(games == 4, play.Log.Contains("[AdMob] interstitial shown"));
		}
		Assert.Equal(3, play.Log.Split("[AdMob] banner shown").Length - 1);

		play = new Play(() => PlayerPrefs.SetInt("WasAdsRemoved", 1)).Crash();
		Assert.DoesNotContain("[AdMob] banner shown", play.Log);
	}
}
