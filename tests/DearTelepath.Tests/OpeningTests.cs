/*
 * Drives the title scene through the opening and the title menu with timed waits and simulated
 * taps, checking the music, the typed window text, the moving sprite and the title buttons. Each
 * test starts from a fresh load of GameTitle in the constructor, so every wait counts from the
 * start of the scene.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OpeningTests : GameTest
{
	public OpeningTests() { Load("GameTitle"); }

	/// <summary>
	/// Picks the buttons tagged as choices whose names start with Title; the tests expect four of
	/// them once the title menu is up.
	/// </summary>
	static GameObject[] TitleButtons()
	{
		return GameObject.FindGameObjectsWithTag("ChoiceButton").Where(g => g.name.StartsWith("Title")).ToArray();
	}

	[Fact]
	public void OpeningPlaysItsTextSpriteEffectAndMusic()
	{
		// 小数点がコンマの端末でも台本の数値は同じに読む
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Wait(1.2f);
		AudioSource bgm = Audio().audioSourceBGM;
		Assert.Equal("BGMSummerSky", bgm.clip.name);
		Assert.True(bgm.isPlaying);
		// Sampled after 1.2 seconds, while the text is still typing out; a count of one to five
		// characters shows the text appears gradually, not all at once.
		int early = FixWindowText().Length;
		Wait(1.6f);
		Assert.InRange(early, 1, 5);
		// The expected line is fifteen characters long, so the prefix compares exactly that line.
		Assert.Equal("夏の終わりに、君の声が聞こえた", FixWindowText().Substring(0, 15));

		Wait(1.5f);
		GameObject sprite = GameObject.Find("OPEDSprite(Clone)");
		Vector2 start = sprite.GetComponent<RectTransform>().anchoredPosition;
		float alpha = sprite.GetComponent<Image>().color.a;
		Wait(1f);
		Assert.NotEqual(start.x, sprite.GetComponent<RectTransform>().anchoredPosition.x);
		Assert.True(sprite.GetComponent<Image>().color.a > alpha);
		Assert.Single(GameObject.FindGameObjectsWithTag("ObjFlag"));

		Wait(4.5f);
		// Compared with == rather than Assert.Null because Unity's overloaded equality reports a
		// destroyed object as null.
		Assert.True(sprite == null);
		Assert.DoesNotContain("夏の終わりに", FixWindowText());
	}

	[Fact]
	public void TapShowsAndHidesSkipAndSkipGoesToTheTitle()
	{
		Wait(5f);
		Click("TouchCheckButton");
		Assert.True(GameObject.Find("OPSkipButton") != null);
		Click("TouchCheckButton");
		Assert.True(GameObject.Find("OPSkipButton") == null);
		Click("TouchCheckButton");
		Click("OPSkipButton");
		Wait(0.1f);
		Assert.Equal(string.Empty, FixWindowText());
		Assert.Empty(GameObject.FindGameObjectsWithTag("ObjFlag"));
		Wait(6f);
		Assert.True(GameObject.Find("MainTitleImage") != null);
		Assert.Equal(4, TitleButtons().Length);
	}

	[Fact]
	public void TitleComesAfterTheOpeningAndATapSkipsItsAnimation()
	{
		Wait(18f);
		Assert.True(GameObject.Find("MainTitleImage") != null);
		// The Japanese part of the title text is eleven characters, so a length under eleven means
		// the title is still typing when the tap lands.
		Assert.True(FixWindowText().Length < 11);
		Click("TouchCheckButton");
		// 溶け込み時間0の文字も出たコマから色を持つ
		for (int i = 0; i < 30; i++)
		{
			Player.Frame();
			Assert.DoesNotContain(GameObject.Find("TextWindow").transform.Cast<Transform>(),
				t => t.GetComponent<FixWindowTextCharacterPrefab>() != null && float.IsNaN(t.GetComponent<Text>().color.a));
		}
		Assert.Equal("好きから始まる物語・夏Dear Telepath", FixWindowText());
		Assert.Equal(new[] { "はじめから", "つづきから", "オプション", "あそびかた" },
			TitleButtons().Select(b => b.transform.Cast<Transform>().First().GetComponent<Text>().text));
		Assert.True(GameObject.Find("TouchCheckButton") == null);

		Click("TitleOptionButton");
		Assert.Equal("OptionMenuOn", GameObject.Find("OptionBoardMainTitle").GetComponent<Animator>().lastTrigger);
	}

	[Fact]
	public void IdleTitleBringsTheOpeningBack()
	{
		Wait(23f);
		Assert.Equal(4, TitleButtons().Length);
		Wait(61f);
		Assert.Empty(TitleButtons());
		Assert.True(GameObject.Find("MainTitleImage") == null);
		Wait(1f);
		Assert.StartsWith("夏の終わり", FixWindowText());
	}
}
