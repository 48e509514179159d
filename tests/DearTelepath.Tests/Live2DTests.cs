using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Live2DTests : GameTest
{
	public Live2DTests() { Load("GameTitle"); }

	static AudioSource Voice() { return Audio().audioSourceSE2; }

	static GameObject[] Models() { return GameObject.FindGameObjectsWithTag("Live2D"); }

	/// <summary>
	/// While a model plays, the option button and the scroll are disabled and the skip button
	/// exists; once it is gone, all three flip back.
	/// </summary>
	static void AssertInputGiven(bool given)
	{
		Assert.Equal(given, Find<Button>("OptionButton").enabled);
		Assert.Equal(given, Find<ScrollRect>("ScrollWindow").enabled);
		Assert.Equal(!given, GameObject.Find("ModelSkipButton") != null);
	}

	[Fact]
	public void ModelComesPlaysItsMotionWithVoiceFadesAndGoes()
	{
		StartNewGame();
		Click("SceneEndButton");
		Wait(2f);
		Click("ChoiceButton", 1);
		Wait(1f);
		Assert.Equal("MisuzuV2Live2DMain(Clone)", Assert.Single(Models()).name);
		AssertInputGiven(false);
		// The quad is named after the model clone plus "_Quad"; its material alpha rising over 0.3
		// s shows the fade-in.
		Renderer quad = GameObject.Find("MisuzuV2Live2DMain(Clone)_Quad").GetComponent<Renderer>();
		float alpha = quad.material.color.a;
		Wait(0.3f);
		Assert.True(quad.material.color.a > alpha);
		Wait(1.3f);
		Assert.Equal("misuzu005", Voice().clip.name);
		Assert.True(Voice().isPlaying);
		Wait(3f);
		// After the voice, the model is removed without any click, and input comes back.
		Assert.Empty(Models());
		AssertInputGiven(true);
	}

	[Fact]
	public void ModelThatStaysPlaysTheNextScenesMotionThenGoes()
	{
		StartNewGame();
		Choose(2);
		Wait(1f);
		// The voice stays silent while the model waits for the next scene's motion.
		Assert.Single(Models());
		Assert.False(Voice().isPlaying);
		AssertInputGiven(false);
		Click("ChoiceButton", 1);
		Wait(2.5f);
		Assert.Equal("teru008_02", Voice().clip.name);
		Assert.True(Voice().isPlaying);
		Wait(3f);
		Assert.Empty(Models());
		AssertInputGiven(true);
	}

	[Fact]
	public void SkipButtonRemovesModelsStopsTheVoiceAndGivesInputBack()
	{
		StartNewGame();
		Click("SceneEndButton");
		Wait(2f);
		Click("ChoiceButton", 2);
		Wait(3f);
		Assert.True(Voice().isPlaying);
		Click("ModelSkipButton");
		Assert.Empty(Models());
		Assert.False(Voice().isPlaying);
		AssertInputGiven(true);
		// 輝に次の演技をさせるシーンへ進んでも、輝は戻らない
		Choose(1);
		Assert.Empty(Models());
		AssertInputGiven(true);
	}

	[Fact]
	public void SeenMotionsArePlayableFromTheTitleOptionBoard()
	{
		Wait(9f);
		// After nine idle seconds from the start, only bit 0 is set.
		Assert.Equal(1, PlayerPrefs.GetInt("OptionMisuzuPLayMotion"));
		// An unlock flag of 99 lifts the Misuzu cover on the title option board.
		PlayerPrefs.SetInt("OptionUnlockFlagMisuzu", 99);
		ToTitle();
		Click("TitleOptionButton");
		Wait(1f);
		Assert.False(GameObject.Find("MisuzuUnlockCover"));
		Assert.Equal(new Color(0f, 0f, 0f, 1f), Find<Text>("MisuzuMotionNumberText").color);
		Click("MisuzuMotionPlayButton");
		Wait(1f);
		Assert.Single(Models());
		Assert.Equal("misuzu000", Voice().clip.name);
		Wait(4f);
		Assert.Empty(Models());
		// Plus moves to motion 1, whose bit is unset, so play only sounds menu_select5 and spawns
		// no model.
		Click("MisuzuMotionPlusButton");
		Click("MisuzuMotionPlayButton");
		Assert.Empty(Models());
		Assert.Equal("menu_select5", Audio().audioSourceSE.clip.name);
	}

	[Fact]
	public void MotionFlagsSetTheBitOfTheExactMotion()
	{
		GameMaster master = Find<GameMaster>("GameMaster");
		master.MotionFlagSet("misuzu018_02.mtn");
		master.MotionFlagSet("misuzuTrueEND.mtn");
		master.MotionFlagSet("teru024.mtn");
		// Each motion sets its own bit: (1 << 8) | (1 << 29) = 256 + 536870912 = 536871168. Teru's
		// bit goes to a separate key.
		Assert.Equal((1 << 8) | (1 << 29), PlayerPrefs.GetInt("OptionMisuzuPLayMotion"));
		Assert.Equal(1 << 16, PlayerPrefs.GetInt("OptionTeruPLayMotion"));
	}
}
