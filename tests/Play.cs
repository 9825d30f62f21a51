using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene from the start, with empty preferences and the same random draws, driven by the start's commands.</summary>
public class Play
{
	public const string AtLight = "press 240 213", RightOfLight = "press 359 213";

	public readonly Game game;
	readonly StringWriter output = new StringWriter();

	public Play(Action beforeLaunch = null)
	{
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(1);
		beforeLaunch?.Invoke();
		game = new Game();
	}

	public GameManager gm { get { return game.scene.gameManager; } }
	public string Log { get { return output.ToString(); } }

	public Play Do(params string[] commands)
	{
		foreach (string command in commands)
			game.Run(command);
		return this;
	}

	/// <summary>Plays frame by frame until the condition holds; fails after the given seconds.</summary>
	public Play Until(Func<bool> condition, float seconds = 30)
	{
		for (float t = 0; !condition(); t += Engine.FrameTime)
		{
			Assert.True(t < seconds, "timed out");
			game.Run("wait 0.02");
		}
		return this;
	}

	public static float Alpha(GameObject panel)
	{
		return panel.GetComponent<UIPanel>().alpha;
	}

	public static GameObject[] Named(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<GameObject>().Where(o => o.name == name).ToArray();
	}

	/// <summary>Starts a run, then moves the light onto the rocks' side so it ends on the first row.</summary>
	public Play Crash()
	{
		return Do(AtLight, RightOfLight).Until(() => gm.gameState == GameState.GameOverScreen).Do("release", "wait 0.6");
	}
}
