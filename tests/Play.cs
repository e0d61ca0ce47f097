using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, from a PlayerPrefs file of its own, and plays it by the host's paths.
/// </summary>
public static class Play
{
	public static string Prefs = Path.Combine(Path.GetTempPath(), "game-tests.prefs.txt");
	public static StringWriter Log;

	public static void Start(string prefs = "")
	{
		Environment.SetEnvironmentVariable("GAME_PREFS", Prefs);
		Console.SetOut(Log = new StringWriter());
		File.WriteAllText(Prefs, prefs);
		PlayerPrefs.Reload();
		GameScene.Build();
		Runtime.Frame();
	}

	public static void Restart()
	{
		Runtime.Quit();
		PlayerPrefs.Reload();
		GameScene.Build();
		Runtime.Frame();
	}

	public static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no object " + path);
		return go;
	}

	public static T Get<T>(string path) where T : Component
	{
		return Find(path).GetComponent<T>();
	}

	public static void Click(string path)
	{
		Find(path).SendMessage("OnClick");
	}

	public static void Wait(float seconds)
	{
		Runtime.RunFor(seconds);
	}
}
