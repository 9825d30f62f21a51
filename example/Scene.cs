// The start's scene: the objects, prefabs and inspector values that the game's Unity scene would
// hold, built in code. Prefabs are inactive objects, as the engine stand-in takes them.
using System.Collections.Generic;
using UnityEngine;

public class Scene
{
	public const int PlayerLayer = 8, DestructorLayer = 9;

	public GameManager gameManager;
	public MyTouchController player;
	public Camera camera;
	public Creator creator;
	public UILabel stageLabel;
	public FaceBookShare share;
	public RateGameWP8Depandatnt rate;
	public GameObject spark;

	public Scene()
	{
		var light = new GameObject("Light") { tag = "Player", layer = PlayerLayer };
		light.transform.position = new Vector3(0, -3, 0);
		light.AddComponent<Collider2D>().size = new Vector2(0.5f, 0.5f);
		player = light.AddComponent<MyTouchController>();
		player.lightBaseEnergy = 1;
		player.lightPerTick = 0.05f;
		player.tickTime = 0.5f;
		player.lightRays = light.AddComponent<Light2D>();
		player.lightRays.LightColor = new Color(1, 0.9f, 0.6f, 0);
		player.lightParticle = Child<ParticleSystem>("LightParticle", light.transform);
		player.lightParticle.startColor = new Color(1, 1, 0.8f);
		player.raystParticle = Child<ParticleSystem>("RaysParticle", light.transform);
		player.pulseTrailParticle = Child<ParticleSystem>("PulseTrail", light.transform);
		player.starTraitParticle = Child<ParticleSystem>("StarTrail", light.transform);

		var startArea = new GameObject("StartArea");
		startArea.transform.position = light.transform.position;
		startArea.AddComponent<Collider2D>().size = new Vector2(2.5f, 2.5f);

		var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
		cameraObject.transform.position = new Vector3(0, 0, -10);
		camera = cameraObject.AddComponent<Camera>();
		camera.backgroundColor = new Color(0.05f, 0.05f, 0.1f);
		var music = cameraObject.AddComponent<AudioSource>();
		music.clip = new AudioClip { name = "main music" };
		cameraObject.AddComponent<CameraFollow>().playerTransform = light.transform;

		creator = Child<Creator>("Creator", cameraObject.transform, new Vector3(0, 8, 10));
		creator.gameObject.AddComponent<Collider2D>().size = new Vector2(6, 3);
		creator.isPaused = true;
		var destructor = Child<Destructor>("Destructor", cameraObject.transform, new Vector3(0, -9, 10));
		destructor.gameObject.layer = DestructorLayer;
		destructor.gameObject.AddComponent<Collider2D>().size = new Vector2(20, 1);
		Physics2D.IgnoreLayerCollision(PlayerLayer, DestructorLayer);

		spark = Prefab("Spark");
		spark.AddComponent<ParticleSystem>();
		creator.testingObstacles = new GameObject[0];
		creator.levelObstacles = new List<MultidimArray>
		{
			new MultidimArray { goArray = new[] { Row("Lane", 2.5f, true), Row("Wide", 3, true), Row("Open", 3.2f, true) } },
			new MultidimArray { goArray = new[] { Row("Narrow", 2.2f, true), Row("Tight", 2.1f, false), Row("Lane", 2.5f, true) } }
		};
		creator.levelChangeObstacles = new[] { Row("StageGate", 0, true) };

		var managerObject = new GameObject("GameManager");
		managerObject.AddComponent<AudioSource>().clip = new AudioClip { name = "game over" };
		GameManager gm = gameManager = managerObject.AddComponent<GameManager>();
		gm.myCamera = camera;
		gm.playerController = player;
		gm.gameStartArea = startArea.AddComponent<GameStartActiveArea>();
		gm.creator = creator;
		gm.mainGUI = Panel("MainGUI", 1).gameObject;
		gm.levelGUI = Panel("LevelGUI", 0).gameObject;
		gm.gameOverGUI = Panel("GameOverGUI", 0).gameObject;
		gm.gameOverGUI.AddComponent<TweenPosition>().from = new Vector3(0, 20, 0);
		gm.shopPanel = Panel("ShopPanel", 0).gameObject;
		gm.shopPanel.AddComponent<TweenPosition>().from = new Vector3(0, -20, 0);
		gm.pauseGUI = Panel("PauseGUI", 0).gameObject;
		gm.helpText = Panel("HowToPlay", 0);
		gm.creditsText = Panel("Credits", 1);
		gm.taFirstLaunchRecAlert = Panel("RecordingAlert", 0);
		gm.adBanner = Add<AdMobBanner>("AdBanner");
		gm.adInterBanner = Add<AdMobBannerInterstitial>("AdInterstitial");
		gm.energySlider = Add<UISlider>("EnergySlider");
		gm.bonusSlider = Add<UISlider>("BonusSlider");
		gm.scoreLabel = Add<UILabel>("ScoreLabel");
		gm.scoreGOLabel = Add<UILabel>("GameOverScore");
		gm.scoreBestGOLabel = Add<UILabel>("GameOverBestScore");
		gm.timeLabel = Add<UILabel>("TimeLabel");
		gm.timeGOLabel = Add<UILabel>("GameOverTime");
		gm.timeBestLabel = Add<UILabel>("GameOverBestTime");
		gm.capLabel = Add<UILabel>("CaptureLabel");
		gm.bonusCounterLabel = Add<UILabel>("BonusCounter");
		gm.bunusMultiplierLaber = Add<UILabel>("BonusMultiplier");
		gm.finishBonusLabel = Add<UILabel>("FinishBonus");
		gm.soundSpriteOn = Add<UISprite>("SoundOn");
		gm.soundSpriteOff = Add<UISprite>("SoundOff");
		stageLabel = Add<UILabel>("StageMessage");
		gm.checkpointUnlockedMessageTween = stageLabel.gameObject.AddComponent<TweenPosition>();
		gm.checkpointList = Add<UIPopupList>("CheckpointList");
		gm.checkpointList.items.AddRange(new[] { "Checkpoint 1", "Locked", "Locked", "Coming soon.." });
		gm.checkpointList.value = "Checkpoint 1";
		gm.mainMusic = music.clip;
		gm.endMusic = new AudioClip { name = "end music" };
		gm.curBonusObject = Add<TweenPosition>("BonusCombo").gameObject;
		gm.finishBonusNumberGO = Add<TweenPosition>("BonusTotal").gameObject;
		gm.snowParticle = Add<ParticleSystem>("Snow");

		var video = Add<TweenTransform>("VideoPanel");
		video.from = Place("VideoDefaultPos", 0);
		EveryPlayServiceScript everyplay = gm.everyplayScript = video.gameObject.AddComponent<EveryPlayServiceScript>();
		everyplay.defaultUIPos = video.from;
		everyplay.shortUIPos = Place("VideoShortPos", 1);
		everyplay.fullUIPos = Place("VideoFullPos", 2);
		everyplay.taDisWarning = Panel("CaptureOffWarning", 0);
		everyplay.DisabledRecordingUI = new GameObject("RecordButton");
		everyplay.EnabledRecordingUI = new GameObject("StopButton");
		everyplay.everyPlayRecordIcon = Add<UI2DSprite>("RecordIcon");
		everyplay.everyPlayRecordMainMenuIcon = Add<UI2DSprite>("MenuRecordIcon");

		share = Add<FaceBookShare>("ShareButton");
		rate = Add<RateGameWP8Depandatnt>("RateButton");
	}

