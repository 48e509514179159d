/*
 * Exercises the option, bookmark, continue, exit, sound and share screens, checking both the
 * visible UI and the PlayerPrefs keys they write. A board counts as shown or hidden by its
 * Animator's onScreen flag. Several tests reload GameTitle partway through to show that settings
 * and bookmarks survive a restart. Some tests seed PlayerPrefs before reaching the title, so the
 * menus read those values.
 */
using System.Linq;
using System.Web;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionTests : GameTest
{
	public OptionTests() { Load("GameTitle"); }

	static bool OnScreen(string board) { return Find<Animator>(board).onScreen; }

	/// <summary>
	/// Returns the first child of the first line box in the scroll window, whose Text carries the
	/// current font size.
	/// </summary>
	static Transform FirstLine()
	{
		Transform line = GameObject.Find("TextWindowScroll").transform.Cast<Transform>().First(t => t.GetComponent<LineObjectPrefab>() != null);
		return line.Cast<Transform>().First();
	}

	[Fact]
	public void OptionsChangeTheLayoutAndSoundAndAreReadBackAtTheNextStart()
	{
		StartNewGame();
		Click("OneScreenForwardButton");
		Click("OptionButton");
		Assert.True(OnScreen("OptionBoard"));
		Click("OptionSettingButton");
		Click("FontSizeToggle4");
		Click("LineSpaceToggle2");
		Click("CharacterSpaceToggle0");
		Click("ControllButtonToggle1");
		Slide("BGMVolumeSlider", 0.2f);
		// The BGM volume changes as soon as the slider moves, before the board is closed; the
		// comparison uses three decimals.
		Assert.Equal(0.2f, Audio().audioSourceBGM.volume, 3);
		Click("OptionSettingExitButton");
		Assert.False(OnScreen("OptionSettingBoard"));
		// With control-button toggle 1, the scene-top button stays in place but is drawn fully
		// transparent.
		Assert.Equal(0f, Find<Image>("SceneTopButton").color.a);
		Click("OptionExitButton");
		Wait(0.1f);
		// Read after closing the board and a short wait. The toggle indices are stored as floats,
		// while the control-button choice is stored as an int.
		Assert.Equal(4f, PlayerPrefs.GetFloat("OptionFontSize"));
		Assert.Equal(2f, PlayerPrefs.GetFloat("OptionLineSize"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("OptionCharacterSize"));
		Assert.Equal(1, PlayerPrefs.GetInt("OptionControllButton"));
		Assert.Equal(0.2f, PlayerPrefs.GetFloat("OptionVolumeBGM"));
		// Font-size toggle 4 maps to a 54-point font, and line-space toggle 2 maps to a spacing of
		// 2.5, as read back below.
		Assert.Equal(54, FirstLine().GetComponent<Text>().fontSize);
		Assert.Equal(0f, GameObject.Find("TextWindowScroll").GetComponent<RectTransform>().anchoredPosition.x);
		Assert.Equal(700f, GameObject.Find("ScrollWindow").GetComponent<RectTransform>().rect.height);

		// Reloading the scene rebuilds the scroll window from PlayerPrefs, so the values below
		// come from storage, not from the objects that were just changed.
		Load("GameTitle");
		Assert.Equal(54f, Find<ScrollWindow>("ScrollWindow").fontSize);
		Assert.Equal(2.5f, Find<ScrollWindow>("ScrollWindow").lineSpace);
		ToTitle();
		Click("TitleOptionButton");
		Wait(1f);
		Click("OptionSettingButtonMainTitle");
		Assert.True(Find<Toggle>("FontSizeToggle4").isOn);
		Assert.True(Find<Toggle>("ControllButtonToggle1").isOn);
		Assert.Equal(0.2f, Find<Slider>("BGMVolumeSlider").value);
	}

	[Fact]
	public void BookmarkStoresSceneBackgroundAndChoices()
	{
		StartNewGame();
		Choose(1);
		Click("OptionButton");
		Click("ShioriButton2");
		Assert.True(OnScreen("ShioriBoard"));
		Assert.Equal("2", Find<Text>("ShioriNumberText").text);
		Assert.Equal("なし", Find<Text>("ShioriTitleText").text);
		Assert.Equal("whiteblank", Find<Image>("ShioriThum").sprite.name);
		Click("ShioriNoButton");
		Assert.False(OnScreen("ShioriBoard"));
		Assert.True(OnScreen("OptionBoard"));
		Click("ShioriButton2");
		Click("ShioriYesButton");
		// Button 2 writes the key Shiori001. The record holds the title, the background path and
		// the choice values, separated by commas and ending in a comma.
		Assert.Equal("みすずの秘密,Image/Back/back_festival,0,", PlayerPrefs.GetString("Shiori001"));
		Assert.False(OnScreen("OptionBoard"));
	}

	[Fact]
	public void ContinueReplaysTheBookmarkAfterARestart()
	{
		StartNewGame();
		Choose(1);
		Choose(2);
		Click("OptionButton");
		Click("ShioriButton3");
		Click("ShioriYesButton");

		Load("GameTitle");
		ToTitle();
		Click("TitleContinueButton");
		Wait(1f);
		Assert.True(OnScreen("ShioriStartBoard"));
		Assert.Equal("ふたりの花火", Find<Text>("ContinueTitle3").text);
		Assert.Equal("back_festival", Find<Image>("ContinueThum3").sprite.name);
		Assert.Equal("なし", Find<Text>("ContinueTitle1").text);
		Click("ContinueOutButton");
		Assert.False(OnScreen("ShioriStartBoard"));
		Assert.True(Audio().audioSourceBGM.isPlaying);

		Click("TitleContinueButton");
		Wait(1f);
		Click("ContinueButton3");
		Wait(8f);
		// Continuing restores the choice variables along with the scene, its music and its choice
		// buttons.
		Assert.Contains("misuzu : 1", Find<Text>("testText").text);
		Assert.Equal("BGMlovesickness", Audio().audioSourceBGM.clip.name);
		Assert.Equal(2, Choices().Length);
		Click("BackLogStartButton");
		Wait(1f);
		Assert.True(GameObject.Find("BackLogExitButton"));

		// 残っていた輝に次の演技をさせるシーンの栞は、輝なしで始まる
		PlayerPrefs.SetString("Shiori001", "夜明けの川辺,Image/Back/back_river,1,0,");
		Load("GameTitle");
		ToTitle();
		Click("TitleContinueButton");
		Wait(1f);
		Click("ContinueButton2");
		Wait(8f);
		Assert.Contains("teru : 4", Find<Text>("testText").text);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Live2D"));
		Assert.Equal(3, Choices().Length);
	}

	[Fact]
	public void BackToTheTitleWithoutSavingPlaysTheOpeningWithNoAd()
	{
		StartNewGame();
		Click("OptionButton");
		Click("GameExitButton");
		Assert.True(OnScreen("GameExitBoard"));
		Click("GameExitNoButton");
		Assert.False(OnScreen("GameExitBoard"));
		Click("GameExitButton");
		Click("GameExitYesButton");
		Wait(1f);
		Assert.False(OnScreen("OptionBoard"));
		Assert.True(GameObject.Find("TextWindow"));
		Assert.Equal("BGMSummerSky", Audio().audioSourceBGM.clip.name);
		Assert.Equal(0, PlayerPrefs.GetInt("SpecialCoin"));
		// With the story closed, the in-story option button can no longer be clicked, so the
		// console click reports false.
		Assert.False(PlayerConsole.Click("OptionButton"));
	}

	[Fact]
	public void TitleOptionPickersWrapAndPlayOnlyWhatWasSeen()
	{
		// Seeds the unlock and play flags before the title reads them. The ending counter starts
		// at 0 and wraps in both directions, as the minus and plus steps below show.
		PlayerPrefs.SetInt("OptionPLayEnding", 1 << 9);
		PlayerPrefs.SetInt("OptionUnlockFlagEnding", 3);
		PlayerPrefs.SetInt("OptionUnlockFlagMisuzu", 99);
		PlayerPrefs.SetInt("OptionUnlockFlagTeru", 99);
		ToTitle();
		Click("TitleOptionButton");
		Wait(1f);
		Assert.True(OnScreen("OptionBoardMainTitle"));
		Text ending = Find<Text>("EndingNumberText");
		Assert.Equal(new Color(1f, 0f, 0f, 1f), ending.color);
		// With the counter on its red entry, play only sounds the select effect here; playing
		// entry 9 below starts the ending instead.
		Click("EndingPlayButton");
		Assert.Equal("menu_select5", Audio().audioSourceSE.clip.name);
		Click("EndingMinusButton");
		Assert.Equal("9", ending.text);
		Assert.Equal(new Color(0f, 0f, 0f, 1f), ending.color);
		Click("EndingPlusButton");
		Assert.Equal("0", ending.text);
		Click("MisuzuMotionMinusButton");
		Assert.Equal("29", Find<Text>("MisuzuMotionNumberText").text);
		// Teru's counter also wraps: minus from 0 goes to its top value, the first plus returns it
		// to 0 and the second gives 1.
		Click("TeruMotionMinusButton");
		Click("TeruMotionPlusButton");
		Click("TeruMotionPlusButton");
		Assert.Equal("1", Find<Text>("TeruMotionNumberText").text);

		Click("EndingMinusButton");
		Click("EndingPlayButton");
		Wait(3f);
		Assert.False(OnScreen("OptionBoardMainTitle"));
		// While the ending plays, the text window is black and the title option board is off
		// screen; the board comes back once the ending finishes.
		Assert.Equal(new Color(0f, 0f, 0f, 1f), Find<Image>("TextWindow").color);
		Wait(9f);
		Assert.True(OnScreen("OptionBoardMainTitle"));
		Click("OptionExitButtonMainTitle");
		Wait(1f);
		Assert.False(OnScreen("OptionBoardMainTitle"));
		Assert.True(Audio().audioSourceBGM.isPlaying);
		Assert.Equal("BGMSummerSky", Audio().audioSourceBGM.clip.name);
	}

	[Fact]
	public void SaveDataResetPutsEverythingBack()
	{
		PlayerPrefs.SetString("Shiori000", "夏のはじまり,Image/Back/back_sky,");
		PlayerPrefs.SetFloat("OptionFontSize", 4f);
		PlayerPrefs.SetInt("OptionUnlockFlagMisuzu", 99);
		ToTitle();
		Click("TitleOptionButton");
		Wait(1f);
		Assert.False(GameObject.Find("MisuzuUnlockCover"));
		Click("SaveDataInitButton");
		Assert.True(OnScreen("SaveDataInitBoard"));
		Click("SaveDataInitNoButton");
		Assert.False(OnScreen("SaveDataInitBoard"));
		Assert.Equal(99, PlayerPrefs.GetInt("OptionUnlockFlagMisuzu"));
		Click("SaveDataInitButton");
		Click("SaveDataInitYesButton");
		Assert.False(OnScreen("SaveDataInitBoard"));
		// The reset writes the empty-slot record back rather than removing the key. It also
		// restores font size 2, which is 40 points, and covers the unlocked items again.
		Assert.Equal("なし,whiteblank", PlayerPrefs.GetString("Shiori000"));
		Assert.Equal(2f, PlayerPrefs.GetFloat("OptionFontSize"));
		Assert.Equal(40f, Find<ScrollWindow>("ScrollWindow").fontSize);
		Assert.True(GameObject.Find("MisuzuUnlockCover"));
	}

	[Fact]
	public void EscapeOpensTheQuitBoardOnTheTitleAndInTheStory()
	{
		Wait(1f);
		// Escape is ignored during the opening but opens the quit board on the title and in the
		// story.
		PlayerConsole.Run(new System.IO.StringReader("key Escape"));
		Assert.False(OnScreen("QuitGameBoard"));
		ToTitle();
		PlayerConsole.Run(new System.IO.StringReader("key Escape"));
		Assert.True(OnScreen("QuitGameBoard"));
		Click("QuitGameNoButton");
		Assert.False(OnScreen("QuitGameBoard"));
		Click("TitleStartButton");
		Wait(4f);
		PlayerConsole.Run(new System.IO.StringReader("key Escape"));
		Assert.True(OnScreen("QuitGameBoard"));
		Click("QuitGameYesButton");
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void SoundSwitchSilencesEverySourceAndGivesTheVolumesBack()
	{
		StartNewGame();
		Click("SoundButton");
		Wait(1f);
		Assert.Equal(0f, Audio().audioSourceBGM.volume);
		Assert.Equal(0f, Audio().audioSourceSE.volume);
		Assert.Equal(0f, Audio().audioSourceSE2.volume);
		Click("SoundButton");
		Wait(1f);
		// Unmuting returns each source to 0.5 instead of leaving it at 0.
		Assert.Equal(0.5f, Audio().audioSourceBGM.volume);
		Assert.Equal(0.5f, Audio().audioSourceSE.volume);
		Assert.Equal(0.5f, Audio().audioSourceSE2.volume);
	}

	[Fact]
	public void ShareOpensTheUrlWithTheChoicesCode()
	{
		StartNewGame();
		Choose(1);
		Choose(2);
		Click("OptionButton");
		Click("ShareButton");
		// Takes the last logged URL line; the prefix "open URL: " is ten characters, hence
		// Substring(10).
		string url = output.ToString().Split('\n').Last(l => l.StartsWith("open URL: ")).Substring(10).Trim();
		Assert.StartsWith("http://twitter.com/intent/tweet?text=", url);
		// Everything after the first '=' is the URL-encoded tweet text, built from the choices
		// made.
		Assert.Equal("2:4 #好きから始まる物語・夏", HttpUtility.UrlDecode(url.Substring(url.IndexOf('=') + 1)));
	}
}
