// The console start: does the engine's part. It builds the scene, runs its first frame, then reads
// one command a line from standard input, runs it through the engine stand-in and prints a status line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Game
{
	const string Usage = "commands: press X Y | release | touch X Y | lift | key escape | click NAME | select TEXT | wait S | quit";

	public Scene scene;
	Dictionary<string, Action> buttons;
	GameObject[] sceneObjects;
	Dictionary<GameObject, string> views = new Dictionary<GameObject, string>();
	int effects;

	public Game(int width = 480, int height = 800)
	{
		Engine.Reset();
		Screen.width = width;
		Screen.height = height;
		scene = new Scene();
		GameManager gm = scene.gameManager;
		EveryPlayServiceScript video = gm.everyplayScript;
		buttons = new Dictionary<string, Action>
		{
			{ "sound", gm.ChangeSound }, { "capture", gm.EnableDisableCapturing }, { "rec-on", gm.enableRec },
			{ "rec-off", gm.disableRec }, { "howto", gm.DosplayHowToPlay }, { "back", gm.BackToMenu },
			{ "share", scene.share.Share }, { "rate", scene.rate.Rate }, { "buy-checkpoints", gm.PurchaseCheckpoints },
			{ "buy-noads", gm.PurchaseAdRemoving }, { "restore", gm.RestorePurchases }, { "everyplay", video.ButtonClick },
			{ "record", video.StartOrStopRecording }, { "open-everyplay", video.OpenEveryplay },
			{ "edit-video", video.EditVideo }, { "share-video", video.ShareVideo }
		};
		sceneObjects = UnityEngine.Object.FindObjectsOfType<GameObject>();
		Changes();
		Engine.Frame();
	}

	/// <summary>What the screen would show of the scene's UI that changed since the last look.</summary>
	public string Changes()
	{
		var lines = new List<string>();
		foreach (GameObject o in sceneObjects.Where(o => o && o.name != "TimeLabel" && o.name != "ScoreLabel"))
		{
			string view = View(o);
			if (views.TryGetValue(o, out string old) && old != view)
				lines.Add("[UI] " + o.name + ": " + view);
			views[o] = view;
		}
		int effects = UnityEngine.Object.FindObjectsOfType<GameObject>().Count(o => o.name == scene.spark.name + "(Clone)");
		if (effects != this.effects)
			lines.Add("[effects] death effects on the scene: " + effects);
		this.effects = effects;
		return string.Join(Environment.NewLine, lines);
	}

	static string View(GameObject o)
	{
		string view = o.activeSelf ? "shown" : "hidden";
		UIPanel panel = o.GetComponent<UIPanel>();
		UILabel label = o.GetComponent<UILabel>();
		UIPopupList list = o.GetComponent<UIPopupList>();
		if (panel)
			view += " alpha=" + panel.alpha;
		if (label)
			view += " \"" + label.text + "\"";
		if (list)
			view += " " + list.value + " [" + string.Join(", ", list.items) + "]";
		Camera camera = o.GetComponent<Camera>();
		if (camera)
			view += string.Format(CultureInfo.InvariantCulture, " background {0:0.00},{1:0.00},{2:0.00}", camera.backgroundColor.r, camera.backgroundColor.g, camera.backgroundColor.b);
		if (o.GetComponent<TweenPosition>() || o.GetComponent<TweenTransform>())
			view += string.Format(CultureInfo.InvariantCulture, " at {0:0.#},{1:0.#}", o.transform.position.x, o.transform.position.y);
		return view;
	}

	/// <summary>Runs one command: input and buttons take effect in the next frame; wait runs frames.</summary>
	public string Run(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		bool known;
		try
		{
			known = Apply(words[0], arg);
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			known = false;
		}
		if (!known)
			return Usage + "; buttons: " + string.Join(", ", buttons.Keys);
		if (words[0] != "quit")
			Engine.Frame();
		return Status();
	}

	bool Apply(string command, string arg)
	{
		switch (command)
		{
			case "press":
				Input.mousePosition = Point(arg);
				Input.mouseHeld = true;
				break;
			case "release":
				Input.mouseHeld = false;
				break;
			case "touch":
				var touch = new Touch { position = Point(arg) };
				Input.touches.Clear();
				Input.touches.Add(touch);
				break;
			case "lift":
				Input.touches.Clear();
				break;
			case "key" when arg == "escape":
				Input.keysDown.Add(KeyCode.Escape);
				break;
			case "click" when buttons.ContainsKey(arg):
				buttons[arg]();
				break;
			case "select":
				scene.gameManager.checkpointList.value = arg;
				break;
			case "wait":
				for (int i = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Engine.FrameTime); i > 1; i--)
					Engine.Frame();
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				return false;
		}
		return true;
	}

	static Vector3 Point(string arg)
	{
		float[] xy = arg.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
		return new Vector3(xy[0], xy[1], 0);
	}

	public string Status()
	{
		GameManager gm = scene.gameManager;
		var onScreen = GameObject.FindGameObjectsWithTag("Bonus").Concat(GameObject.FindGameObjectsWithTag("Enemy"))
			.Select(o => (o.name, p: scene.camera.WorldToScreenPoint(o.transform.position)))
			.Where(o => o.p.x >= 0 && o.p.x <= Screen.width && o.p.y >= 0 && o.p.y <= Screen.height)
			.Select(o => o.name + "@" + Pixel(o.p));
		return string.Format(CultureInfo.InvariantCulture, "state={0} score={1} time={2} energy={3:0.00} stage={4} light={5} | {6}",
			gm.gameState, gm.score, gm.timeLabel.text, scene.player.lightCurEnergy, scene.stageLabel.text,
			Pixel(scene.camera.WorldToScreenPoint(scene.player.transform.position)), string.Join(" ", onScreen));
	}

	static string Pixel(Vector3 p)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0:0},{1:0}", p.x, p.y);
	}

	static void Main(string[] args)
	{
		int[] size = args.Length > 0 ? args[0].Split('x').Select(int.Parse).ToArray() : new[] { 480, 800 };
		var game = new Game(size[0], size[1]);
		Console.WriteLine(game.Changes());
		Console.WriteLine(game.Status());
		string line;
		while (!Application.quitting && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
				continue;
			string status = game.Run(line), changes = game.Changes();
			Console.WriteLine(changes.Length > 0 ? changes + Environment.NewLine + status : status);
		}
		if (!Application.quitting)
			Application.Quit();
	}
}
