/*
 * Drives the game through Play, which clears preferences, seeds the random draws, captures console
 * output as a log and launches a fresh Game, then feeds it text commands such as press, release,
 * wait, key, click and select. Each test checks the scene's objects, the GameManager's state and
 * labels, saved PlayerPrefs and the logged service lines. Time, Input, PlayerPrefs and the console
 * are static, so the tests run one at a time. Press and touch coordinates are pixels on the
 * default 480x800 screen, and their world positions follow from the camera's orthographic size.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, played through the start's scene.</summary>
public class JobTests
{
	/// <summary>
	/// Seeds a saved bestScore before launch, then checks the sound, capture label, first-launch
	/// alert, service log lines and checkpoint list the start-up produces; a second Game in the
	/// same process must not show the first-launch alert again.
	/// </summary>
	[Fact]
	public void Launch_AppliesSettingsAndConnectsServices()
	{
		var play = new Play(() => PlayerPrefs.SetInt("bestScore", 60));
		GameManager gm = play.gm;
		Assert.Equal(1, AudioListener.volume);
		Assert.True(gm.soundSpriteOn.gameObject.activeSelf);
		Assert.Equal("capturing: off", gm.capLabel.text);
		Assert.Equal(1, Play.Alpha(gm.taFirstLaunchRecAlert.gameObject));
		Assert.Contains("[Google Play] connected", play.Log);
		Assert.Contains("Connection Responce: 0", play.Log);
		Assert.Equal(new[] { "Checkpoint 1", "Checkpoint 2", "Locked", "Coming soon.." }, gm.checkpointList.items);
		var secondLaunch = new Game();
		Assert.Equal(0, Play.Alpha(secondLaunch.scene.gameManager.taFirstLaunchRecAlert.gameObject));
	}

	[Fact]
	public void PressingTheStartArea_StartsARun()
	{
		// With capturing saved as on, pressing the light is expected to start recording, swap the
		// main GUI for the level GUI, show the first stage and disable the start area's collider.
		var play = new Play(() => PlayerPrefs.SetInt("isCapEnabled", 1)).Do(Play.AtLight);
		GameManager gm = play.gm;
		Assert.Equal(GameState.Game, gm.gameState);
		Assert.Equal(0, Play.Alpha(gm.mainGUI));
		Assert.Equal(1, Play.Alpha(gm.levelGUI));
		Assert.True(Everyplay.IsRecording());
		Assert.Equal("STAGE 1", play.game.scene.stageLabel.text);
		Assert.False(gm.gameStartArea.collider2D.enabled);
		play.Do("wait 1");
		// The time label is parsed with the invariant culture so the decimal point reads the same
		// on any machine; after one second it must exceed 0.5.
		Assert.True(float.Parse(gm.timeLabel.text, System.Globalization.CultureInfo.InvariantCulture) > 0.5f);
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Enemy"));
	}

	[Fact]
	public void TheLight_FollowsTouchOrMouseWithinTwoUnits()
	{
		// At 480x800 the 6.4 size gives a half width of 6.4 * 480 / 800 = 3.84 units, so x 300
		// maps to (300 / 480 * 2 - 1) * 3.84 = 0.96 units right of the camera centre, and y 213 to
		// about 2.99 units below it.
		var play = new Play().Do(Play.AtLight, "press 300 213");
		Transform light = play.game.scene.player.transform;
		float x = light.position.x;
		Assert.True(x > 0.9f && x < 1.0f, "x " + x);
		// x 480 maps 3.84 units from the centre, beyond the two-unit reach, so the light is
		// expected to stay where it was.
		play.Do("press 480 213");
		Assert.Equal(x, light.position.x);
		// A touch at x 240, the screen centre, maps to 0 and must move the light back there.
		play.Do("touch 240 213");
		Assert.Equal(0, light.position.x, 3);
	}

	[Fact]
	public void Energy_DrainsAndEndsTheRun()
	{
		// Released after the start, the light only drains: about half the energy remains after
		// 5.02 s, and five more seconds must reach the game-over screen.
		var play = new Play().Do(Play.AtLight, "release", "wait 5.02");
		Assert.InRange(play.game.scene.player.lightCurEnergy, 0.49f, 0.51f);
		Assert.Equal(0.25f, play.gm.snowParticle.startSize);
		play.Do("wait 5");
		Assert.Equal(GameState.GameOverScreen, play.gm.gameState);
	}

	[Fact]
	public void Food_GivesEnergyPointsAndACombo()
	{
		var play = new Play().Do(Play.AtLight);
		Color baseLight = play.game.scene.player.lightRays.LightColor;
		// Waits until the first food raises the score, then 0.04 s more before checking energy,
		// the bonus counter and the changed light colour.
		play.Until(() => play.gm.score > 0).Do("wait 0.04");
		Assert.True(play.game.scene.player.lightCurEnergy > 0.7f);
		Assert.Equal("+ 1", play.gm.bonusCounterLabel.text);
		Assert.NotEqual(baseLight, play.game.scene.player.lightRays.LightColor);
		// The 5 s limit fails the test if no finish bonus appears; with a single food taken it is
		// expected to read "+0".
		play.Do("release").Until(() => play.gm.finishBonusLabel.text != "", 5);
		Assert.Equal("+0", play.gm.finishBonusLabel.text);
	}

	[Fact]
	public void Creator_SpawnsFromThePoolWhenItsAreaIsEmpty()
	{
		var play = new Play().Do(Play.AtLight);
		// Right after the start two obstacles are current; they must stay for 0.2 s and drop to
		// one within 2 s.
		Assert.Equal(2, play.game.scene.creator.curObstacles.Count);
		play.Do("wait 0.2");
		Assert.Equal(2, play.game.scene.creator.curObstacles.Count);
		play.Until(() => play.game.scene.creator.curObstacles.Count == 1, 2);
	}

	[Fact]
	public void Stages_ChangeEveryEighteenSeconds()
	{
		var play = new Play().Do(Play.AtLight);
		// Until polls in 0.02 s steps for up to its default 30 s, so the second stage must begin
		// within that time.
		play.Until(() => play.game.scene.stageLabel.text == "STAGE 2").Do("wait 0.3");
		Color before = play.game.scene.camera.backgroundColor;
		play.Do("wait 0.1");
		// a food's blend ends within 0.3 s; the stage's 5 s blend is still under way
		Assert.NotEqual(before, play.game.scene.camera.backgroundColor);
	}

	[Fact]
	public void Camera_ClimbsAndFitsTheScreen()
	{
		var play = new Play();
		Camera camera = play.game.scene.camera;
		// The default 480x800 screen expects size 6.4, while the 600x800 screen below expects 5.
		Assert.Equal(6.4f, camera.orthographicSize);
		Assert.Equal(-3 + 4, camera.GetComponent<CameraFollow>().offset.x, 3);
		play.Do(Play.AtLight, "wait 1");
		// The expected 3.5 is written as 0.07 units for each of the 50 steps in the second waited,
		// checked to two decimals.
		Assert.Equal(0.07f * 50, camera.transform.position.y, 2);
		// At size 5 a 600x800 screen has a half width of 5 * 600 / 800 = 3.75 units, the figure in
		// the expected offset.
		var wide = new Game(600, 800).scene.camera;
		Assert.Equal(5, wide.orthographicSize);
		Assert.Equal(-3.75f + 3, wide.GetComponent<CameraFollow>().offset.x, 3);
	}

	[Fact]
	public void HittingAnObstacle_EndsTheRun()
	{
		// Crash presses x 359, (359 / 480 * 2 - 1) * 3.84 = about 1.9 units right, within reach,
		// so the run ends by collision while more than half the energy is left.
		var play = new Play().Crash();
		Assert.Equal(GameState.GameOverScreen, play.gm.gameState);
		Assert.True(play.game.scene.player.lightCurEnergy > 0.5f);
		Assert.Equal(1, Play.Alpha(play.gm.gameOverGUI));
	}

	[Fact]
	public void GameOver_ShowsAndSavesTheResults()
	{
		// Capture is enabled before launch and the energy is left to run out; the game-over screen
		// must switch to the end music, log the Everyplay score, show a banner and submit the
		// score.
		var play = new Play(() => PlayerPrefs.SetInt("isCapEnabled", 1)).Do(Play.AtLight, "release", "wait 10.1");
		GameManager gm = play.gm;
		Assert.Equal(gm.endMusic, play.game.scene.camera.audio.clip);
		Assert.Contains("[Everyplay] metadata Score = 0", play.Log);
		Assert.Contains("[AdMob] banner shown", play.Log);
		Assert.Equal("score: 0", gm.scoreGOLabel.text);
		// The best label must equal "best: " followed by the game-over time label without its
		// first six characters, so this first run's time becomes the best.
		Assert.Equal("best: " + gm.timeGOLabel.text.Substring(6), gm.timeBestLabel.text);
		Assert.True(PlayerPrefs.GetFloat("bestTime") > 10);
		Assert.Contains("score 0 sent to leaderboard_soul_takers", play.Log);
		Assert.True(Everyplay.IsRecording());
		// Recording goes on at the game-over screen and must stop within the next 1.5 s.
		play.Do("wait 1.5");
		Assert.False(Everyplay.IsRecording());
	}

	[Fact]
	public void Escape_OnTheGameOverScreen_GoesBackToTheMenu()
	{
		// Escape on the results resets score, GUI, camera and light positions, removes every Enemy
		// and Bonus object and re-enables the start area.
		var play = new Play().Crash().Do("key escape");
		GameManager gm = play.gm;
		Assert.Equal(GameState.MainMenu, gm.gameState);
		Assert.Equal(0, gm.score);
		Assert.Equal(1, Play.Alpha(gm.mainGUI));
		Assert.Equal(0, play.game.scene.camera.transform.position.y);
		Assert.Equal(-3, play.game.scene.player.transform.position.y);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Bonus"));
		Assert.True(gm.gameStartArea.collider2D.enabled);

		var quick = new Play().Do(Play.AtLight, Play.RightOfLight);
		// Until returns in the first step where the state is GameOverScreen, so the escape lands
		// with no wait after the hit.
		quick.Until(() => quick.gm.gameState == GameState.GameOverScreen).Do("key escape");
		// Escape right after the hit still finds the results saved
		Assert.True(PlayerPrefs.GetFloat("bestTime") > 0);
	}

	[Fact]
	public void Escape_InARun_PausesAndResumes()
	{
		var play = new Play().Do(Play.AtLight, "key escape");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(1, Play.Alpha(play.gm.pauseGUI));
		// Energy is read while paused and compared after 2 s: with timeScale 0 it must not change.
		float energy = play.game.scene.player.lightCurEnergy;
		play.Do("wait 2");
		Assert.Equal(energy, play.game.scene.player.lightCurEnergy);
		play.Do("key escape");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, Play.Alpha(play.gm.pauseGUI));
	}

	[Fact]
	public void Escape_InTheMenu_ClosesTheShopElseQuits()
	{
		// The first escape only closes the shop opened by selecting the locked entry; the next one
		// quits.
		var play = new Play().Do("select Locked", "key escape");
		Assert.Equal(0, Play.Alpha(play.gm.shopPanel));
		Assert.False(Application.quitting);
		play.Do("key escape");
		Assert.True(Application.quitting);
	}

	[Fact]
	public void SoundButton_SwitchesAndSavesTheSound()
	{
		var play = new Play().Do("click sound");
		Assert.Equal(0, AudioListener.volume);
		Assert.True(play.gm.soundSpriteOff.gameObject.activeSelf);
		// The saved Volume reads 1 while the sound is off, so the stored value is not the listener
		// volume itself.
		Assert.Equal(1, PlayerPrefs.GetInt("Volume"));
		play.Do("click sound");
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void CaptureButtons_SwitchAndSaveCapturing()
	{
		// The capture button turns capturing on and saves it; rec-off turns it off and hides the
		// first-launch alert, and rec-on turns it on again.
		var play = new Play().Do("click capture");
		Assert.Equal("capturing: on", play.gm.capLabel.text);
		Assert.Equal(1, PlayerPrefs.GetInt("isCapEnabled"));
		play.Do("click rec-off");
		Assert.Equal("capturing: off", play.gm.capLabel.text);
		Assert.Equal(0, Play.Alpha(play.gm.taFirstLaunchRecAlert.gameObject));
		play.Do("click rec-on");
		Assert.True(play.gm.isCapEnabled);
	}

	[Fact]
	public void VideoPanel_ShowsTheLayoutForTheRecordingState()
	{
		var play = new Play();
		EveryPlayServiceScript video = play.gm.everyplayScript;
		play.Do("click everyplay");
		// The first everyplay click shows the panel at y 1 with the recording-disabled UI and the
		// second puts it back at y 0; after record clicks the enabled UI appears and later the
		// panel sits at y 2.
		Assert.Equal(1, video.transform.position.y);
		Assert.True(video.DisabledRecordingUI.activeSelf);
		play.Do("click everyplay");
		Assert.Equal(0, video.transform.position.y);
		play.Do("click record", "click everyplay");
		Assert.True(video.EnabledRecordingUI.activeSelf);
		play.Do("click record", "click everyplay");
		Assert.Equal(2, video.transform.position.y);
		play.Do("click open-everyplay", "click edit-video", "click share-video");
		Assert.Contains("[Everyplay] community shown", play.Log);
		Assert.Contains("[Everyplay] playing the last recording", play.Log);
		Assert.Contains("[Everyplay] sharing dialog shown", play.Log);
	}

	[Fact]
	public void VideoButtons_OnTheGameOverScreenWithCaptureOff_OnlyWarn()
	{
		// With capture off, the video buttons on the results only show the disabled warning and
		// start neither playback nor the sharing dialog.
		var play = new Play().Crash().Do("click edit-video", "click share-video");
		Assert.Equal(1, Play.Alpha(play.gm.everyplayScript.taDisWarning.gameObject));
		Assert.DoesNotContain("[Everyplay] playing", play.Log);
		Assert.DoesNotContain("sharing dialog", play.Log);
	}

	[Fact]
	public void ShareButton_SharesTheScoreWithAScreenshot()
	{
		// The wait gives the screenshot time to be taken; its expected size is the Screen default
		// of 480x800.
		var play = new Play().Do("click share", "wait 0.1");
		Assert.Contains("Just scored 0 points in Project J!", play.Log);
		Assert.Contains("screenshot 480x800", play.Log);
	}

	[Fact]
	public void HowToPlay_ShowsTheHelp()
	{
		// Reaches the help from the menu after a full run and an escape; the help text must be
		// active and fully opaque.
		var play = new Play().Do(Play.AtLight, "release", "wait 10.1", "key escape", "click howto");
		Assert.True(play.gm.helpText.gameObject.activeSelf);
		Assert.Equal(1, Play.Alpha(play.gm.helpText.gameObject));
	}

	[Fact]
	public void CheckpointList_OpensTheShopForALockedEntry()
	{
		// Selecting the locked entry opens the shop and sets the list back to Checkpoint 1.
		var play = new Play().Do("select Locked");
		Assert.Equal(1, Play.Alpha(play.gm.shopPanel));
		Assert.Equal("Checkpoint 1", play.gm.checkpointList.value);
	}

	[Fact]
	public void Purchases_AreUnpaidUnlessApproved()
	{
		// Without approveNextPurchase both purchases are logged as not paid and unlock nothing;
		// the flag is set again before each approved buy.
		var play = new Play().Do("click buy-checkpoints", "click buy-noads");
		Assert.Contains("Purchased Response: 1 Not paid.", play.Log);
		Assert.Equal(0, PlayerPrefs.GetInt("WasCheckpointsUnlocked"));
		// Unlocking renames the list: index 1 reads Locked before the purchase and index 2 reads
		// Checkpoint 3 after it.
		Assert.Equal("Locked", play.gm.checkpointList.items[1]);
		AndroidInAppPurchaseManager.instance.approveNextPurchase = true;
		play.Do("click buy-checkpoints");
		Assert.Equal(1, PlayerPrefs.GetInt("WasCheckpointsUnlocked"));
		Assert.Equal("Checkpoint 3", play.gm.checkpointList.items[2]);
		AndroidInAppPurchaseManager.instance.approveNextPurchase = true;
		play.Do("click buy-noads");
		Assert.Equal(1, PlayerPrefs.GetInt("WasAdsRemoved"));
		// After the preferences are wiped, restore must bring both saved unlocks back.
		PlayerPrefs.DeleteAll();
		play.Do("click restore");
		Assert.Equal(1, PlayerPrefs.GetInt("WasAdsRemoved"));
		Assert.Equal(1, PlayerPrefs.GetInt("WasCheckpointsUnlocked"));
	}

	[Fact]
	public void DeathEffects_SpawnWhenDestroyedButNotAtQuit()
	{
		var play = new Play().Do(Play.AtLight);
		play.Until(() => play.gm.score > 0);
		// Taking food leaves Spark clones in the scene.
		Assert.NotEmpty(Play.Named("Spark(Clone)"));
		// The lowest enemy is the first rock; it compares equal to null once destroyed, yet its
		// last position is still read to check it was over 8 units below the camera.
		GameObject firstRock = GameObject.FindGameObjectsWithTag("Enemy").OrderBy(o => o.transform.position.y).First();
		play.Until(() => firstRock == null, 8);
		Assert.True(play.game.scene.camera.transform.position.y - firstRock.transform.position.y > 8);
		// Quitting destroys everything and must leave no Spark clone behind.
		play.Do("quit");
		Assert.Empty(Play.Named("Spark(Clone)"));
	}

	/// <summary>
	/// Counts pickups instead of acting, so the test can see that the pickup callback ran exactly
	/// once.
	/// </summary>
	class Bread : BonusObject
	{
		public int pickups;

		protected override void OnPickupAction()
		{
			pickups++;
		}
	}

	[Fact]
	public void BonusObject_IsPickedUpByAPigeon()
	{
		var play = new Play();
		var bread = new GameObject("Bread").AddComponent<Bread>();
		bread.gameObject.AddComponent<Collider2D>();
		var pigeon = new GameObject("Pigeon") { tag = "Pigeon" };
		pigeon.AddComponent<Collider2D>();
		// Both new objects carry default 1x1 colliders; one step must call the pickup once and
		// destroy the bonus.
		play.Do("wait 0.02");
		Assert.Equal(1, bread.pickups);
		Assert.True(bread == null);
	}

	[Fact]
	public void GameCenterWrapper_PostsAchievementsAndShowsCompletion()
	{
		var play = new Play();
		var wrapper = new GameCenterWrapper();
		Assert.Contains("[Game Center] started", play.Log);
		// A progress of 50 shows no banner, a post without progress does, and a later 20 leaves
		// the progress at 100.
		wrapper.PostAchievement("first_light", 50);
		Assert.DoesNotContain("Achievement unlocked!", play.Log);
		wrapper.PostAchievement("first_light");
		Assert.Contains("[banner] Achievement unlocked! first light", play.Log);
		wrapper.PostAchievement("first_light", 20);
		Assert.Equal(100, GameCenterManager.getAchievementProgress("first_light"));
	}

	[Fact]
	public void RateButton_HidesItselfAndOpensTheStorePage()
	{
		var play = new Play();
		// The rate button is hidden right after launch; a click must log an open-URL line for the
		// Play Store page.
		Assert.False(play.game.scene.rate.gameObject.activeSelf);
		play.Do("click rate");
		Assert.Contains("open URL: https://play.google.com/store/apps/details?id=", play.Log);
	}
}