	static T Add<T>(string name) where T : Component, new()
	{
		return new GameObject(name).AddComponent<T>();
	}

	static T Child<T>(string name, Transform parent, Vector3 localPosition = new Vector3()) where T : Component, new()
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go.AddComponent<T>();
	}

	static TweenAlpha Panel(string name, float alpha)
	{
		var go = new GameObject(name);
		go.AddComponent<UIPanel>().alpha = alpha;
		return go.AddComponent<TweenAlpha>();
	}

	static GameObject Prefab(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	void Food(Transform row, float x)
	{
		var piece = Child<Collider2D>("Food", row, new Vector3(x, 0, 0));
		piece.size = new Vector2(0.6f, 0.6f);
		piece.gameObject.tag = "Bonus";
		piece.gameObject.AddComponent<Food>().deathEffect = spark;
	}

	static Transform Place(string name, float y)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(0, y, 0);
		return go.transform;
	}

	/// <summary>An obstacle layout: rocks at -rockX and rockX (none at 0), leaving a free middle lane.</summary>
	GameObject Row(string name, float rockX, bool withFood)
	{
		GameObject row = Prefab(name);
		if (rockX > 0)
		{
			foreach (float x in new[] { -rockX, rockX })
			{
				var rock = Child<Collider2D>("Rock", row.transform, new Vector3(x, 0, 0));
				rock.size = new Vector2(2, 1);
				rock.gameObject.tag = "Enemy";
			}
		}
		if (withFood)
			foreach (float x in rockX > 0 ? new[] { 0f } : new[] { -1f, 0f, 1f })
				Food(row.transform, x);
		return row;
	}
}
