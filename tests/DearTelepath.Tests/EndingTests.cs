using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndingTests : GameTest
{
	public EndingTests() { Load("GameTitle"); }

	[Fact]
	public void EndingChoicePlaysTheEndingUnlocksAndReturnsToTheOpening()
	{
		StartNewGame();
		Click("SceneEndButton");
		Wait(2f);
		Click("ChoiceButton", 3);
		Wait(3f);
		Assert.Equal(new Color(0f, 0f, 0f, 1f), Find<Image>("TextWindow").color);
		Assert.StartsWith("祭りの夜は", FixWindowText());
		Assert.Equal(1, PlayerPrefs.GetInt("OptionPLayEnding"));
		Assert.Equal(99, PlayerPrefs.GetInt("OptionUnlockFlagMisuzu"));
		Assert.Equal(0, PlayerPrefs.GetInt("OptionUnlockFlagTeru"));
		Wait(9f);
		Assert.StartsWith("オプション・芙蓉みすず音声再生・開錠しました", FixWindowText());
		Wait(9f);
		Assert.StartsWith("夏の終わり", FixWindowText());
	}

	[Fact]
	public void UnlockCoversTakeTheTapUntilTheEndingThatLiftsThem()
	{
		ToTitle();
		Click("TitleOptionButton");
		Wait(1f);
		Assert.False(PlayerConsole.Click("MisuzuMotionPlayButton"));
		Assert.False(PlayerConsole.Click("EndingPlayButton"));
		Click("OptionExitButtonMainTitle");
		Wait(1f);
		Click("TitleStartButton");
		Wait(4f);
		Choose(3);
		Wait(13f);
		ToTitle();
		Click("TitleOptionButton");
		Wait(1f);
		Assert.True(PlayerConsole.Click("MisuzuMotionPlayButton"));
		Assert.False(PlayerConsole.Click("EndingPlayButton"));
	}

	[Fact]
	public void EndingFlagsUnlockEachRouteOnceAndTheReplayAtTheThirdEnding()
	{
		GameMaster master = Find<GameMaster>("GameMaster");
		master.EndingPlayFlagSet(0);
		Assert.Equal(1, master.unlockPrintQueSet());
		master.EndingPlayFlagSet(1);
		Assert.Equal(0, master.unlockPrintQueSet());
		master.EndingPlayFlagSet(1);
		Assert.Equal(0, master.unlockPrintQueSet());
		Assert.Equal(2, PlayerPrefs.GetInt("OptionUnlockFlagEnding"));

		master.EndingPlayFlagSet(9);
		Assert.Equal(2 | 4, master.unlockPrintQueSet());
		Assert.Equal(3, PlayerPrefs.GetInt("OptionUnlockFlagEnding"));
		Assert.Equal(1 | 2 | 512, PlayerPrefs.GetInt("OptionPLayEnding"));

		master.MainTitleOptionBoardInit();
		Assert.False(master.optionUnlockMisuzu.activeSelf);
		Assert.False(master.optionUnlockTeru.activeSelf);
		Assert.False(master.optionUnlockEnding.activeSelf);

		// 並んだ三つの開錠の知らせは、前のものを書き終えたコマでも揃って一文字ずつ進む
		for (int i = 0; i < 25; i++)
		{
			Player.Frame();
			Assert.Equal(0, FixWindowText().Length % 3);
		}
	}
}
