/*
 * Builds each scene in code: it creates the manager objects, then a canvas and its UI, wires
 * buttons to manager methods, and finally hands the managers references to the objects they use.
 * Register hands the two scene builders to Player by name and creates the shared prefabs in
 * RegisterResourcePrefabs. The small static helpers at the end make every UI piece: Ui places a
 * rect by anchor fractions of its parent with zero sizeDelta, and the others add an Image, Button,
 * Text, Toggle group, Slider or Animator on top. The builders set references only after every
 * object they point to exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//Unityのシーンファイルが持っていた内容：オブジェクト、部品、インスペクターで設定した値、ボタンの配線
public static class GameScenes
{
	public static void Register()
	{
		// The names given here are the scene names Program passes to Player.LoadScene, with
		// GameTitle as its default.
		Player.RegisterScene("GameTitle", BuildGameTitle);
		Player.RegisterScene("AdsTest", BuildAdsTest);
		RegisterResourcePrefabs();
	}

	//------------------------------------------------------------ GameTitle
	public static void BuildGameTitle()
	{
		//管理オブジェクト（音が最初に準備できるように先頭に置く）
		GameObject audioObj = new GameObject("AudioManeger");
		// Object names here and below are looked up at run time with GameObject.Find by the scroll
		// cues (AudioManeger, BackGroundManeger, TextWindowScroll, ScrollWindow), so renaming one
		// leaves those cues finding nothing.
		AudioManeger audio = audioObj.AddComponent<AudioManeger>();
		audio.audioSourceBGM = audioObj.AddComponent<AudioSource>();
		// Three AudioSources share this object; only the BGM one loops.
		audio.audioSourceBGM.loop = true;
		audio.audioSourceSE = audioObj.AddComponent<AudioSource>();
		audio.audioSourceSE2 = audioObj.AddComponent<AudioSource>();
		audio.BGM_MasterVolume = 0.5f;
		audio.SE_MasterVolume = 0.5f;
		for (int i = 0; i < 5; i++)
		{
			// Loads Sound/menu_select1 to menu_select5 into slots 0 to 4, so buttonClisckSE must
			// already hold at least five slots.
			audio.buttonClisckSE[i] = Resources.Load<AudioClip>("Sound/menu_select" + (i + 1));
		}
		BackGroundManeger backGround = new GameObject("BackGroundManeger").AddComponent<BackGroundManeger>();
		GameMaster master = new GameObject("GameMaster").AddComponent<GameMaster>();
		// The one manager reference that is a component rather than a GameObject.
		audio.gameMasterObj = master;
		ScriptManegerScroll story = new GameObject("ScriptManegerScroll").AddComponent<ScriptManegerScroll>();
		FixWindowScriptManeger fix = new GameObject("FixWindowScriptManeger").AddComponent<FixWindowScriptManeger>();
		GameObject adObj = new GameObject("MovieAdManager");
		adObj.AddComponent<MovieAdManager>();

		// The managers stay as root objects; only the UI from here on goes under this 1280 by 720
		// canvas.
		Transform canvas = Canvas();

		//背景とテキストウインドウ
		backGround.backGroundImage = ImageOn(Full("BackGroundImage", canvas), null);
		GameObject backLogBase = Full("BackLogBaseImage", canvas);
		// Only the sprite goes to story here; the object itself is handed over later as
		// BackLogBaseImage.
		story.BackLogBaseImageSprite = ImageOn(backLogBase, "Image/BackLogBase").sprite;

		GameObject scrollObj = Full("ScrollWindow", canvas);
		ScrollWindow scroll = scrollObj.AddComponent<ScrollWindow>();
		scrollObj.AddComponent<ScrollRect>();
		//右端を起点に横へ伸びる本体
		GameObject scrollText = Ui("TextWindowScroll", scrollObj.transform, 1f, 0f, 1f, 1f);
		scrollText.GetComponent<RectTransform>().pivot = new Vector2(1f, 0.5f);
		scrollText.GetComponent<RectTransform>().sizeDelta = new Vector2(1280f, 0f);
		scrollText.AddComponent<TextWindowScroll>();
		// Alpha 0 hides the strip's own Image; only its children show.
		ImageOn(scrollText, null).color = new Color(1f, 1f, 1f, 0f);

		Text testText = TextUi("testText", canvas, 0f, 0.85f, 0.3f, 1f, string.Empty, 18);

		//操作ボタン
		ControlButton("SceneTopButton", canvas, 0.9f, scroll.SceneTopButton);
		ControlButton("OneScreenBackButton", canvas, 0.8f, scroll.OneScreenBackButton);
		ControlButton("OneScreenForwardButton", canvas, 0.1f, scroll.OneScreenForwardButton);
		ControlButton("SceneEndButton", canvas, 0f, scroll.SceneEndButton);
		GameObject backLogStart = ControlButton("BackLogStartButton", canvas, 0.5f, story.BackLogStart);
		GameObject backLogExit = ControlButton("BackLogExitButton", canvas, 0.4f, story.BackLogExit);
		// Starts hidden; story gets the object as backLogExitButtonObj.
		backLogExit.SetActive(false);
		GameObject optionButton = ControlButton("OptionButton", canvas, 0.6f, story.OptionButtonPush);

		//固定ウインドウ（オープニング、タイトル、エンディング）は物語の上に重なる
		GameObject fixWindow = Full("TextWindow", canvas);
		ImageOn(fixWindow, null);
		// The title fills the right part of the fixed window, from 0.55 to 0.95 across and 0.1 to
		// 0.9 up.
		GameObject titleImage = Ui("MainTitleImage", fixWindow.transform, 0.55f, 0.1f, 0.95f, 0.9f);
		ImageOn(titleImage, "Image/MainTitle");

		GameObject modelSkip = ButtonUi("ModelSkipButton", canvas, 0.85f, 0.9f, 1f, 1f, story.Live2DModelSkipButtonPush);
		// Spans the whole canvas and is made after the control buttons, so while active it lies
		// over them; alpha 0 hides it without removing it.
		GameObject touch = ButtonUi("TouchCheckButton", canvas, 0f, 0f, 1f, 1f, fix.TouchCheckButton);
		touch.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
		GameObject skip = ButtonUi("OPSkipButton", canvas, 0.85f, 0f, 1f, 0.1f, fix.OPSkipButton);
		TextUi("OPSkipLabel", skip.transform, 0f, 0f, 1f, 1f, "SKIP", 28);
		GameObject sound = ButtonUi("SoundButton", canvas, 0f, 0.9f, 0.08f, 1f, master.WebGLSoundCondition);
		// The ♪ text sits inside the sound button and goes to master as titleTopSoundONOFF, with
		// the button as titleTopSoundbuttonObj.
		Text soundText = TextUi("SoundONOFFText", sound.transform, 0f, 0f, 1f, 1f, "♪", 28);

		//オプションボード
		GameObject optionBoard = Board("OptionBoard", canvas, "OptionMenuOn", "OptionMenuOff");
		Transform ob = optionBoard.transform;
		ButtonUi("OptionSettingButton", ob, 0.1f, 0.8f, 0.4f, 0.9f, story.OptionSettingButtonPush);
		ButtonUi("ShioriButton1", ob, 0.1f, 0.6f, 0.3f, 0.7f, story.OptionSaveExitButton01Push);
		ButtonUi("ShioriButton2", ob, 0.4f, 0.6f, 0.6f, 0.7f, story.OptionSaveExitButton02Push);
		ButtonUi("ShioriButton3", ob, 0.7f, 0.6f, 0.9f, 0.7f, story.OptionSaveExitButton03Push);
		ButtonUi("ShareButton", ob, 0.1f, 0.4f, 0.4f, 0.5f, story.ClearChoiceDataPrint);
		ButtonUi("TitleBackButton", ob, 0.1f, 0.2f, 0.4f, 0.3f, story.OptionNoSaveExitPush);
		ButtonUi("GameExitButton", ob, 0.6f, 0.2f, 0.9f, 0.3f, master.GameExitBoardButtonPush);
		ButtonUi("OptionExitButton", ob, 0.8f, 0.9f, 1f, 1f, story.OptionExitButtonPush);

		//栞ボード
		GameObject shioriBoard = Board("ShioriBoard", canvas, "ShioriBoardDown", "ShioriBoardUP");
		Transform sb = shioriBoard.transform;
		Text shioriNo = TextUi("ShioriNumberText", sb, 0.1f, 0.8f, 0.3f, 0.9f, string.Empty, 40);
		Image shioriThum = ImageOn(Ui("ShioriThum", sb, 0.1f, 0.3f, 0.5f, 0.7f), null);
		Text shioriTitle = TextUi("ShioriTitleText", sb, 0.55f, 0.3f, 0.9f, 0.7f, string.Empty, 32);
		ButtonUi("ShioriYesButton", sb, 0.2f, 0.1f, 0.4f, 0.2f, story.OptionSaveYesButtonPush);
		ButtonUi("ShioriNoButton", sb, 0.6f, 0.1f, 0.8f, 0.2f, story.OptionSaveNoButtonPush);

		//つづきからのボード
		GameObject shioriStart = Board("ShioriStartBoard", canvas, "ShioriStartIN", "ShioriStartOUT");
		Image[] continueThum = new Image[3];
		Text[] continueText = new Text[3];
		// Array order ties slot i to ContinueButton0(i+1), and the same index is used for the
		// thumbnails and titles handed to master.
		UnityAction[] continueAction = { master.ContinueButton01, master.ContinueButton02, master.ContinueButton03 };
		for (int i = 0; i < 3; i++)
		{
			// Slots step 0.32 across: slot 0 spans 0.05 to 0.33, slot 1 0.37 to 0.65, slot 2 0.69
			// to 0.97, each with a thumbnail in its top 0.7 and a title in its bottom 0.3.
			GameObject button = ButtonUi("ContinueButton" + (i + 1), shioriStart.transform, 0.05f + i * 0.32f, 0.3f, 0.33f + i * 0.32f, 0.8f, continueAction[i]);
			continueThum[i] = ImageOn(Ui("ContinueThum" + (i + 1), button.transform, 0f, 0.3f, 1f, 1f), null);
			continueText[i] = TextUi("ContinueTitle" + (i + 1), button.transform, 0f, 0f, 1f, 0.3f, string.Empty, 28);
		}
		ButtonUi("ContinueOutButton", shioriStart.transform, 0.8f, 0.05f, 0.95f, 0.15f, master.ContinueMenuOutPush);

		//タイトルのオプションボード（モーション、エンディングの再生と開錠の覆い）
		GameObject titleOption = Board("OptionBoardMainTitle", canvas, "OptionMenuOn", "OptionMenuOff");
		Transform tb = titleOption.transform;
		// Pickers sit at y 0.7, 0.45 and 0.2, each 0.1 high; each cover spans from 0.05 below to
		// 0.05 above its row and is made after it, so it lies over the whole row, as 0.65 to 0.85
		// does over 0.7 to 0.8 here.
		Text misuzuNumber = Picker("MisuzuMotion", tb, 0.7f, master.OptionMisuzuMotionNumberPlus, master.OptionMisuzuMotionNumberMinus, master.OptionMisuzuMotionPlay);
		GameObject misuzuCover = Ui("MisuzuUnlockCover", tb, 0.05f, 0.65f, 0.95f, 0.85f);
		ImageOn(misuzuCover, "Image/UnlockCover");
		Text teruNumber = Picker("TeruMotion", tb, 0.45f, master.OptionTeruMotionNumberPlus, master.OptionTeruMotionNumberMinus, master.OptionTeruMotionPlay);
		GameObject teruCover = Ui("TeruUnlockCover", tb, 0.05f, 0.4f, 0.95f, 0.6f);
		ImageOn(teruCover, "Image/UnlockCover");
		Text endingNumber = Picker("Ending", tb, 0.2f, master.OptionEndingPlayNumberPlus, master.OptionEndingPlayNumberMinus, master.EndingScenePlayStartButtonPush);
		GameObject endingCover = Ui("EndingUnlockCover", tb, 0.05f, 0.15f, 0.95f, 0.35f);
		ImageOn(endingCover, "Image/UnlockCover");
		ButtonUi("OptionSettingButtonMainTitle", tb, 0.05f, 0.9f, 0.3f, 1f, story.OptionSettingButtonPushMainTitle);
		ButtonUi("SaveDataInitButton", tb, 0.35f, 0.9f, 0.6f, 1f, master.SaveDataInitBoardPush);
		ButtonUi("OptionExitButtonMainTitle", tb, 0.8f, 0.9f, 1f, 1f, master.MainTitleOptionExitButtonPush);

		//オプション設定ボード（文字の大きさ、行間、文字間、操作ボタン、音量）
		GameObject setting = Board("OptionSettingBoard", canvas, "OptionMenuOn", "OptionMenuOff");
		Transform st = setting.transform;
		UnityAction[] fontActions = { story.OptionFontChangeSS0, story.OptionFontChangeSmall1, story.OptionFontChangeNormal2, story.OptionFontChangeBig3, story.OptionFontChangeSbig4 };
		UnityAction[] lineActions = { story.OptionLineChange0, story.OptionLineChange1, story.OptionLineChange2 };
		UnityAction[] characterActions = { story.OptionCharacterChange0, story.OptionCharacterChange1, story.OptionCharacterChange2 };
		// ToggleRow returns toggles in action order, so OptionFontSizeToggle[0] runs
		// OptionFontChangeSS0 and [4] runs OptionFontChangeSbig4.
		story.OptionFontSizeToggle = ToggleRow("FontSizeToggle", st, 0.8f, fontActions);
		story.OptionLineSizeToggle = ToggleRow("LineSpaceToggle", st, 0.65f, lineActions);
		story.OptionCharacterSizeToggle = ToggleRow("CharacterSpaceToggle", st, 0.5f, characterActions);
		// With two actions each toggle takes half the row.
		story.OptionControllToggle = ToggleRow("ControllButtonToggle", st, 0.35f, new UnityAction[] { story.ControllButtonON, story.ControllButtonOFF });
		// The two sliders sit at y 0.2 and 0.1, each 0.08 high.
		story.OptionBGMVolumeSliderObj = SliderUi("BGMVolumeSlider", st, 0.2f, story.OptionBGMVolumeSliderChange);
		story.OptionSEVolumeSliderObj = SliderUi("SEVolumeSlider", st, 0.1f, story.OptionSEVolumeSliderChange);
		ButtonUi("OptionSettingExitButton", st, 0.8f, 0.9f, 1f, 1f, story.OptionSettingExitButtonPush);

		//はい・いいえのボード
		GameObject saveDataInit = YesNoBoard("SaveDataInitBoard", canvas, master.SaveDataInitBoardYesPush, master.SaveDataInitBoardExitPush);
		GameObject gameExit = YesNoBoard("GameExitBoard", canvas, master.GameExitBoardYesPush, master.GameExitBoardExitPush);
		GameObject quitBoard = YesNoBoard("QuitGameBoard", canvas, master.QuitGame, master.QuitGameBoardOut);

		//シーンが持つプレハブ（場面画像と選択肢は上端、ログのシーンボタンは右端、固定ウインドウの部品は左下が起点）
		GameObject characterBox = PrefabUi("CharacterBox");
		characterBox.AddComponent<Text>();
		GameObject lineBox = PrefabUi("LineBox");
		lineBox.AddComponent<LineObjectPrefab>();
		GameObject cutImage = PrefabUi("CutImage", 0.5f, 1f);
		cutImage.AddComponent<Image>();
		GameObject choice = PrefabUi("ChoiceButton", 0.5f, 1f);
		// White at alpha 0.3, so the choice shows as a faint panel.
		choice.AddComponent<Image>().color = new Color(1f, 1f, 1f, 0.3f);
		choice.AddComponent<Button>();
		GameObject backImageCue = PrefabUi("BackImageCue");
		// BackImageCue and SECue carry ScrollCuePrefab subclasses, whose Start looks up
		// TextWindowScroll and ScrollWindow, so their copies work only while this scene exists.
		backImageCue.AddComponent<BackImagePrefab>();
		GameObject bgmCue = PrefabUi("BGMCue");
		bgmCue.AddComponent<BackGroundMusicPrefab>();
		GameObject seCue = PrefabUi("SECue");
		seCue.AddComponent<SoundEffectPrefab>();
		GameObject fixCharacter = PrefabUi("FixWindowCharacter", 0f, 0f);
		fixCharacter.AddComponent<Text>();
		fixCharacter.AddComponent<FixWindowTextCharacterPrefab>();
		GameObject opedSprite = PrefabUi("OPEDSprite", 0f, 0f);
		opedSprite.AddComponent<Image>();
		opedSprite.AddComponent<OPEDspriteImagePrefab>();
		GameObject logSceneButton = PrefabUi("LogSceneButton", 1f, 0.5f);
		logSceneButton.AddComponent<Image>();
		logSceneButton.AddComponent<Button>();

		//インスペクターで設定していた値
		master.MainTitleImage = titleImage;
		master.textFixWindow = fixWindow;
		master.fixWindowScriptManeger = fix.gameObject;
		master.ShioriStartBoardObj = shioriStart;
		master.OptionBoardMainTitle = titleOption;
		master.saveDataInitBoard = saveDataInit;
		master.gameExitBoard = gameExit;
		// Index 0 of each array belongs to ContinueButton1, which calls ContinueButton01.
		master.optionShioriThum1 = continueThum[0];
		master.optionShioriThum2 = continueThum[1];
		master.optionShioriThum3 = continueThum[2];
		master.optionShioriText1 = continueText[0];
		master.optionShioriText2 = continueText[1];
		master.optionShioriText3 = continueText[2];
		// The Picker number texts, each starting at "0", go to master's NumberPlusText fields.
		master.optionMisuzuMotionNumberPlusText = misuzuNumber;
		master.optionTeruMotionNumberPlusText = teruNumber;
		master.optionEndingNumberPlusText = endingNumber;
		master.titleTopSoundONOFF = soundText;
		master.titleTopSoundbuttonObj = sound;
		master.optionUnlockMisuzu = misuzuCover;
		master.optionUnlockTeru = teruCover;
		master.optionUnlockEnding = endingCover;
		master.QuitGameBoardObj = quitBoard;
		// Managers get each other as GameObjects here, unlike audio.gameMasterObj above.
		master.ScriptManegerScrollObj = story.gameObject;
		master.AudioManegerObj = audioObj;

		story.saveLoadShioriNoText = shioriNo;
		story.LogSceneButton = logSceneButton;
		story.GameMasterObj = master.gameObject;
		story.fixWindowScriptManeger = fix.gameObject;
		// The fixed window is shared: master gets it as textFixWindow, story as textWindowObj and
		// scroll as textFixWindow.
		story.textWindowObj = fixWindow;
		story.moveAdManegerObj = adObj;
		story.backLogStartButtonObj = backLogStart;
		story.backLogExitButtonObj = backLogExit;
		story.BackLogBaseImage = backLogBase;
		story.optionBoardObj = optionBoard;
		story.optionBoardSettingObj = setting;
		story.optionButtonObj = optionButton;
		story.shioriBoardObj = shioriBoard;
		story.AudioManegerObj = audioObj;
		story.Live2DModelSkipButtonObj = modelSkip;
		story.optionShioriThum = shioriThum;
		story.optionShioriText = shioriTitle;

		scroll.characterBoxPrefab = characterBox;
		scroll.lineBoxPrefab = lineBox;
		scroll.textWindow = scrollText;
		scroll.textFixWindow = fixWindow;
		scroll.imageCutObject = cutImage;
		scroll.menuObject = choice;
		scroll.backImageObject = backImageCue;
		scroll.backGroundMusicObj = bgmCue;
		scroll.soundEffectObj = seCue;
		scroll.AudioManegerObj = audioObj;
		scroll.scriptManegerScroll = story.gameObject;
		// The test text goes only to scroll.
		scroll.testTextBox = testText.gameObject;

		fix.scriptManegerScrollObj = story.gameObject;
		fix.AudioManegerObj = audioObj;
		fix.fixWindowTextCharacterPrefab = fixCharacter;
		fix.oPEDspriteImagePrefab = opedSprite;
		fix.skipButton = skip;
		fix.touchCheckButtonObj = touch;
		fix.gameMaster = master.gameObject;
		fix.moveAdManegerObj = adObj;
		string[] opedSprites = { "Image/OP/op_sky", "Image/OP/op_letter" };
		for (int i = 0; i < opedSprites.Length; i++)
		{
			// Loads into slots 0 and 1 in array order, so OPEDimageSprite must already hold at
			// least two slots.
			fix.OPEDimageSprite[i] = Resources.Load<Sprite>(opedSprites[i]);
		}
	}

	//------------------------------------------------------------ AdsTest（動画広告でコインをもらうシーン）
	public static void BuildAdsTest()
	{
		// Makes its own MovieAdManager object, apart from the one built for GameTitle.
		GameObject adObj = new GameObject("MovieAdManager");
		adObj.AddComponent<MovieAdManager>();
		MovieAdPlay play = new GameObject("MovieAdPlay").AddComponent<MovieAdPlay>();
		play.AdsManegerObj = adObj;
		// The click sounds play through an AudioSource on MovieAdPlay's own object.
		play.audioSourceSE = play.gameObject.AddComponent<AudioSource>();
		play.click = Resources.Load<AudioClip>("Sound/ad_click");
		play.click2 = Resources.Load<AudioClip>("Sound/ad_click2");

		Transform canvas = Canvas();
		play.messageObj1 = Ui("MessageImage", canvas, 0.2f, 0.4f, 0.8f, 0.8f);
		// The shown sprite starts as message_wait; play.message keeps all five in the order of
		// messages, so message[1] is that same wait sprite.
		ImageOn(play.messageObj1, "Image/Ads/message_wait");
		string[] messages = { "message_finished", "message_wait", "message_skipped", "message_coin_max", "message_failed" };
		for (int i = 0; i < messages.Length; i++)
		{
			play.message[i] = Resources.Load<Sprite>("Image/Ads/" + messages[i]);
		}
		play.counterOutObj = Ui("CounterOut", canvas, 0.25f, 0.2f, 0.75f, 0.25f);
		ImageOn(play.counterOutObj, "Image/Ads/counter_out");
		play.counterInsideObj = Ui("CounterInside", play.counterOutObj.transform, 0f, 0f, 1f, 1f);
		// The inner bar fills the outer frame and starts at fillAmount 0.
		ImageOn(play.counterInsideObj, "Image/Ads/counter_in").fillAmount = 0f;
		play.countText = TextUi("CountText", canvas, 0.45f, 0.26f, 0.55f, 0.36f, string.Empty, 40);
		play.backButton = ButtonUi("BackButton", canvas, 0.05f, 0.05f, 0.2f, 0.15f, play.BackButtonPush);
		play.backButtonImageObj = play.backButton.GetComponent<Image>();
		// Loaded into backSprite 0 to 2 in this order; the back button's Image starts with no
		// sprite.
		string[] backs = { "back_ja", "back_en", "back_zh" };
		for (int i = 0; i < backs.Length; i++)
		{
			play.backSprite[i] = Resources.Load<Sprite>("Image/Ads/" + backs[i]);
		}

		//もらったコイン（3Dの物体）
		GameObject coin = Player.Prefab(new GameObject("Coin"));
		coin.AddComponent<MeshRenderer>();
		play.getCoinObj = coin;
	}

	//------------------------------------------------------------ Resourcesのプレハブ
	static void RegisterResourcePrefabs()
	{
		// Each name is both the prefab key and the start of its label object's name.
		TitleButton("TitleStartButton", "はじめから");
		TitleButton("TitleContinueButton", "つづきから");
		TitleButton("TitleOptionButton", "オプション");
		TitleButton("TitleTutorialButton", "あそびかた");

		//オープニングの演出（舞う花びら）
		GameObject effect = Player.Prefab(new GameObject("OPEffect"));
		// The petal effect is tagged ObjFlag and carries a MeshRenderer.
		effect.tag = "ObjFlag";
		effect.AddComponent<MeshRenderer>();
		Player.RegisterPrefab("OPEffect", effect);

		Live2DModel("MisuzuV2Live2DMain", "Live2D/Misuzu", "misuzu.model");
		Live2DModel("TeruLive2DMain", "Live2D/Teru", "teru.model");
	}

	/// <summary>
	/// Builds a model prefab tagged Live2D; both characters use MisuzuLive2DMain, given the folder
	/// path and the TextAsset at path/modelJson, such as Live2D/Misuzu/misuzu.model.
	/// </summary>
	static void Live2DModel(string name, string path, string modelJson)
	{
		GameObject model = Player.Prefab(new GameObject(name));
		model.tag = "Live2D";
		MisuzuLive2DMain main = model.AddComponent<MisuzuLive2DMain>();
		main.path = path;
		main.modelJson = Resources.Load<TextAsset>(path + "/" + modelJson);
		model.AddComponent<FadeInOut>();
		model.AddComponent<AudioSource>();
		Player.RegisterPrefab(name, model);
	}

	static void TitleButton(string name, string label)
	{
		GameObject button = PrefabUi(name, 0f, 0f);
		button.tag = "ChoiceButton";
		// Anchored bottom-left by PrefabUi, 60 wide and 240 tall, with the label filling it.
		button.GetComponent<RectTransform>().sizeDelta = new Vector2(60f, 240f);
		button.AddComponent<Image>();
		button.AddComponent<Button>();
		TextUi(name + "Label", button.transform, 0f, 0f, 1f, 1f, label, 36);
		Player.RegisterPrefab(name, button);
	}

	//------------------------------------------------------------ 部品を作る道具
	static Transform Canvas()
	{
		// Each call makes a new root named Canvas, the same 1280 width given to TextWindowScroll.
		GameObject canvas = new GameObject("Canvas");
		canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1280f, 720f);
		return canvas.transform;
	}

	static GameObject Make(string name, Transform parent)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
		{
			// With a null parent the object stays at the root; false keeps local values instead of
			// world position.
			g.transform.SetParent(parent, false);
		}
		return g;
	}

	//親の範囲を割合で指定したUI
	static GameObject Ui(string name, Transform parent, float xMin, float yMin, float xMax, float yMax)
	{
		// Zero sizeDelta makes the rect exactly the anchor box: anchors 0.1 to 0.4 on a 1280-wide
		// parent run from x 128 to 512, 384 wide.
		RectTransform rect = Make(name, parent).AddComponent<RectTransform>();
		rect.anchorMin = new Vector2(xMin, yMin);
		rect.anchorMax = new Vector2(xMax, yMax);
		rect.sizeDelta = Vector2.zero;
		return rect.gameObject;
	}

	static GameObject Full(string name, Transform parent)
	{
		return Ui(name, parent, 0f, 0f, 1f, 1f);
	}

	//シーンの外に置くプレハブ
	static GameObject PrefabUi(string name)
	{
		// Anchors at the parent's centre.
		return PrefabUi(name, 0.5f, 0.5f);
	}

	//スクリプトが渡す位置の起点（アンカー）を決めたプレハブ
	static GameObject PrefabUi(string name, float anchorX, float anchorY)
	{
		// Equal min and max anchors make a point anchor, so anchoredPosition is an offset from
		// that point; sizeDelta is not zeroed as in Ui.
		GameObject g = Player.Prefab(new GameObject(name));
		RectTransform rect = g.AddComponent<RectTransform>();
		rect.anchorMin = new Vector2(anchorX, anchorY);
		rect.anchorMax = rect.anchorMin;
		return g;
	}

	static Image ImageOn(GameObject g, string sprite)
	{
		Image image = g.AddComponent<Image>();
		// A null name leaves the Image without a sprite; a name with no resource gives null from
		// Resources.Load.
		if (sprite != null)
		{
			image.sprite = Resources.Load<Sprite>(sprite);
		}
		return image;
	}

	static Text TextUi(string name, Transform parent, float xMin, float yMin, float xMax, float yMax, string text, int size)
	{
		Text t = Ui(name, parent, xMin, yMin, xMax, yMax).AddComponent<Text>();
		t.text = text;
		t.fontSize = size;
		return t;
	}

	static GameObject ButtonUi(string name, Transform parent, float xMin, float yMin, float xMax, float yMax, UnityAction action)
	{
		GameObject g = Ui(name, parent, xMin, yMin, xMax, yMax);
		g.AddComponent<Image>();
		// Each button gets a plain Image as its target and calls action on click.
		g.AddComponent<Button>().onClick.AddListener(action);
		return g;
	}

	static GameObject ControlButton(string name, Transform parent, float x, UnityAction action)
	{
		// Example: x 0.8 gives anchors 0.8 to 0.9 across and 0 to 0.14 up; every control button is
		// tagged ControllButton.
		GameObject g = ButtonUi(name, parent, x, 0f, x + 0.1f, 0.14f, action);
		g.tag = "ControllButton";
		return g;
	}

	//アニメーターで画面に出し入れするボード
	static GameObject Board(string name, Transform parent, string on, string off)
	{
		GameObject g = Full(name, parent);
		ImageOn(g, "Image/Board");
		Animator animator = g.AddComponent<Animator>();
		// The Animator starts off screen; the on name maps to true and the off name to false.
		animator.onScreen = false;
		animator.triggerOnScreen[on] = true;
		animator.triggerOnScreen[off] = false;
		return g;
	}

	static GameObject YesNoBoard(string name, Transform parent, UnityAction yes, UnityAction no)
	{
		GameObject board = Board(name, parent, "ShioriBoardDown", "ShioriBoardUP");
		// Replace drops every Board, so GameExitBoard gets GameExitYesButton and GameExitNoButton.
		string head = name.Replace("Board", string.Empty);
		ButtonUi(head + "YesButton", board.transform, 0.2f, 0.2f, 0.4f, 0.3f, yes);
		ButtonUi(head + "NoButton", board.transform, 0.6f, 0.2f, 0.8f, 0.3f, no);
		return board;
	}

	//番号と増減ボタンと再生ボタン
	static Text Picker(string name, Transform parent, float y, UnityAction plus, UnityAction minus, UnityAction play)
	{
		// Minus sits left of the number, plus right of it, play at the far right, all in one
		// 0.1-high row at y.
		Text number = TextUi(name + "NumberText", parent, 0.4f, y, 0.6f, y + 0.1f, "0", 40);
		ButtonUi(name + "MinusButton", parent, 0.2f, y, 0.3f, y + 0.1f, minus);
		ButtonUi(name + "PlusButton", parent, 0.7f, y, 0.8f, y + 0.1f, plus);
		ButtonUi(name + "PlayButton", parent, 0.85f, y, 0.95f, y + 0.1f, play);
		return number;
	}

	static GameObject[] ToggleRow(string name, Transform parent, float y, UnityAction[] actions)
	{
		ToggleGroup group = Ui(name + "Group", parent, 0.3f, y, 0.95f, y + 0.1f).AddComponent<ToggleGroup>();
		GameObject[] toggles = new GameObject[actions.Length];
		for (int i = 0; i < actions.Length; i++)
		{
			// Splits the row evenly: with three actions toggle i spans i/3 to (i+1)/3.
			float x = (float)i / actions.Length;
			toggles[i] = Ui(name + i, group.transform, x, 0f, x + 1f / actions.Length, 1f);
			Toggle toggle = toggles[i].AddComponent<Toggle>();
			toggle.group = group;
			// Copied to a local because the for variable i is shared by all loop passes; a
			// delegate reading actions[i] would see i after the loop ends.
			UnityAction action = actions[i];
			// The new value is dropped, so the action runs whenever the toggle changes, turning on
			// or off.
			toggle.onValueChanged.AddListener(delegate { action(); });
		}
		return toggles;
	}

	static GameObject SliderUi(string name, Transform parent, float y, UnityAction changed)
	{
		GameObject g = Ui(name, parent, 0.3f, y, 0.95f, y + 0.08f);
		// The slider's value is not passed on; changed takes no argument.
		g.AddComponent<Slider>().onValueChanged.AddListener(delegate { changed(); });
		return g;
	}
}
