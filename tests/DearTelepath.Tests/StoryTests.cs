/*
 * Plays the story scenes from a fresh GameTitle load and checks the scroll window's line boxes,
 * backgrounds, music, sound cues, choices and back log. Line boxes cover the whole scene's text
 * through inText, but only the boxes in view hold character children. For that reason the helpers
 * read the visible text and the full text separately.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests : GameTest
{
	public StoryTests() { Load("GameTitle"); }

	static Transform ScrollText() { return GameObject.Find("TextWindowScroll").transform; }

	static Transform Child(string name) { return ScrollText().Cast<Transform>().FirstOrDefault(t => t.name == name); }

	static List<LineObjectPrefab> LineBoxes()
	{
		// Keeps only the children that are line boxes, skipping the images and cues placed in the
		// same scroll.
		return ScrollText().Cast<Transform>().Select(t => t.GetComponent<LineObjectPrefab>()).Where(l => l != null).ToList();
	}

	// 文字を持っている（画面に入っている）行
	static List<string> ShownLines()
	{
		return LineBoxes().Where(l => l.transform.childCount > 0)
			.Select(l => string.Concat(l.transform.Cast<Transform>().Select(c => c.GetComponent<Text>().text))).ToList();
	}

	/// <summary>
	/// Joins the full text of every box, including boxes scrolled out of view that have no
	/// characters yet.
	/// </summary>
	static string AllText() { return string.Concat(LineBoxes().Select(l => l.inText)); }

	static string Background() { return Find<Image>("BackGroundImage").sprite.name; }

	[Fact]
	public void NewGameLaysOutTheFirstSceneWithItsBackgroundAndMusic()
	{
		StartNewGame();
		// The TextWindow object is gone once the story starts.
		Assert.False(GameObject.Find("TextWindow"));
		List<string> shown = ShownLines();
		Assert.Equal("僕には、人の心の声が聞こえ", shown[0]);
		// Having more than ten boxes beyond the shown ones proves the rest of the scene is laid
		// out but not yet filled.
		Assert.True(LineBoxes().Count > shown.Count + 10);
		Assert.StartsWith("僕には、人の心の声が聞こえる。", AllText());
		Assert.Equal("back_sky", Background());
		Assert.Equal("BGMaozorakuukou", Audio().audioSourceBGM.clip.name);
		Assert.True(Audio().audioSourceBGM.isPlaying);
	}

	[Fact]
	public void TutorialPlaysAndItsEndGoesBackToTheOpeningAndTitle()
	{
		ToTitle();
		Click("TitleTutorialButton");
		Wait(4f);
		Assert.StartsWith("ようこそ。", AllText());
		Assert.Equal("back_room", Background());
		// Choice 2 ends the tutorial and brings the opening's text window back; the title follows
		// within 18 seconds.
		Choose(2);
		Assert.True(GameObject.Find("TextWindow"));
		Wait(18f);
		Assert.True(GameObject.Find("MainTitleImage"));
		Assert.Equal(0, PlayerPrefs.GetInt("SpecialCoin"));
	}

	[Fact]
	public void ScrollingFillsLinesInViewAndCuesChangeAndUndo()
	{
		// 小数点がコンマの端末でもきっかけの位置と時間は同じに読む
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		StartNewGame();
		string first = ShownLines()[0];
		Assert.DoesNotContain("ChoiceButton", Screen());
		Click("OneScreenForwardButton");
		Wait(0.1f);
		Assert.DoesNotContain(first, ShownLines());
		Assert.Equal("back_sky", Background());
		Click("SceneEndButton");
		Wait(2f);
		Assert.Contains("このまま家に帰る", ShownLines());
		Assert.Contains("ChoiceButton(Clone)", Screen());
		Assert.Equal("back_street", Background());
		Assert.Equal("BGMfireworks_festival2", Audio().audioSourceBGM.clip.name);
		Assert.Equal("se_bell", Audio().audioSourceSE.clip.name);
		// One sound effect counts as playing after the cue; going back to the scene top below
		// undoes it to 0, along with the background and the music.
		Assert.Equal(1, Audio().nowPlaySE);

		Click("SceneTopButton");
		Wait(2f);
		Assert.Equal(first, ShownLines()[0]);
		Assert.Equal("back_sky", Background());
		Assert.Equal("BGMaozorakuukou", Audio().audioSourceBGM.clip.name);
		Assert.Equal(0, Audio().nowPlaySE);
	}

	[Fact]
	public void ChoiceSetsVariablesHidesFalseChoicesAndIsLogged()
	{
		StartNewGame();
		Assert.Equal(3, Choices().Length);
		Choose(1);
		Assert.StartsWith("みすずは、僕が声をかけるのを待っていたみたいに笑った。", AllText());
		Assert.Contains("misuzu : 2", Find<Text>("testText").text);
		// Choice 1 brings four choices and choice 2 then brings two, while the debug text shows
		// the misuzu variable going from 2 to 1.
		Assert.Equal(4, Choices().Length);
		Choose(2);
		Assert.Contains("misuzu : 1", Find<Text>("testText").text);
		Assert.Equal(2, Choices().Length);

		Click("BackLogStartButton");
		Wait(1f);
		Click("LogSceneButton");
		Wait(1f);
		Assert.Contains("選択肢:聞こえないふりをする", AllText());
	}

	[Fact]
	public void ConditionsFollowTheRoute()
	{
		StartNewGame();
		// 曲の入れ替えの途中で選んでも、選んだ先のシーンの曲になる
		Click("SceneEndButton");
		Wait(0.3f);
		Click("ChoiceButton", 2);
		Wait(5f);
		Assert.Equal("BGMkumowasurenonatsu", Audio().audioSourceBGM.clip.name);
		// A volume back at 0.5 shows the cross-fade has finished on the new track.
		Assert.Equal(0.5f, Audio().audioSourceBGM.volume);
		Assert.DoesNotContain("みすずの声が、まだ耳に残っている。", AllText());
		Assert.Contains("teru : 2", Find<Text>("testText").text);
		// 輝のモデルが残る間は送れないので、最初の画面の選択肢を選ぶ
		Click("ChoiceButton", 2);
		Wait(5f);
		Assert.Contains("teru : 1", Find<Text>("testText").text);
		Assert.Equal(2, Choices().Length);
	}

	[Fact]
	public void BackLogShowsEarlierScenesAndReturnsToThePlace()
	{
		StartNewGame();
		Choose(1);
		Click("OneScreenForwardButton");
		float place = ScrollText().GetComponent<RectTransform>().anchoredPosition.x;
		Click("BackLogStartButton");
		Wait(1f);
		// The log view's text begins with two line breaks, unlike the story's first line.
		Assert.StartsWith("\n\n", AllText());
		// 前のシーンへのボタンはログの冒頭（右端）にある
		Click("SceneTopButton");
		Click("LogSceneButton");
		Wait(1f);
		Assert.StartsWith("僕には、人の心の声が聞こえる。", AllText());
		Assert.Equal("cut_fireworks", Child("CutImage(Clone)").GetComponent<Image>().sprite.name);
		// The log shows cut images but leaves out background cues.
		Assert.Null(Child("BackImageCue(Clone)"));
		Assert.Contains("選択肢:みすずに声をかける", AllText());
		Click("LogSceneButton");
		Wait(1f);
		Assert.StartsWith("\n\n", AllText());

		Click("BackLogExitButton");
		Wait(1f);
		Assert.StartsWith("みすずは、", AllText());
		// Leaving the log returns to the exact scroll offset saved before it was opened.
		Assert.Equal(place, ScrollText().GetComponent<RectTransform>().anchoredPosition.x);
		Assert.True(GameObject.Find("BackLogStartButton"));

		// 重なったフェードもそれぞれ自分の幕を消す
		Find<ScriptManegerScroll>("ScriptManegerScroll").FadeIn(0.2f);
		Find<ScriptManegerScroll>("ScriptManegerScroll").FadeIn(1f);
		// 1.5 seconds outlasts both the 0.2-second and the 1-second fades.
		Wait(1.5f);
		Assert.False(GameObject.Find("FadeObject"));
	}
}
