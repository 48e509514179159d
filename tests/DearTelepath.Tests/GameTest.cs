using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// 起動と同じシーンを組み立てて動かす。PlayerPrefsはテストごとに一時ファイル
public abstract class GameTest : IDisposable
{
	readonly string prefs = Path.Combine(Path.GetTempPath(), "dear_telepath_test_" + Guid.NewGuid().ToString("N") + ".json");
	protected readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("DEAR_TELEPATH_PREFS", prefs);
		UnityEngine.Advertisements.Advertisement.AnswerForTest(null);
		Player.Errors.Clear();
		Player.Out = output;
		GameScenes.Register();
	}

	protected void Load(string scene)
	{
		Player.LoadScene(scene);
		Player.Frame();
	}

	protected static void Wait(float seconds) { Player.RunSeconds(seconds); }

	protected static void Click(string name, int k = 1) { Assert.True(PlayerConsole.Click(name + " " + k), "no button " + name); }

	protected static void Slide(string name, float value) { PlayerConsole.Slide(name + " " + value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

	protected static string Screen() { return PlayerConsole.Show(); }

	protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	public void Dispose()
	{
		Assert.Empty(Player.Errors);
		File.Delete(prefs);
	}
}
