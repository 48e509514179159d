using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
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

	protected static AudioManeger Audio() { return Find<AudioManeger>("AudioManeger"); }

	// オープニングのフェードが明けてから飛ばしてタイトルへ
	protected static void ToTitle()
	{
		Wait(1f);
		Click("TouchCheckButton");
		Click("OPSkipButton");
		Wait(6f);
	}

	protected static void StartNewGame()
	{
		ToTitle();
		Click("TitleStartButton");
		Wait(4f);
	}

	// シーンの終わりまで送って選び、選んだ先のシーンのLive2Dモデルが演技を終えて去るまで待つ
	protected static void Choose(int k)
	{
		Click("SceneEndButton");
		Wait(2f);
		Click("ChoiceButton", k);
		Wait(5f);
	}

	protected static GameObject[] Choices()
	{
		return GameObject.Find("TextWindowScroll").transform.Cast<Transform>()
			.Where(t => t.name == "ChoiceButton(Clone)").Select(t => t.gameObject).ToArray();
	}

	// 固定ウインドウに並んだ文字
	protected static string FixWindowText()
	{
		return string.Concat(GameObject.Find("TextWindow").transform.Cast<Transform>()
			.Where(t => t.GetComponent<FixWindowTextCharacterPrefab>() != null).Select(t => t.GetComponent<Text>().text));
	}

	public void Dispose()
	{
		Assert.Empty(Player.Errors);
		File.Delete(prefs);
	}
}
