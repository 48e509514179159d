using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class AdsTests : GameTest
{
	static string Message() { return Find<Image>("MessageImage").sprite.name; }

	static int Coins() { return System.Array.FindAll(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "Coin(Clone)").Length; }

	[Fact]
	public void AdSceneFadesInShowsTheLanguageAndTheFailure()
	{
		Load("AdsTest");
		Assert.True(GameObject.Find("FadeObject"));
		Assert.Equal("back_ja", Find<Image>("BackButton").sprite.name);
		Assert.Equal("message_failed", Message());
		Wait(0.5f);
		Assert.False(GameObject.Find("FadeObject"));
		Assert.Equal(0, PlayerPrefs.GetInt("SpecialCoin"));

		PlayerPrefs.SetString("Language", "English");
		Load("AdsTest");
		Assert.Equal("back_en", Find<Image>("BackButton").sprite.name);
	}

	[Fact]
	public void FinishedAdGivesThreeCoinsUpToFiveAndSkippedSaysSo()
	{
		Advertisement.AnswerForTest(ShowResult.Finished);
		Load("AdsTest");
		Assert.Equal("message_finished", Message());
		Assert.Equal(3, PlayerPrefs.GetInt("SpecialCoin"));
		Assert.Equal(1, Coins());
		Assert.Equal("ad_click", Find<AudioSource>("MovieAdPlay").clip.name);
		Wait(1.5f);
		Assert.Equal(3, Coins());

		Load("AdsTest");
		Assert.Equal(5, PlayerPrefs.GetInt("SpecialCoin"));
		Assert.Equal("message_coin_max", Message());

		Advertisement.AnswerForTest(ShowResult.Skipped);
		Load("AdsTest");
		Assert.Equal("message_skipped", Message());
		Assert.Equal(5, PlayerPrefs.GetInt("SpecialCoin"));
	}

	[Fact]
	public void BackButtonCountsDownThenLoadsTheTitleScene()
	{
		Load("AdsTest");
		Wait(0.5f);
		Click("BackButton");
		Assert.Equal("ad_click2", Find<AudioSource>("MovieAdPlay").clip.name);
		Assert.False(GameObject.Find("BackButton"));
		Wait(1.5f);
		Image inside = Find<Image>("CounterInside");
		Assert.Equal("message_wait", Message());
		Assert.Equal("4", Find<Text>("CountText").text);
		Assert.InRange(inside.fillAmount, 0.3f, 0.7f);
		Wait(3f);
		Assert.Equal("1", Find<Text>("CountText").text);
		Wait(1f);
		Assert.Equal("GameTitle", Player.SceneName);
		Wait(1.5f);
		Assert.Equal("BGMSummerSky", Audio().audioSourceBGM.clip.name);
		Assert.True(GameObject.Find("TouchCheckButton"));
	}

	[Fact]
	public void AdOnTheWayBackToTheTitleGivesACoinUpToNinetyNine()
	{
		Load("GameTitle");
		MovieAdManager ads = Find<MovieAdManager>("MovieAdManager");
		ads.PlayAdMovie();
		Assert.Equal(0, PlayerPrefs.GetInt("SpecialCoin"));

		Advertisement.AnswerForTest(ShowResult.Finished);
		StartNewGame();
		Click("OptionButton");
		Click("TitleBackButton");
		Wait(1f);
		Assert.Equal(1, PlayerPrefs.GetInt("SpecialCoin"));
		PlayerPrefs.SetInt("SpecialCoin", 99);
		ads.PlayAdMovie();
		Assert.Equal(99, PlayerPrefs.GetInt("SpecialCoin"));
	}
}
