/*
 * Runs a branching story read from a text script in Resources. The script is split into lines and
 * indexed by scene headers and variable declarations. Each scene is then read into display text
 * (sceneText) and choices (menuArray), shown through ScrollWindow, and logged for the back-log
 * viewer. Choice buttons record the chosen index in nowSaveChoiceData, apply any variable
 * assignment through the infix-to-RPN converter and RPN calculator, and either fade to an ending
 * or load the next scene. Resuming from a save slot replays the stored indices scene by scene
 * before showing the last one. SceneIndexInit must run before any scene is loaded, because scene
 * lookup reads sceneIndexArray.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Text;

public class ScriptManegerScroll : MonoBehaviour
{

    /// <summary>
    /// Every script command line, once its "&lt;/" prefix is removed, is split on this character,
    /// as in "MENU:text:condition:scene".
    /// </summary>
    private const char SeparateParameters = ':';

    /// <summary>
    /// Holds the index of each choice taken since the story started, in order. It is written to a
    /// save slot and read back by ContinueDataInit, and StepRouteContinueGameStart replays it.
    /// </summary>
    private List<int> nowSaveChoiceData = new List<int>();//今通ってきた選択肢の番号を格納していく変数

	//セーブロード画面のためにこっち側にも番号情報が必要
	public int nowShioriNum;//現在選択している栞の番号
	public Text saveLoadShioriNoText;//現在進捗番号選択テキスト

    //ログ画面での切り替えボタン
    public GameObject LogSceneButton;//　前後シーン表示切替ボタン

    //シーンウインドウスクロールのための変数
    private GameObject scrollWindow;//　:スクロールウインドウ
	/// <summary>
	/// Its RectTransform anchoredPosition is moved by the back-log screens and put back on exit
	/// from startBackLogPos.
	/// </summary>
	private GameObject textWindowScroll;//　:スクロールテキスト本体
	private GameObject backGroundManeger;

	public GameObject GameMasterObj;

	//固定部分ウィンドウの操作のためのスクリプト
	public GameObject fixWindowScriptManeger;//　:固定テキスト部分操作スクリプトオブジェクト
	public GameObject textWindowObj;//　:固定テキスト背景画像オブジェクト

	//消しますか広告用マネージャー
	public GameObject moveAdManegerObj;//　:Ads動画再生オブジェクト

	/// <summary>
	/// Fetched in Start, so it is not available to code that runs during Awake.
	/// </summary>
	private FixWindowScriptManeger fixWindowScriptManegerScript;//　:固定部分スクリプト
    /// <summary>
    /// Holds one SceneLog per scene played, in order. The last entry is the current scene, and the
    /// text of each chosen option is appended to that entry.
    /// </summary>
    private List<SceneLog> BackLogData = new List<SceneLog>();//　:バックに保存するテキストデータ
    /// <summary>
    /// Index into BackLogData of the log shown right now; BackLogSceneBack and BackLogSceneNext
    /// keep it between 0 and Count-1.
    /// </summary>
    private int backLogDispScene;//ログ画面に表示しているシーンナンバー
    /// <summary>
    /// Captured when the back log opens so that BackLogExitScene can put the text back where the
    /// reader left it.
    /// </summary>
    private Vector2 startBackLogPos;//ログ画面開始ポジション座標変数

    //シナリオ全文、シーン索引、変数、選択肢、現在シーンの文章
    private List<string> chapterAllText = new List<string>();
    /// <summary>
    /// Built by SceneIndexInit: one entry per SCENE header, holding the line index in
    /// chapterAllText where that scene starts.
    /// </summary>
    private List<SceneIndex> sceneIndexArray = new List<SceneIndex>();
    /// <summary>
    /// Filled by VAR lines at index time; LET lines and choice assignments later overwrite values
    /// but never add names.
    /// </summary>
    private List<VariableData> variableArray = new List<VariableData>();
    /// <summary>
    /// Choices of the scene loaded most recently. Callers clear it before each SceneScriptInit,
    /// since MenuInfoSet only appends.
    /// </summary>
    private List<MenuData> menuArray = new List<MenuData>();
    /// <summary>
    /// Lines of the current scene handed to ScrollWindow, including plain text and the command
    /// lines that ScriptCommandCheck keeps.
    /// </summary>
    private List<string> sceneText = new List<string>();

    //エラーカウント用変数
    private bool errFlag = false;//エラーかたかどうか

    //テキスト表示用テストコード
    public GameObject testTextBox;//　:テストシーン位置表示用

    //シーン切り替え時のふわって切り替えるためのフラグ
    private bool fadeFlag = false;

    //メニュー表示ボタン
    public GameObject backLogStartButtonObj;//　:ログ画面表示ボタンオブジェクト
    public GameObject backLogExitButtonObj;//　:ログ画面終了ボタンオブジェクト

    //ログ画面用のゲームのベース部分の画像の出し入れ用
    public GameObject BackLogBaseImage;//　:表示用イメージオブジェクト
    public Sprite BackLogBaseImageSprite;//　:表示用の画像パス

    //オプション画面用変数
    public GameObject optionBoardObj;//　:オプション画面オブジェクト
    public GameObject optionBoardSettingObj;//　:オプション設定画面オブジェクト
    public GameObject optionButtonObj;//　:オプション表示ボタンオブジェクト
    public GameObject shioriBoardObj;//　:栞画面オブジェクト
    /// <summary>
    /// False while the back log is open; TextWindowSizeChange only redraws the scene text when this
    /// is true.
    /// </summary>
    private bool NovelPlayModeFlag = true;//新規にゲーム開始するかどうかのフラグ

	/// <summary>
	/// Set by every option handler and cleared when the board's toggles are synced, so closing the
	/// board redraws text only after a real change.
	/// </summary>
	private bool optionSetFlag = false;//オプション設定を(テキストウインドウの)変更したかどうかのフラグ

	/// <summary>
	/// Name from the last BGMINIT line read; the resume path uses it to preload the track once the
	/// final scene is loaded.
	/// </summary>
	private string BgmInitName;//BGM名保存用

	//SE処理用オブジェクト
	public GameObject AudioManegerObj;//　:音楽オブジェクト

	private AudioManeger audioManegerScript;//　:音楽管理スクリプト

	/// <summary>
	/// Set by SceneScriptInit. OptionSaveYesButtonPush uses it to put the current scene's title
	/// into the save slot.
	/// </summary>
	private string nowPlayScene;

	/// <summary>
	/// The last LIVE2DMODELINIT or LIVE2DMOTIONPLAY line (without "&lt;/") found in the scene just
	/// loaded. Callers clear it before loading and dispatch it afterwards, so only the last such
	/// line in a scene takes effect.
	/// </summary>
	private string Live2DInitCommand;//　:Live2Dモデル操作コマンド保存用変数

    //Live2Dモデルを表示したときのスキップボタン
    public GameObject Live2DModelSkipButtonObj;


    //オプション画面のサウンドスライダー
    public GameObject OptionBGMVolumeSliderObj;
	public GameObject OptionSEVolumeSliderObj;

    public GameObject testtoggleobj;

    //栞ボードスプライト更新用
    public Image optionShioriThum;
    public Text optionShioriText;

    //オプションボード用設定ボタンフラグ変数
    private bool ControllButtonFlag = true;//コントロールボタンを表示しているかどうか

    //オプションで変更する部分の変数
    private float OptionFontSize = 0;//フォントサイズの変数
    private float OptionLineSize = 0;//行間サイズの変数
    private float OptionCharacterSize = 0;//文字間サイズの変数
	/// <summary>
	/// Indexed by OptionFontSize cast to int, so valid stored indices are 0–4; for example index 2
	/// gives size 40.
	/// </summary>
	private float[] OptionFontSizeData = new float[5]{26.0f, 32.0f, 40.0f, 48.0f, 54.0f};//フォントサイズのデータ
	/// <summary>
	/// Indexed by OptionLineSize cast to int, valid 0–2.
	/// </summary>
	private float[] OptionLineSizeData = new float[3]{1.5f, 2.0f, 2.5f};//行間サイズのデータ
	/// <summary>
	/// Indexed by OptionCharacterSize cast to int, valid 0–2.
	/// </summary>
	private float[] OptionCharacterSizeData = new float[3]{0.9f,1.0f,1.25f};//文字間サイズのデータ
	public float OptionBGMVolume = 0.5f;//バックグラウンド音楽の音量
	public float OptionSEVolume = 0.5f;//効果音楽の音量
    /// <summary>
    /// Element 0 is the "controls shown" toggle and element 1 the "controls hidden" toggle, as
    /// OptionBoardToggleInit uses them.
    /// </summary>
    public GameObject[] OptionControllToggle = new GameObject[2];//オプションボード用コントロールボタンのトグル(BACK,EXIT以外セットしないので、サイズ指定は2つ)
	public GameObject[] OptionFontSizeToggle = new GameObject[5];//オプションボード用フォントサイズトグル
	public GameObject[] OptionCharacterSizeToggle = new GameObject[3];//オプションボード用文字間トグル
	public GameObject[] OptionLineSizeToggle = new GameObject[3];//オプションボード用行間トグル
    /// <summary>
    /// When true, the back-log base image is left without a sprite after the back log closes.
    /// </summary>
    private bool backImageOnOffFlag = false;//背景画像表示するかどうかの判定フラグ

    //新たに始まるシーンのタイトルを保持しておき、栞にロードしてもらうための変数
    private string newScene;

	//セーブデータ取得後に次のシーンを読み込んだかどうかを判定するフラグ
	private bool continueFlag = false;

	//フェードに使用するオブジェクト
	private GameObject black;

    /// <summary>
    /// Looks up scene objects by name here, since OptionBoardParameterInit, called from Start,
    /// needs scrollWindow already set.
    /// </summary>
    private void Awake()
	{     
        //オブジェクト参照の取得と最初に非表示にする処理
        scrollWindow = GameObject.Find("ScrollWindow");
		textWindowScroll = GameObject.Find("TextWindowScroll");
		backGroundManeger = GameObject.Find("BackGroundManeger");

		//test表示用オブジェクトの取得
		testTextBox = GameObject.Find("testText");

		//初期設定

		//オプションボードの初期化
		ControllButtonFlag = true;
		NovelPlayModeFlag = true;
		backImageOnOffFlag = false;
    }

	void Start () 
	{
		//ブログモードの切り替え
		Live2DModelSkipButtonObj.SetActive(false);

		//オプションボードと初期化
		OptionBoardParameterInit();
		
		//フィックスウィンドウのスクリプト取得
		fixWindowScriptManegerScript = fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>();

		
		audioManegerScript = AudioManegerObj.GetComponent<AudioManeger>();
    }
    
    /// <summary>
    /// Redraws the variable list into the test text box on every frame.
    /// </summary>
    void Update ()
	{
        DebugVariablePrint();
	}

	//変数のdebug用処理
	public void DebugVariablePrint()
	{
		// Builds one "name : value" line per declared variable, in declaration order.
		string showString = string.Empty;

		for(int num = 0 ; num < variableArray.Count ; num++)
		{
			showString += variableArray[num].name + " : " + variableArray[num].num + "\n";
		}
		testTextBox.GetComponent<Text>().text = showString;
	}

	//チュートリアルを再生する
	public void TutorialPlay()
	{
		// TutorialPlay resets all story state, loads the "tutorial001" script and starts at the
		// scene of the same name. The order matters: SceneIndexInit must fill sceneIndexArray
		// before FirstSceneMain can find the start line.
		continueFlag = true;
		//Live2Dの初期化コマンドの初期化
		Live2DInitCommand = string.Empty;

		//ブログモードの切り替え
		Live2DModelSkipButtonObj.SetActive(false);

        //オプションボードと初期化
        OptionBoardParameterInit();

		//テキストウインドウのサイズなどの調整
		TextWindowSizeSet();

		//エラーチェックのための変数の初期化
		errFlag = false;

        //ログボタン一時表示初期化呼び出し
        backLogStartButtonObj.SetActive(true);
        backLogExitButtonObj.SetActive(false);

        //ログ情報の初期化
        BackLogData.Clear();

		//シーンインデックスの初期化
		sceneIndexArray.Clear();
		
		//変数配列の初期化
		variableArray.Clear();


		//マスタースクリプトを読み込む
		TextAsset textAsset = Resources.Load("tutorial001") as TextAsset;
		// Splitting on '\n' makes each list index equal to a script line number, which is what
		// SceneIndex.lineNumber stores.
		string[] words = textAsset.text.Split(new char[] {'\n'});
		chapterAllText = new List<string>(words);

		//シーン位置の設定(シーンタイトルのインデックス化)
		SceneIndexInit();

		//最初のシーンから実行する
		FirstSceneMain("tutorial001");
		
		//シーン進捗を０から始めるようにしておく
		nowShioriNum = 0;
		
		//選択肢ナンバーを格納する配列の初期化
		nowSaveChoiceData.Clear();

	}

	/// <summary>
	/// Same reset as the tutorial, but loads "testProt004" and starts at "scene000". Afterwards it
	/// dispatches any Live2D command that the first scene left in Live2DInitCommand.
	/// </summary>
	public void GamePlayFirstStart()
	{
		continueFlag = true;
		//Live2Dの初期化コマンドの初期化（これによって、クリックしてもスキップされなくなる）
		Live2DInitCommand = string.Empty;

		//ブログモードの切り替え
		Live2DModelSkipButtonObj.SetActive(false);

        //オプションボードと初期化
        OptionBoardParameterInit();

		//テキストウインドウのサイズなどの調整
		TextWindowSizeSet();

		//エラーチェックのための変数の初期化
		errFlag = false;

        //ログボタン一時表示初期化呼び出し
        backLogStartButtonObj.SetActive(true);
        backLogExitButtonObj.SetActive(false);

        //ログ情報の初期化
        BackLogData.Clear();
		
		//シーンインデックスの初期化
		sceneIndexArray.Clear();
		
		//変数配列の初期化
		variableArray.Clear();


		//マスタースクリプトを読み込む
		TextAsset textAsset = Resources.Load("testProt004") as TextAsset;
		string[] words = textAsset.text.Split(new char[] {'\n'});
		chapterAllText = new List<string>(words);

		//シーン位置の設定(シーンタイトルのインデックス化)
		SceneIndexInit();

		//最初のシーンから実行する
		FirstSceneMain("scene000");
		
		//シーン進捗を０から始めるようにしておく
		nowShioriNum = 0;
		
		//選択肢ナンバーを格納する配列の初期化
		nowSaveChoiceData.Clear();

		SaveDataPrint();

		if(Live2DInitCommand != string.Empty)
		{
			// The first field picks the action. LIVE2DMODELINIT creates the model;
			// LIVE2DMOTIONPLAY looks for an existing model by the "(Clone)" name that Instantiate
			// gives copies.
			string[] scriptCommand = Live2DInitCommand.Split(SeparateParameters);
			switch(scriptCommand[0])
			{
				case "LIVE2DMODELINIT":
					Debug.Log("Live2D Command : " + Live2DInitCommand);
					Live2DInitCommandRun(Live2DInitCommand);
					
				break;
				
				//ひとまずモデルはモデル表示のやつに命令出させよう。管理がごっちゃになる。
				case "LIVE2DMOTIONPLAY":
					GameObject live2Dobj = GameObject.Find(scriptCommand[1]+"(Clone)");
					live2Dobj.GetComponent<MisuzuLive2DMain>().Live2DMotionPlay(Live2DInitCommand);
				break;
				
				default:
				break;
			}
		}
	}

	//指定栞の選択肢ナンバーを栞データから取得する処理
	public void ContinueDataInit(int num)
	{
		nowSaveChoiceData.Clear();

		// The slot is one comma-separated string: field 0 is the title and field 1 the background
		// image name. The fields after them, up to but not including the last, are choice indices.
		string BaseName = PlayerPrefs.GetString("Shiori00" + num);

		// For example "T,img,1,0,X" adds 1 and 0. A missing key gives an empty string and a single
		// field, so the list stays empty. int.Parse throws FormatException on a field that is not
		// an integer.
		string[] sceneLogData = BaseName.Split(',');

		//シーン終わり宣言より前まで。それに先頭2つは栞の名前と画像だから無視処理を始めの宣言で書きている
		for(int i = 2 ; i < sceneLogData.Length-1 ; i++)
		{
			nowSaveChoiceData.Add(int.Parse(sceneLogData[i]));
		}
	}
	
	//セーブデータ確認チェックのための読み出し処理
	public void SaveDataPrint()
	{
		for(int i = 0 ; i < 3 ; i++)
		{
			string BaseName = PlayerPrefs.GetString("Shiori00" + i);
		}
	}

	public void ClearChoiceDataPrint()
	{
		//printをする２次元配列の初期化
		string showString = Convert.ToString(nowSaveChoiceData.Count, 16) + ":";
		
		Debug.Log("通ってきた選択肢の数 " + nowSaveChoiceData.Count);

		string showString2 = string.Empty;

		long temp = 0;

		// Each choice index is ORed into temp and then shifted left two bits, so indices 0–3 take
		// two bits each. For example choices [1,2] give temp 1, then 4, then 6, then 24, and the
		// final text is "2:18".
		for(int i = 0 ; i < nowSaveChoiceData.Count ; i++)
		{
			showString2 += nowSaveChoiceData[i];
			temp |= (uint)nowSaveChoiceData[i];
			
			if(i/16 != 0 && i%16 ==0)
			{
				//ここで16進数に書き換え表示をして行こう
				showString += Convert.ToString(temp, 16) + ":";
				temp = 0;
			}
			temp <<= 2;
			
			
			Debug.Log("データ " + temp);
		}

		//一番最後の16文字以下になるために足りない分の判定につかう
		showString += Convert.ToString(temp, 16);
		Debug.Log("データ " + showString2);
		
		string urlW = "http://twitter.com/intent/tweet?text=" + WWW.EscapeURL( showString +" #好きから始まる物語・夏");
		Application.OpenURL(urlW);

	}
	
	//指定された栞から読み込んで開始する
	public void GamePlayContinueStart(int shioriNo)
	{
		// Runs as a coroutine because the resume path waits for fades and for one frame per
		// replayed choice.
		StartCoroutine(GamePlayContinueStartRTN(shioriNo));
	}
	
	//続きからコルーチンでスタート
	IEnumerator GamePlayContinueStartRTN(int shioriNo)
	{
        //オプションボードと初期化
        OptionBoardParameterInit();

		//テキストウインドウのサイズなどの調整
		TextWindowSizeSet();

		//エラーチェックのための変数の初期化
		errFlag = false;

        //ログボタン一時表示初期化呼び出し
        backLogStartButtonObj.SetActive(true);
        // Resets the option, window, log, index and variable state just as a fresh start does, but
        // without showing a first scene yet.
        backLogExitButtonObj.SetActive(false);

        //ログ情報の初期化
        BackLogData.Clear();
		
		//シーンインデックスの初期化
		sceneIndexArray.Clear();
		
		//変数配列の初期化
		variableArray.Clear();
		
		//マスタースクリプトを読み込む
		TextAsset textAsset = Resources.Load("testProt004") as TextAsset;
		// Reloads the master script and index so that line numbers and variable declarations match
		// those used when the slot was saved.
		string[] words = textAsset.text.Split(new char[] {'\n'});
		chapterAllText = new List<string>(words);

		//シーン位置の設定(シーンタイトルのインデックス化)
		SceneIndexInit();
		
		//選択肢ナンバーを格納する配列の初期化
		nowSaveChoiceData.Clear();


		//栞からデータを続きから取得
		ContinueDataInit(shioriNo);
		
		
		//続きからの場合には、テキストウインドウの初期化処理を事前に実行しておく
		textWindowScroll.GetComponent<TextWindowScroll>().TextWindowScrollInit();

		//テキストウインドウに黒枠をかけておく
		textWindowObj.GetComponent<Image>().color = new Color(0,0,0,0.5f);

		//シーン名を最初のシーンにする
		newScene = "scene000";
			
		// Prepares the fixed window before the replay starts, so the player sees the fixed window
		// while the route is rebuilt.
		fixWindowScriptManegerScript.FixWindowContinueDummySet();
		fixWindowScriptManegerScript.FixWindowScriptStart();

		//ロード画面終了
		FadeIn(1);

		//途中再生実行
		continueFlag = false; 
		// The replay runs with continueFlag false to keep replayed scenes silent, and this line
		// waits for it to finish. The flag is set back to true afterwards so that the final
		// scene's sound commands take effect.
		yield return StartCoroutine(StepRouteContinueGameStart());
		continueFlag = true; 

		//固定ウインドウがかぶっているので
		textWindowObj.SetActive(false);

		//終了時にステップしている途中経過のログを再生成した時に
		//最終再生シーンを再生してしまいあまり良くないため、別部分から
		//最終再生シーンを再生するプロセスを実行しておくようにする。
	
		//シーン終了なのでLive2Dの再生フラグをOFF
		Live2DInitCommand = string.Empty;
		//最終シーンをマスターと取得する
		menuArray.Clear();
		// newScene now names the scene reached by the last stored choice. It is loaded again here,
		// with sound enabled, to become the playing scene.
		SceneScriptInit(newScene);

		//BGM用の事前読み込みをしておく
		AudioManegerObj.GetComponent<AudioManeger>().AudioDataLoad(BgmInitName, 0);

		
		// Shows the final scene's text and as many choice slots as it has menu entries.
		scrollWindow.GetComponent<ScrollWindow>().TextWindowInitScroll(sceneText,menuArray.Count);
		// Adds the final scene to the back log, after the entries made during the replay.
		BackLogPlus();

		// Only the final scene's Live2D command is dispatched. A motion command is skipped when no
		// model object is present.
		if(Live2DInitCommand != string.Empty)
		{
			string[] scriptCommand = Live2DInitCommand.Split(SeparateParameters);
			switch(scriptCommand[0])
			{
				case "LIVE2DMODELINIT":
					Live2DInitCommandRun(Live2DInitCommand);
					
				break;
				
				//ひとまずモデルはモデル表示のやつに命令出させよう。管理がごっちゃになる。
				case "LIVE2DMOTIONPLAY":
					GameObject live2Dobj = GameObject.Find(scriptCommand[1]+"(Clone)");
					//モデルが残っていなければ（スキップ後や栞からの再開）演技はさせない
					if(live2Dobj != null)
					{
						live2Dobj.GetComponent<MisuzuLive2DMain>().Live2DMotionPlay(Live2DInitCommand);
					}
				break;
			}
		}


	}

	/// <summary>
	/// For each stored index, this loads newScene, logs it and appends the chosen option's text to
	/// that log. It then follows the choice to its scene and applies any assignment. For example
	/// stored [1,0] loads scene000 and takes its choice 1 to scene X, then loads X and takes choice
	/// 0 to Y; the caller loads Y afterwards.
	/// </summary>
	IEnumerator StepRouteContinueGameStart()
	{
		
		int dispCnt = 3;
		for(int countnum = 0 ; countnum < nowSaveChoiceData.Count ; countnum++)
		{
			
			if(dispCnt < 0)
			{
				dispCnt = 3;

				string setCommand = "99999.9:"+"PRINT"+":"
				+SceneTitleGet(newScene)+":"
				+(UnityEngine.Random.value/2+0.25f).ToString() + ":" 
				+(UnityEngine.Random.value-0.25f).ToString() + ":"
				+"36" +":"+ "0" + ":" + "0" + ":" + "0" + ":" 
				+"0.5" + ":" + "NORMAL" + ":"
				+"0.0" + ":" + "0.0" + ":"
				+"ALL" + ":" + "0.5" + ":" + "NORMAL" + ":"
				+"0.25" + ":" 
				+"1.0" + ":" + "1.0" + ":" + "1.0" + ":" + "1.0";

			}
			else
			{
				dispCnt--;
			}
			//選択肢を表示した次の	シーンを読み込む
			menuArray.Clear();
			SceneScriptInit(newScene);

			//ログ保存
			BackLogPlus();

			// Each stored index must be below the number of menu entries in that scene, or
			// menuArray[next] throws ArgumentOutOfRangeException.
			int next = nowSaveChoiceData[countnum];

			//バックログに次のメニュー情報を登録しておく
			SceneLog tempSL = BackLogData[BackLogData.Count-1];
			tempSL.SceneLogData.Add("選択肢:" + menuArray[next].text);
			BackLogData[BackLogData.Count-1] = tempSL;

			BackLogData[BackLogData.Count-1].SceneLogData.Add('\n'.ToString());
			BackLogData[BackLogData.Count-1].SceneLogData.Add('\n'.ToString());

			//次のシーン
			newScene = menuArray[next].scene;

			// MenuInfoSet sets commandLength to 6 for a choice that carries a variable name and
			// expression; the evaluated value is truncated to int before storing.
			if(menuArray[next].commandLength > 4)
			{

				//変数LETの設定
				string para = ConvertIN2RPN(menuArray[next].varNum);
				float calcVar = CalculateRPN(para);

				VariableDataSet(menuArray[next].varName,(int)calcVar);
			}
			// Yields once per replayed choice, so a route of n choices takes about n frames.
			yield return null;
			//フレームバッファの読みん込みのために１フレ間遅延させる
		}
		continueFlag = false;
	}
	
	//初期化のLive2DModelの読み込みコマンド
	public void Live2DInitCommandRun(string command)
	{
		//スクロールによる入力無効化。
		scrollWindow.GetComponent<ScrollRect>().enabled = false;
        //ボタンの活性無効化処理
        foreach (var button in GameObject.FindGameObjectsWithTag("ControllButton")) {
            // Disables every active button tagged ControllButton and ChoiceButton while a model is
            // on screen; Live2DModelSkipButtonPush enables them again.
            button.GetComponent<Button>().enabled = false;
        }
        foreach (var button in GameObject.FindGameObjectsWithTag("ChoiceButton")) {
            button.GetComponent<Button>().enabled = false;
        }

        //Live2Dモデルが出ている時のみスキップボタンを出すようにする
        Live2DModelSkipButtonObj.SetActive(true);
		
		//読み込み命令
		string[] scriptCommand = command.Split(SeparateParameters);

		GameObject live2Dobj;
		
		// Instantiate names the copy "<prefab>(Clone)", which is the name LIVE2DMOTIONPLAY lookups
		// search for.
		live2Dobj = GameObject.Instantiate(Resources.Load(scriptCommand[1])) as GameObject;
		//初期化コマンドを渡してモデルがインスタンスを呼び出すたびに初期化命令も入るようにしておく
		live2Dobj.GetComponent<MisuzuLive2DMain>().scriptCommand = command;

		GameMasterObj.GetComponent<GameMaster>().MotionFlagSet(scriptCommand[7]);

	}

	//このスクリプト中でも動作させるように
	public void Live2DInitCommandRunOPED(string command)
	{
		//読み込み命令
		string[] scriptCommand = command.Split(SeparateParameters);

		// Same model creation as Live2DInitCommandRun, but without locking scroll or buttons and
		// without showing the skip button.
		GameObject live2Dobj;
		
		live2Dobj = GameObject.Instantiate(Resources.Load(scriptCommand[1])) as GameObject;
		//初期化コマンドを渡してモデルがインスタンスを呼び出すたびに初期化命令も入るようにしておく
		live2Dobj.GetComponent<MisuzuLive2DMain>().scriptCommand = command;

		GameMasterObj.GetComponent<GameMaster>().MotionFlagSet(scriptCommand[7]);

	}
	
	//Live2Dモデルをスキップボタンを押したときの消去など
	public void Live2DModelSkipButtonPush()
	{
		//Live2Dモデルをすべて削除
		foreach(var obj in GameObject.FindGameObjectsWithTag("Live2D"))
		{
			// Destroys every object tagged Live2D. It then hides the skip button, unlocks
			// scrolling and the tagged buttons, and stops any playing voice.
			Destroy(obj);
		}
		//　スキップボタンオフ
		Live2DModelSkipButtonObj.SetActive(false);
		
		//スクロールによる入力有効化。
		scrollWindow.GetComponent<ScrollRect>().enabled = true;
		//ボタンの活性有効化処理
		foreach (var button in GameObject.FindGameObjectsWithTag("ControllButton")) {
			button.GetComponent<Button>().enabled = true;
		}
		foreach (var button in GameObject.FindGameObjectsWithTag("ChoiceButton")) {
			button.GetComponent<Button>().enabled = true;
		}


		//残っている音声を止める
		AudioManegerObj.GetComponent<AudioManeger>().VoiceStop();
		
		//スクロールによる入力有効化。
		scrollWindow.GetComponent<ScrollRect>().enabled = true;

	}
	
	//指定された選択肢の番号から、選択肢を返すメソッド
	public string GetMenuString(int num)
	{
		// Indexes the current scene's choices; num must be below menuArray.Count.
		return menuArray[num].text;
	}
	//指定された選択肢の番号から、選択肢に出す条件情報を返すメソッド
	public string GetMenuConditionString(int num)
	{
		// Returns the raw second field of the MENU line, unevaluated.
		return menuArray[num].condtion;
	}

	//オプション画面のフラグに関するオプション変数設定
	public void OptionBoardParameterInit()
	{
		//コントロールボタンの初期化
		int baseNum = PlayerPrefs.GetInt("OptionControllButton"); 
		
		// A stored 0 means the controls are shown; a missing key also reads as 0, so controls
		// start shown.
		if(baseNum == 0)
		{
			ControllButtonFlag = true;
		}
		else
		{
			ControllButtonFlag = false;
		}
		
		ControllButtonSet();

		//フォント変更の初期化
		OptionFontSize = PlayerPrefs.GetFloat("OptionFontSize");
		// A missing key reads as 0.0, so the first run uses index 0 (size 26). A stored value
		// outside 0–4 would throw IndexOutOfRangeException here.
		scrollWindow.GetComponent<ScrollWindow>().fontSize = OptionFontSizeData[(int)OptionFontSize];

		//行間の初期化
		OptionLineSize = PlayerPrefs.GetFloat("OptionLineSize");
		scrollWindow.GetComponent<ScrollWindow>().lineSpace = OptionLineSizeData[(int)OptionLineSize];
		
		//文字間の初期化
		OptionCharacterSize = PlayerPrefs.GetFloat("OptionCharacterSize");
		scrollWindow.GetComponent<ScrollWindow>().fontSpace = OptionCharacterSizeData[(int)OptionCharacterSize];

		//BGMの音量変更
		OptionBGMVolume = PlayerPrefs.GetFloat("OptionVolumeBGM");
		// PlayerPrefs.GetFloat returns 0 for a missing key, so both volumes start at 0 until saved
		// once.
		AudioManegerObj.GetComponent<AudioManeger>().BGM_MasterVolume = OptionBGMVolume;

		//SEの音量変更
		OptionSEVolume = PlayerPrefs.GetFloat("OptionVolumeSE");
		AudioManegerObj.GetComponent<AudioManeger>().SE_MasterVolume = OptionSEVolume;

		//背景画像のオンオフの設定
		int mode2 = PlayerPrefs.GetInt("OptionBackImage"); 
		// Stored 1 turns the back-image flag on; any other value, including a missing key, leaves
		// it off.
		if(mode2 == 0)
		{
			backImageOnOffFlag = false;
		}
		else
		{
			backImageOnOffFlag = true;
		}

		BackLogBaseImage.SetActive(true);
		
	}
	
	//テキストフォントを最大に
	public void OptionFontChangeSbig4()
	{
		// Each font handler plays the select sound, records the index for OptionDataSave, applies
		// the size from the table and marks optionSetFlag so that closing the board redraws the
		// text.
		audioManegerScript.MenuSelectSE3();
		OptionFontSize = 4;
		scrollWindow.GetComponent<ScrollWindow>().fontSize = OptionFontSizeData[4];
		optionSetFlag = true;
	}

	//テキストフォントを大きく
	public void OptionFontChangeBig3()
	{
		audioManegerScript.MenuSelectSE3();
		OptionFontSize = 3;
		scrollWindow.GetComponent<ScrollWindow>().fontSize = OptionFontSizeData[3];
		optionSetFlag = true;
	}

	//テキストフォントを普通に
	public void OptionFontChangeNormal2()
	{
		audioManegerScript.MenuSelectSE3();
		OptionFontSize = 2;
		scrollWindow.GetComponent<ScrollWindow>().fontSize = OptionFontSizeData[2];
		optionSetFlag = true;
	}
	
	//テキストフォントを小さく
	public void OptionFontChangeSmall1()
	{
		audioManegerScript.MenuSelectSE3();
		OptionFontSize = 1;
		scrollWindow.GetComponent<ScrollWindow>().fontSize = OptionFontSizeData[1];
		optionSetFlag = true;
	}

	//テキストフォントを最小に
	public void OptionFontChangeSS0()
	{
		audioManegerScript.MenuSelectSE3();
		OptionFontSize = 0;
		scrollWindow.GetComponent<ScrollWindow>().fontSize = OptionFontSizeData[0];
		optionSetFlag = true;
	}

	//行間をせませ
	public void OptionLineChange0()
	{
		// The line-spacing handlers follow the same pattern, using OptionLineSizeData indices 0–2.
		audioManegerScript.MenuSelectSE3();
		OptionLineSize = 0;
		scrollWindow.GetComponent<ScrollWindow>().lineSpace = OptionLineSizeData[0];
		optionSetFlag = true;
	}

	//行間を普通に
	public void OptionLineChange1()
	{
		audioManegerScript.MenuSelectSE3();
		OptionLineSize = 1;
		scrollWindow.GetComponent<ScrollWindow>().lineSpace = OptionLineSizeData[1];
		optionSetFlag = true;
	}

	//行間を広げる
	public void OptionLineChange2()
	{
		audioManegerScript.MenuSelectSE3();
		OptionLineSize = 2;
		scrollWindow.GetComponent<ScrollWindow>().lineSpace = OptionLineSizeData[2];
		optionSetFlag = true;
	}


	//文字間を狭める
	public void OptionCharacterChange0()
	{
		// The character-spacing handlers follow the same pattern, using OptionCharacterSizeData
		// indices 0–2.
		audioManegerScript.MenuSelectSE3();
		OptionCharacterSize = 0;
		scrollWindow.GetComponent<ScrollWindow>().fontSpace = OptionCharacterSizeData[0];
		optionSetFlag = true;
	}
	
	//文字間を普通に
	public void OptionCharacterChange1()
	{
		audioManegerScript.MenuSelectSE3();
		OptionCharacterSize = 1;
		scrollWindow.GetComponent<ScrollWindow>().fontSpace = OptionCharacterSizeData[1];
		optionSetFlag = true;
	}

	//文字間を広げる
	public void OptionCharacterChange2()
	{
		audioManegerScript.MenuSelectSE3();
		OptionCharacterSize = 2;
		scrollWindow.GetComponent<ScrollWindow>().fontSpace = OptionCharacterSizeData[2];
		optionSetFlag = true;
	}

	//BGMの音量変更
	public void OptionBGMVolumeSliderChange()
	{
		//0.0～1.0までの値
		OptionBGMVolume = OptionBGMVolumeSliderObj.GetComponent<Slider>().value;

		// Applied at once but only written to PlayerPrefs by OptionDataSave when a board closes.
		AudioManegerObj.GetComponent<AudioManeger>().BGM_MasterVolumeSET(OptionBGMVolume);
	}

	//SEの音量変更
	public void OptionSEVolumeSliderChange()
	{
		//0.0～1.0までの値
		OptionSEVolume = OptionSEVolumeSliderObj.GetComponent<Slider>().value;
		
		AudioManegerObj.GetComponent<AudioManeger>().SE_MasterVolumeSET(OptionSEVolume);
	}


	//コントロールメニューON
	public void ControllButtonON()
	{
		audioManegerScript.MenuSelectSE3();
		// Does nothing when the controls are already shown, so repeated presses do not mark
		// optionSetFlag.
		if(ControllButtonFlag != true)
		{
			ControllButtonFlag = true;

			//非表示のボタンにも設定が反映されるように一時的に表示してから元の表示状態に戻す
			bool BackLogStartButtonFlag = backLogStartButtonObj.activeSelf;
			bool BackLogExitButtonFlag = backLogExitButtonObj.activeSelf;

			// FindGameObjectsWithTag returns only active objects, so the back-log buttons are
			// shown briefly to let ControllButtonSet reach them, then returned to their earlier
			// state.
			backLogStartButtonObj.SetActive(true);
			backLogExitButtonObj.SetActive(true);

            ControllButtonSet();

			backLogStartButtonObj.SetActive(BackLogStartButtonFlag);
			backLogExitButtonObj.SetActive(BackLogExitButtonFlag);

			optionSetFlag = true;

		}

	}
	//コントロールメニューOFF
	public void ControllButtonOFF()
	{
		audioManegerScript.MenuSelectSE3();
		// Mirror of ControllButtonON; does nothing when the controls are already hidden.
		if(ControllButtonFlag != false)
		{	

			ControllButtonFlag = false;

			//非表示のボタンにも設定が反映されるように一時的に表示してから元の表示状態に戻す
			bool BackLogStartButtonFlag = backLogStartButtonObj.activeSelf;
			bool BackLogExitButtonFlag = backLogExitButtonObj.activeSelf;

			backLogStartButtonObj.SetActive(true);
			backLogExitButtonObj.SetActive(true);

            ControllButtonSet();

			backLogStartButtonObj.SetActive(BackLogStartButtonFlag);
			backLogExitButtonObj.SetActive(BackLogExitButtonFlag);

			optionSetFlag = true;

		}

	}

	private void ControllButtonSet()
	{
        // Hidden controls keep their buttons but with alpha 0. Shown controls get 100/255, about
        // 0.39.
        float buttonAlpha = 0.00f;
		if(ControllButtonFlag == true)
		{
            buttonAlpha = 100.0f/255.0f;
		}
		
        //ボタンの見た目を変更する
        GameObject[] controllButtons = GameObject.FindGameObjectsWithTag("ControllButton");
        for(int i = 0 ; i < controllButtons.Length ; i++)
		{
            Color colw = controllButtons[i].GetComponent<Image>().color;
            colw.a = buttonAlpha;
            controllButtons[i].GetComponent<Image>().color = colw;
		}

		// The text window margins depend on whether the controls are shown, so they are reset
		// every time the buttons change.
		TextWindowSizeSet();
	}
	
	//テキストウインドウのサイズ変更
	private void TextWindowSizeSet()
	{
		// With controls shown, the window leaves 107 units at the bottom and 44 at the top;
		// without them, 10 at each edge.
		if(ControllButtonFlag == true)
		{
			Vector2 davec = new Vector2(0,107);
			scrollWindow.GetComponent<RectTransform>().offsetMin = davec;
			davec = new Vector2(0,-44);
			scrollWindow.GetComponent<RectTransform>().offsetMax = davec;

		}
		else
		{
			Vector2 davec = new Vector2(0,10);
			scrollWindow.GetComponent<RectTransform>().offsetMin = davec;
			
			davec = new Vector2(0,-10);
			scrollWindow.GetComponent<RectTransform>().offsetMax = davec;
		}
	}

	//オプション変更後にテキストウインドウを再表示する
	private void TextWindowSizeChange()
	{
		// Skipped while the back log is open. Otherwise it clears the scroll text and lays out the
		// current scene again, so new font, line and spacing settings take effect.
		if(NovelPlayModeFlag == true)
		{
			AudioManegerObj.GetComponent<AudioManeger>().nowPlaySE = 0;
			textWindowScroll.GetComponent<TextWindowScroll>().TextWindowScrollInit();
			textWindowScroll.GetComponent<Image>().color = new Color(1,1,1,0);
			scrollWindow.GetComponent<ScrollWindow>().TextWindowInitScroll(sceneText,menuArray.Count);
			
			//一応更新しておこう
			backGroundManeger.GetComponent<BackGroundManeger>().BackImageWindowInit();
		}

	}
	

	//オプションボードの表示
	public void OptionButtonPush()
	{
		// Syncs the toggles and sliders to the current values before the board's open animation
		// plays.
		audioManegerScript.MenuSelectSE2();
		OptionBoardToggleInit();
		optionBoardObj.GetComponent<Animator>().SetTrigger("OptionMenuOn");
	}

	//オプションボードのトグル部分の初期化
	public void OptionBoardToggleInit()
	{
		//コントロールボタンの初期化
		if(ControllButtonFlag == true)
		{
			// Only the toggle matching the current state is set on; the other is not changed here.
			OptionControllToggle[0].GetComponent<Toggle>().isOn = true;
		}
		else
		{
			OptionControllToggle[1].GetComponent<Toggle>().isOn = true;
		}
		//フォント
		OptionFontSizeToggle[(int)OptionFontSize].GetComponent<Toggle>().isOn = true;
		//行間
		OptionLineSizeToggle[(int)OptionLineSize].GetComponent<Toggle>().isOn = true;
		//文字間
		OptionCharacterSizeToggle[(int)OptionCharacterSize].GetComponent<Toggle>().isOn = true;
		//BGM
		OptionBGMVolumeSliderObj.GetComponent<Slider>().value = OptionBGMVolume;
		//SE
		OptionSEVolumeSliderObj.GetComponent<Slider>().value = OptionSEVolume;

		// Cleared last, so only changes made after the board opens mark the text for redraw.
		optionSetFlag = false;
	}

	//オプションボードの設定モードボタンを押したとき
	public void OptionSettingButtonPush()
	{
		audioManegerScript.MenuSelectSE2();
		optionBoardSettingObj.GetComponent<Animator>().SetTrigger("OptionMenuOn");
	}
	//オプションボードの設定モードボタンを押したとき
	public void OptionSettingButtonPushMainTitle()
	{
		// Syncs the toggles first, because from the title screen the settings board opens without
		// OptionButtonPush.
		OptionBoardToggleInit();//メインタイトルは設定から入るため変数を初期化
		optionBoardSettingObj.GetComponent<Animator>().SetTrigger("OptionMenuOn");
		audioManegerScript.MenuSelectSE2();
	}
	
	//オプションボードの設定モードを終了
	public void OptionSettingExitButtonPush()
	{	
		audioManegerScript.MenuSelectSE2();
		optionBoardSettingObj.GetComponent<Animator>().SetTrigger("OptionMenuOff");
		
		
		// Saves the settings but does not redraw the text; that happens only in
		// OptionExitButtonPush.
		OptionDataSave();
	}

	//オプションボードを共に終了する
	public void OptionExitButtonPush()
	{
		audioManegerScript.MenuSelectSE2();

		optionBoardObj.GetComponent<Animator>().SetTrigger("OptionMenuOff");

		//設定システムのオプションの値の保存
		OptionDataSave();
		
		//テキストウインドウのサイズなどの調整
		if(optionSetFlag == true)
		{
			// Redraws the scene only when an option handler changed something while the board was
			// open.
			TextWindowSizeChange();
		}


	}

	//オプションパラメータ保存処理
	private void OptionDataSave()
	{
		//フォント
		PlayerPrefs.SetFloat("OptionFontSize",OptionFontSize); 
		//行間
		PlayerPrefs.SetFloat("OptionLineSize",OptionLineSize); 
		//文字間
		PlayerPrefs.SetFloat("OptionCharacterSize",OptionCharacterSize);
		//BGM
		PlayerPrefs.SetFloat("OptionVolumeBGM",OptionBGMVolume); 
		//SE
		PlayerPrefs.SetFloat("OptionVolumeSE",OptionSEVolume); 
		//コントロールボタンの表示非表示
		int baseNum;
		// The control setting is stored inverted: 0 means shown, 1 hidden, matching
		// OptionBoardParameterInit.
		if(ControllButtonFlag == true)
		{
			baseNum = 0;
		}
		else
		{
			baseNum = 1;
		}
		PlayerPrefs.SetInt("OptionControllButton",baseNum); 

		//背景画像のオンオフの設定
		if(backImageOnOffFlag == true)
		{
			// The back-image setting is stored directly: 1 means on.
			baseNum = 1;
		}
		else
		{
			baseNum = 0;
		}
		PlayerPrefs.SetInt("OptionBackImage",baseNum); 

	}
	
	//オプションボードのタイトルバックボタンを押したとき
	public void OptionNoSaveExitPush()
	{
		// Closes both boards and goes to the title without writing a save slot.
		audioManegerScript.MenuSelectSE2();
		optionBoardObj.GetComponent<Animator>().SetTrigger("OptionMenuOff");
		shioriBoardObj.GetComponent<Animator>().SetTrigger("ShioriBoardUP");
		StartCoroutine(MainTitleBack());
	}
	
	//栞画面を開く
	public void OptionSaveExitButton01Push()
	{
		// Each of the three slot buttons opens the slot board with its own index and shows what
		// that slot holds.
		audioManegerScript.MenuSelectSE2();
		shioriBoardObj.GetComponent<Animator>().SetTrigger("ShioriBoardDown");

		//第一栞で現在選択している番号は０
		nowShioriNum = 0;

		//セーブ情報更新
		SaveShioriBoardInit();
	}
	
	public void OptionSaveExitButton02Push()
	{
		audioManegerScript.MenuSelectSE2();
		shioriBoardObj.GetComponent<Animator>().SetTrigger("ShioriBoardDown");

		//第二栞で現在選択している番号は１
		nowShioriNum = 1;
		
		//セーブ情報更新
		SaveShioriBoardInit();
	}
	
	public void OptionSaveExitButton03Push()
	{
		audioManegerScript.MenuSelectSE2();
		shioriBoardObj.GetComponent<Animator>().SetTrigger("ShioriBoardDown");

		//第三栞で現在選択している番号は２
		nowShioriNum = 2;
		
		//セーブ情報更新
		SaveShioriBoardInit();
	}
	
	//栞メニューを開くたびにセーブ情報に登録されているシーン情報をタイトルとして持ってくるようにしておく
	private void SaveShioriBoardInit()
	{
		//使用者がわかりやすいように+1を付け足して表示する
		saveLoadShioriNoText.text = (nowShioriNum+1).ToString();

		// The slot string must hold at least two comma-separated fields: field 0 is shown as the
		// title and field 1 is loaded as a Sprite from Resources.
		string BaseName = PlayerPrefs.GetString("Shiori00" + nowShioriNum);

		string[] sceneLogData = BaseName.Split(',');

		Sprite spriteW = Resources.Load<Sprite>(sceneLogData[1]);
		optionShioriThum.sprite = spriteW; 
		optionShioriText.text = sceneLogData[0];
	}

	//栞画面を閉じる
	public void OptionSaveNoButtonPush()
	{	

		audioManegerScript.MenuSelectSE2();
		shioriBoardObj.GetComponent<Animator>().SetTrigger("ShioriBoardUP");
	}
	
	//栞を保存して終了ボタンから通常へ
	public void OptionSaveYesButtonPush()
	{
		// Saves the options and then the slot. The slot records the title of nowPlayScene, the
		// current background name and the full choice list, which ContinueDataInit reads back
		// later.
		audioManegerScript.MenuSelectSE2();
		
		optionBoardObj.GetComponent<Animator>().SetTrigger("OptionMenuOff");
		shioriBoardObj.GetComponent<Animator>().SetTrigger("ShioriBoardUP");

		//設定システムのオプションの値の保存
		OptionDataSave();

		//栞保存
		string tempTitle = SceneTitleGet(nowPlayScene);

		string backImageName = backGroundManeger.GetComponent<BackGroundManeger>().NowBackImageNameGet();

		GameMasterObj.GetComponent<GameMaster>().ShioriDataSave( nowShioriNum ,  tempTitle, backImageName ,nowSaveChoiceData);
		
		shioriBoardObj.GetComponent<Animator>().SetTrigger("ShioriBoardUP");

	}

	//タイトル画面へ戻る遷移
	IEnumerator MainTitleBack()
	{
		//SE停止
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeOut(0.3f);
		// Fades both sound-effect channels alongside the screen. Only after the fade finishes does
		// GameMaster rebuild the opening and the ad movie start.
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeOut2(0.3f);

		//オープニングへIN
		yield return StartCoroutine(FadeOut(0.3f));

		//オープング初期化
		GameMasterObj.GetComponent<GameMaster>().OpningSceneInit();

		moveAdManegerObj.GetComponent<MovieAdManager>().PlayAdMovie();
	}
	
	//バックログを起動する
	public void BackLogStart()
	{
		//前のシーンのログがなければしない
		if(BackLogData.Count > 1)
		{
			//バックログ開始ボタンを消しておく
			backLogStartButtonObj.SetActive(false);

			//バックログ開始時にフラグをオフ
			NovelPlayModeFlag = false;
			
			//BGM終了
			AudioManegerObj.GetComponent<AudioManeger>().BGM_FadeOut(0.3f);
			// Music and both sound-effect channels fade while the back log is open;
			// BackLogExitScene fades them back in.
			AudioManegerObj.GetComponent<AudioManeger>().SE_FadeOut(0.3f);
			AudioManegerObj.GetComponent<AudioManeger>().SE_FadeOut2(0.3f);
			
			//最初は最後に保存されているシーンから再生する
			backLogDispScene = BackLogData.Count-1;
			
			//開始位置の座標修正
			startBackLogPos = textWindowScroll.GetComponent<RectTransform>().anchoredPosition; 

			// Runs only when at least one earlier scene is logged. The first view passes the
			// current x, so it opens at the same horizontal position as the play text.
			StartCoroutine(BackLogInit(startBackLogPos.x));
			
			optionButtonObj.SetActive(false);
		}
	}
	//1つ前の再生ログにする
	public void BackLogSceneBack()
	{
		// Does nothing on the first log. Otherwise it passes -500, which BackLogInit treats as a
		// sign to scroll to the end of the earlier scene.
		if(backLogDispScene != 0)
		{
			backLogDispScene--;
			StartCoroutine(BackLogInit(-500));
		}
	}
	//1つ次の再生ログにする
	public void BackLogSceneNext()
	{
		if(backLogDispScene < BackLogData.Count-1)
		{
			backLogDispScene++;
			// Passing 0 opens the next scene's log at its start.
			StartCoroutine(BackLogInit(0));
		}
	}
	//バックログ終了
	public void BackLogExit()
	{
		audioManegerScript.MenuSelectSE2();
		
		//バックログ終了時の表示非表示フラグ変更
		backLogExitButtonObj.SetActive(false);
		// Set back before the exit coroutine runs, so TextWindowSizeChange can redraw again.
		NovelPlayModeFlag = true;

		StartCoroutine(BackLogExitScene());
	}
	
	//バックログ終了のシーン位置の選択してゲームスタート
	IEnumerator BackLogExitScene()
	{
		//画面をフェードにする処理
		yield return StartCoroutine(FadeOut(0.3f));

		//テキストウインドウの初期化処理を事前に実行しておく
		textWindowScroll.GetComponent<TextWindowScroll>().TextWindowScrollInit();
		
		//バックログ終了時のBGM再生
		AudioManegerObj.GetComponent<AudioManeger>().BGM_FadeIn(0.3f);
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeIn(0.3f);
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeIn2(0.3f);

		//テキスト念のため再表示
		scrollWindow.GetComponent<ScrollWindow>().TextWindowInitScroll(sceneText,menuArray.Count); 
		
		//開始位置を座標原点に戻す
		textWindowScroll.GetComponent<RectTransform>().anchoredPosition = startBackLogPos;
		
		//ログ表示開始ボタンを表示
		backLogStartButtonObj.SetActive(true);
		optionButtonObj.SetActive(true);

		// The game image returns on exit only when the back-image setting is off; when it is on,
		// the image stays without a sprite.
		if(backImageOnOffFlag == false)
		{
			//終了時に画像を戻す
			BackLogBaseImage.GetComponent<Image>().sprite = BackLogBaseImageSprite;
		}
		else
		{
			//終了時に画像を消す
			BackLogBaseImage.GetComponent<Image>().sprite = null;
		}

		FadeIn(0.2f);
		
	}
	
	//バックログ時のタイトル文字設定含めた文字設定までの準備処理
	IEnumerator BackLogInit(float xPos)
	{
		// Fades out, clears the scroll text and shows a copy of the chosen log with zero choices,
		// so no choice buttons appear.
		yield return StartCoroutine(FadeOut(0.3f));

		//テキストウインドウの初期化処理を事前に実行しておく
		textWindowScroll.GetComponent<TextWindowScroll>().TextWindowScrollInit();

		List<string> StartBackLog = new List<string>();//　:表示するログ
		for(int i = 0 ; i < BackLogData[backLogDispScene].SceneLogData.Count ; i++)
		{
			StartBackLog.Add(BackLogData[backLogDispScene].SceneLogData[i]);
		}
		scrollWindow.GetComponent<ScrollWindow>().TextWindowInitScroll(StartBackLog,0);
		
		//表示座標系をいじる
		Vector2 positionW = new Vector2(xPos,0f);

		float widthScWidth;

		//前のシーンに戻った時はログの末尾側を表示する
		if(xPos == -500.0f)
		{
			// For a backward step, the content is offset by its width minus the viewport width;
			// for example 3000 minus 1000 gives x = 2000.
			widthScWidth = scrollWindow.GetComponent<RectTransform>().rect.width;
			positionW.x = textWindowScroll.GetComponent<RectTransform>().rect.width-widthScWidth;
		}
		
		textWindowScroll.GetComponent<RectTransform>().anchoredPosition = positionW;
		
		//シーン順送りボタンの作成
		//前のシーンが存在したら前シーンボタンの作成
		if(backLogDispScene != 0)
		{
			
			// A back button sits 65 units in from one end of the content.
			Vector2 position = new Vector2(-65,0f);
			GameObject button = Instantiate(LogSceneButton);
			button.transform.SetParent(textWindowScroll.GetComponent<RectTransform>(), false);
			button.GetComponent<RectTransform>().anchoredPosition = position;
			button.GetComponent<Button>().onClick.AddListener(BackLogSceneBack);
		}
		//次のシーンが存在したら次へボタンの作成
		if(backLogDispScene < BackLogData.Count-1)
		{	

			// A forward button sits 65 units in from the other end; its x scale of -1 mirrors the
			// same prefab to point the other way.
			Vector2 position = new Vector2(-textWindowScroll.GetComponent<RectTransform>().rect.width+65,0f);
			GameObject button = Instantiate(LogSceneButton);
			button.transform.SetParent(textWindowScroll.GetComponent<RectTransform>(), false);
			button.GetComponent<RectTransform>().anchoredPosition = position;
			Vector3 charSize = new Vector3(-1,1,1); 
			button.GetComponent<RectTransform>().localScale = charSize;
			button.GetComponent<Button>().onClick.AddListener(BackLogSceneNext);
		}
		
		//終了ボタンの出し入れ
		backLogExitButtonObj.SetActive(true);

		//ログ表示中はゲームの背景画像をオフにします。
		BackLogBaseImage.GetComponent<Image>().sprite = null;

		FadeIn(0.2f);
	}

	//選択肢のボタンが押されるたびに
	public void ChoiceNextScene(int next)
	{
		//バックログに次のメニュー情報を登録しておく
		SceneLog tempSL = BackLogData[BackLogData.Count-1];
		// The chosen option's text is appended to the current scene's log, and the index is then
		// recorded for saving.
		tempSL.SceneLogData.Add("選択肢:" + menuArray[next].text);
		BackLogData[BackLogData.Count-1] = tempSL;
	

		//セーブ用に追加して行こう
		nowSaveChoiceData.Add(next);
		
		// Two blank lines after the choice separate it from the next scene, which BackLogPlus also
		// starts with two newlines.
		BackLogData[BackLogData.Count-1].SceneLogData.Add('\n'.ToString());
		BackLogData[BackLogData.Count-1].SceneLogData.Add('\n'.ToString());
		
		//次のシーン
		string NextScene = menuArray[next].scene;

		//END画面への移行
		switch(NextScene)
		{
			// "tutorialEND" returns to the title. The named endings fade out, then report an index
			// from 0 to 9 to GameMaster. Any other name is a normal scene.
			case "tutorialEND":
				StartCoroutine(MainTitleBack());
			break;
			
			case "NormalEND":
				StartCoroutine(EndingSceneChange(NextScene));
				GameMasterObj.GetComponent<GameMaster>().EndingPlayFlagSet(0);
			break;
			
			case "NormalEND2":
				StartCoroutine(EndingSceneChange(NextScene));
				GameMasterObj.GetComponent<GameMaster>().EndingPlayFlagSet(1);
			break;
			
			case "MisuzuGoodEND":
				StartCoroutine(EndingSceneChange(NextScene));
				GameMasterObj.GetComponent<GameMaster>().EndingPlayFlagSet(2);
			break;
			
			case "MisuzuGoodEND2":
				StartCoroutine(EndingSceneChange(NextScene));
				GameMasterObj.GetComponent<GameMaster>().EndingPlayFlagSet(3);
			break;

			case "MisuzuTrueEND":
				StartCoroutine(EndingSceneChange(NextScene));
				GameMasterObj.GetComponent<GameMaster>().EndingPlayFlagSet(4);
			break;
			
			case "TeruBadEND":
				StartCoroutine(EndingSceneChange(NextScene));
				GameMasterObj.GetComponent<GameMaster>().EndingPlayFlagSet(5);
			break;
			
			case "TeruBadEND2":
				StartCoroutine(EndingSceneChange(NextScene));
				GameMasterObj.GetComponent<GameMaster>().EndingPlayFlagSet(6);
			break;
			case "TeruBadEND3":
				StartCoroutine(EndingSceneChange(NextScene));
				GameMasterObj.GetComponent<GameMaster>().EndingPlayFlagSet(7);
			break;
			
			case "TeruGoodEND":
				StartCoroutine(EndingSceneChange(NextScene));
				GameMasterObj.GetComponent<GameMaster>().EndingPlayFlagSet(8);
			break;

			case "TeruTrueEND":
				StartCoroutine(EndingSceneChange(NextScene));
				GameMasterObj.GetComponent<GameMaster>().EndingPlayFlagSet(9);
			break;

			default:
				// Only normal scenes apply the choice's variable assignment; ending choices skip
				// it.
				if(menuArray[next].commandLength > 4)
				{

					//変数LETの設定
					string para = ConvertIN2RPN(menuArray[next].varNum);
					float calcVar = CalculateRPN(para);

					VariableDataSet(menuArray[next].varName,(int)calcVar);
				}
				// The assignment runs before the next scene loads, so IF lines in that scene see
				// the new value.
				StartCoroutine(ChoiceNextSceneMain(NextScene));
				

			break;
		}
	}
	
	//エンディングへ行くときのシーンチェンジ
	IEnumerator EndingSceneChange(string endScene)
	{
		// Both sound-effect channels fade together with the screen, and the ending scene starts
		// only after the fade finishes.
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeOut(0.5f);
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeOut2(0.5f);
		yield return StartCoroutine(FadeOut(0.5f));

		GameMasterObj.GetComponent<GameMaster>().EndingSceneInit(endScene);
	}
	
	//選択肢のボタンが押されたときのシーン展開メソッド
	IEnumerator ChoiceNextSceneMain(string newScene)
	{
		//シーン終わりのLive2Dの初期化ようのコマンドの初期化
		Live2DInitCommand = string.Empty;

		//フェードをつけてSEを停止
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeOut(0.3f);
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeOut2(0.3f);
		yield return StartCoroutine(FadeOut(0.3f));

		// Sound effects stop only after the fade, so they fade out rather than cut off.
		AudioManegerObj.GetComponent<AudioManeger>().SEstop();

		//古いテキストの除去
		textWindowScroll.GetComponent<TextWindowScroll>().TextWindowScrollInit();
		
		//シーン終了に伴って選択肢情報の初期化
		menuArray.Clear();

		// Reads the new scene, which fills sceneText and menuArray and may set Live2DInitCommand.
		SceneScriptInit(newScene);
		
		//スクロールウインドウの再表示
		scrollWindow.GetComponent<ScrollWindow>().TextWindowInitScroll(sceneText,menuArray.Count); 
		

		//ログ保存
		BackLogPlus();
		
		//サウンドの再生
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeIn(0.3f);
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeIn2(0.3f);
		// The fade-in is not awaited, so the Live2D dispatch below runs while the screen is still
		// fading in.
		FadeIn(1);
		
		// Dispatches the new scene's Live2D command; a motion command is skipped when its model is
		// absent.
		if(Live2DInitCommand != string.Empty)
		{
			string[] scriptCommand = Live2DInitCommand.Split(SeparateParameters);
			switch(scriptCommand[0])
			{
				case "LIVE2DMODELINIT":
					Debug.Log("Live2D Command : " + Live2DInitCommand);
					Live2DInitCommandRun(Live2DInitCommand);
					
				break;
				
				//ひとまずモデルはモデル表示のやつに命令出させよう。管理がごっちゃになる。
				case "LIVE2DMOTIONPLAY":
					GameObject live2Dobj = GameObject.Find(scriptCommand[1]+"(Clone)");
					//モデルが残っていなければ（スキップ後や栞からの再開）演技はさせない
					if(live2Dobj != null)
					{
						live2Dobj.GetComponent<MisuzuLive2DMain>().Live2DMotionPlay(Live2DInitCommand);
					}
					break;
			}
		}
	}
	
	//初めて実行されたときのメインロジック
	private void FirstSceneMain(string newScene)
	{
		//箱は作り直さないとだめなので記述しておこう。
		textWindowScroll.GetComponent<TextWindowScroll>().TextWindowScrollInit();
		
		//シーン情報から選択肢情報を取得
		menuArray.Clear();
		SceneScriptInit(newScene);
		
		scrollWindow.GetComponent<ScrollWindow>().TextWindowInitScroll(sceneText,menuArray.Count);
		
		//初回シーンバックログ設定
		BackLogPlus();

		//始まり用のフェード
		FadeIn(1.5f);

	}

	//バックログに格納をする
	private void BackLogPlus()
	{
		// Copies the scene for the log. It keeps plain lines and any command line containing
		// "</CUTIMAGE", and drops other lines containing "</". For example ["Hi", "</BGMCHANGE:x",
		// "</CUTIMAGE:y"] logs ["Hi", "</CUTIMAGE:y"].
		List<string> removeBase = new List<string>();
		for(int i=0;i<sceneText.Count;i++)
		{
			//コマンド行は画像切り替えだけ残す
			if(sceneText[i].Contains("</"))
			{
				if(sceneText[i].Contains("</CUTIMAGE"))
				{
					removeBase.Add(sceneText[i]);
				}
			}
			//その時の言語文章
			else
			{
				removeBase.Add(sceneText[i]);
			}
		}
		
		SceneLog w_AddSceneLog = new SceneLog(removeBase);
		BackLogData.Add(w_AddSceneLog);


		//二回目以降の再生時
		if(BackLogData.Count != 1)
		{
			//先頭に改行を挿入しておくようにしよう
			BackLogData[BackLogData.Count-1].SceneLogData.Insert(0,'\n'.ToString());
			// Two newlines are inserted at the front of every log after the first, separating it
			// from the previous scene's trailing choice.
			BackLogData[BackLogData.Count-1].SceneLogData.Insert(0,'\n'.ToString());
		}
	}

	public void PushChoiceButton1()
	{
		// Each of the four choice buttons plays the choice sound and passes its index (0–3) to
		// ChoiceNextScene.
		audioManegerScript.MenuSelectSE4();
		ChoiceNextScene(0);
	}
		
	public void PushChoiceButton2()
	{
		audioManegerScript.MenuSelectSE4();
		ChoiceNextScene(1);
	}
		
	public void PushChoiceButton3()
	{
		audioManegerScript.MenuSelectSE4();
		ChoiceNextScene(2);
	}
		
	public void PushChoiceButton4()
	{
		audioManegerScript.MenuSelectSE4();
		ChoiceNextScene(3);
	}
	

	
	//指定シーンにジャンプするための指定
	private struct SceneIndex
	{
		public string sceneName;//シーンの名前
		/// <summary>
		/// The line index of the "&lt;/SCENE" header itself. SceneScriptInit starts at that line,
		/// so the header goes through ScriptCommandCheck's default case into sceneText.
		/// </summary>
		public int lineNumber;//マスターデータでの開始行
		/// <summary>
		/// Third field of the SCENE line. SceneTitleGet returns it for the save slot title.
		/// </summary>
		public string sceneTitle;//シーンタイトル
		
		public SceneIndex(string sceneName, int lineNumber, string sceneTitle) 
		{
			this.sceneName = sceneName;
			this.lineNumber = lineNumber;
			this.sceneTitle = sceneTitle;
		}
	}
	
	//指定シーンの変数を保持しておくための情報集
	private struct VariableData
	{
		public string name;//変数の名前
		/// <summary>
		/// Stored as int; assignments truncate the float result of CalculateRPN.
		/// </summary>
		public int	num;//変数の値
		public VariableData(string name, int num) 
		{
			this.name = name;
			this.num = num;
		}
	}
	
	//選択肢のデータ情報集
	private struct MenuData
	{
		public string text;//メニューの名前
		/// <summary>
		/// Second field of the MENU line, kept as raw text; the third field is the target scene.
		/// </summary>
		public string condtion;
		public string scene;
		/// <summary>
		/// Field count of the MENU line, 4 or 6; a value above 4 means varName and varNum hold an
		/// assignment.
		/// </summary>
		public int commandLength;
		public string varName;
		public string varNum;
		public MenuData(string text, string condtion, string scene, int commandLength, string varName, string varNum) 
		{
			this.text = text;
			this.condtion = condtion;
			this.scene = scene;
			this.commandLength = commandLength;
			this.varName = varName;
			this.varNum = varNum;
		}
	}
	
	//バックログ再生のためにデータ保存用構造体変数を作成してあげよう
	private struct SceneLog
	{
		//シーンログの文章
		public List<string> SceneLogData;
		
		public SceneLog(List<string> sceneLogData) 
		{
			// Keeps the given list itself, so later Adds and Inserts on SceneLogData change the
			// list stored in BackLogData.
			SceneLogData = sceneLogData;
		}
	}
	
	//シーンのインデックスの配置構築
	private void SceneIndexInit()
	{
		// Advances once per line, so it always equals i and gives each header's index in
		// chapterAllText.
		int fileNumber = 0;

		//マスターデータからシーンコマンドを見つけて番地の格納をする
		for(int i = 0 ; i < chapterAllText.Count ; i++)
		{
			// Only lines beginning "</" are commands. The Length check keeps Substring(0,2) from
			// throwing on empty or one-character lines.
			if(chapterAllText[i].Length > 1 && chapterAllText[i].Substring(0,2) == "</")
			{	
				string tempLiner = chapterAllText[i].Substring(2);
				string[] scriptCommand = tempLiner.Split(SeparateParameters);
				
				//コマンドによって格納処理を分ける
				switch(scriptCommand[0])
				{
					case "SCENE":

						// A duplicate name is logged and the later header ignored, so the first
						// definition wins.
						if(SceneNameDoubleCheck(scriptCommand[1]) == true)
						{
							Debug.Log("ERR!!! シーン名の二重定義です。 " + scriptCommand[1]);
						}
						else
						{
							//シーン名・ファイル読み出し位置・シーンタイトルを登録
							SceneIndex temp = new SceneIndex(scriptCommand[1],fileNumber,scriptCommand[2]); 
							sceneIndexArray.Add(temp);
						}

					break;
					
					case "VAR":
						
						// VAR lines are evaluated once, in file order, while indexing. An
						// expression may only refer to variables declared on earlier lines.
						if(VariableNameDoubleCheck(scriptCommand[1]) == true)
						{
							string show5 = "ERR!!! すでに変数「" + scriptCommand[1] + "」は定義されてます。";
							Debug.Log(show5);
						}
						else
						{
							string para = ConvertIN2RPN(scriptCommand[2]);
							float calcVar = CalculateRPN(para);

							VariableData tempDataA = new VariableData(scriptCommand[1],(int)calcVar);
							variableArray.Add(tempDataA);
						}
					break;
				}
			}

			//ファイル情報番地を進める
			fileNumber++;	
		}
		
		
	}
	
	//シーン名の二重定義チェック
	private bool SceneNameDoubleCheck(string sname)
	{
		//最初はfalseでチェックが通る
		bool flag = false;

		//シーンの登録がなければ必ず通るようにしている
		if(sceneIndexArray.Count != 0)
		{
			//登録されたシーン数だけ繰り返す
			for(int i=0 ; i < sceneIndexArray.Count; ++i)	
			{	
				//登録された名前と同じであったら
				if(sceneIndexArray[i].sceneName == sname)
				{
					// Scans every entry; any match returns true.
					flag = true;
				}
			}
		}
		return flag;
	}		
	
	//指定したシーンのファイル読み込みの開始行を教えてもらうメソッド
	private int SceneNameStartLineGet(string sname)
	{
		// Returns -1 when the name is not indexed; SceneScriptInit needs a registered scene name.
		int no = -1;
		
		//シーンの登録がなければ必ず通るようにしている
		if(sceneIndexArray.Count != 0)
		{
			//登録されたシーン数だけ繰り返す
			for(int i=0 ; i < sceneIndexArray.Count; ++i)	
			{	
				//登録された名前と同じであった場合には開始行を返す
				if(sceneIndexArray[i].sceneName == sname)
				{
					no = sceneIndexArray[i].lineNumber;
				}
			}
		}
		
		return no;
	}

	//指定シーンのシーンタイトルを出してもらうメソッド
	public string SceneTitleGet(string getScene)
	{
		// Returns an empty string for an unknown scene.
		string SceneTitle = string.Empty;
		//シーンの登録がなければ必ず通るようにしている
		if(sceneIndexArray.Count != 0)
		{
			for(int i = 0 ; i < sceneIndexArray.Count ; i++)	
			{	
				//登録された名前と同じであった場合にはタイトルを返す
				if(sceneIndexArray[i].sceneName == getScene)
				{
					SceneTitle = sceneIndexArray[i].sceneTitle;
				}
			}
		}
		
		return SceneTitle;
	}

	//変数名の二重定義チェック
	private bool VariableNameDoubleCheck(string sname)
	{
		//最初はfalseでチェックが通る
		bool flag = false;

		//変数の登録がなければ必ず通るようにしている
		if(variableArray.Count != 0)
		{
			//登録された変数の数だけ繰り返す
			for(int i=0 ; i < variableArray.Count; ++i)	
			{	
				//登録された名前と同じであったら
				if(variableArray[i].name == sname)
				{
					// Scans every entry; any match returns true.
					flag = true;
				}
			}
		}
		return flag;
	}
	
	//指定した変数名で既に登録されている変数名のデータを書き換える
	private bool VariableDataSet(string sname, int num)
	{
		bool flag = false;

		//変数の登録がなければ必ず通るようにしている
		if(variableArray.Count != 0)
		{
			//登録された変数の数だけ繰り返す
			for(int i=0 ; i < variableArray.Count; ++i)	
			{	
				//登録された名前と同じであったら
				if(variableArray[i].name == sname)
				{
					// List indexers return struct copies, so the entry is replaced whole rather
					// than changing num in place.
					VariableData tempVD = new VariableData(variableArray[i].name,num);
					variableArray[i] = tempVD;

					flag = true;
				}
			}
		}
		
		// Returns false and changes nothing when the name was never declared.
		return flag;
	}
	
	//指定された文字列で登録されている変数名の数字を返す
	//それは条件LETで数字を設定できるようにするため
	private int VariableDataGet(string sname)
	{
		//見つからなかった場合の値
		int num = -9999999;

		//変数の登録がなければ必ず通るようにしている
		if(variableArray.Count != 0)
		{
			//登録された変数の数だけ繰り返す
			for(int i=0 ; i < variableArray.Count; ++i)	
			{	
				//登録された名前と同じであったら
				if(variableArray[i].name == sname)
				{
					// Callers treat -9999999, returned when the name is absent, as "not a
					// variable".
					num = variableArray[i].num;
				}
			}
		}
		
		return num;
	}


	//選択肢の情報をリストに登録していく
	private void MenuInfoSet(string[] scriptCommand)
	{
		
		// A MENU line of 4 fields gives text, condition and scene; 6 fields add a variable name
		// and expression. Any other count appends a default entry with null strings and
		// commandLength 0.
		MenuData temp;
		temp = new MenuData();
		//数で入れ物を変更する
		switch(scriptCommand.Length)
		{
			case 4:
				temp = new MenuData(scriptCommand[1],scriptCommand[2], scriptCommand[3],scriptCommand.Length,string.Empty,string.Empty);
			break;
			
			//変数変更系が絡むとき
			case 6:
				temp = new MenuData(scriptCommand[1],scriptCommand[2], scriptCommand[3],scriptCommand.Length,scriptCommand[4],scriptCommand[5]);
			break;
		}
		
		// Entries are appended in file order, so a menu's position in the script is the index the
		// choice buttons use.
		menuArray.Add(temp);
	}
	
	//シーンマスターファイルからこのシーンをプレイするのに必要なテキストとその他条件を読み込む

	private void SceneScriptInit(string startScene)
	{
		//ここでシーンの初期化を挟む
		AudioManegerObj.GetComponent<AudioManeger>().SoundEffectSceneInit();
		// Recorded before reading so a save taken in this scene gets its title.
		nowPlayScene = startScene;

		//スタート時点の行
		int cnt =  SceneNameStartLineGet(startScene);
		string nowLocaleCode = string.Empty;
		
		// Cleared here, whereas menuArray is cleared by each caller.
		sceneText.Clear();

		
		// Reads from the scene's start line until a line equal to "</ENDSCENE". ScriptCommandCheck
		// may move cnt forward, for example past a false IF block, and the loop's ++ then steps
		// past the line it returns.
		for(;chapterAllText[cnt] != "</ENDSCENE"; ++cnt)
		{
			//Nullチェック
			if(chapterAllText[cnt].Length > 1)
			{
				if(chapterAllText[cnt].Substring(0,2) == "</")
				{
					//特別処理をする
					string TP = chapterAllText[cnt].Substring(2);
					//読み込んだファイルのカウンタも受け渡しておく
					cnt = ScriptCommandCheck(TP,cnt);
				}
				//"</"以外の文章は通常処理
				else
				{
					sceneText.Add(chapterAllText[cnt]);
				}
			}
			//空行処理は通常処理
			else
			{
				// Empty and one-character lines are kept as text.
				sceneText.Add(chapterAllText[cnt]);
			}
		}		
		
		
	}

	//スクリプト命令の内容をチェックして内容を割り振っていく
	private int ScriptCommandCheck(string stw, int lineCnt)
	{
		// Returns the line index to continue from, which is unchanged except when an IF block is
		// skipped.
		string[] scriptCommand = stw.Split(SeparateParameters);
		switch(scriptCommand[0])
		{
			//メイン命令で手がけするものは特になし
			case "MAIN":
				break;
			//条件変数の設定
			case "LET":
				
				// LET only assigns variables already declared by VAR. An unknown name is logged
				// and its value discarded.
				if(VariableNameDoubleCheck(scriptCommand[1]) == true)
				{
					string para = ConvertIN2RPN(scriptCommand[2]);
					float calcVar = CalculateRPN(para);

					VariableDataSet(scriptCommand[1],(int)calcVar);
				}
				else
				{
					string showtest ="ERR!!! 変数「" + scriptCommand[1] + "」は定義されていません。 ";
					Debug.Log(showtest);
				}
			break;
			//条件選択肢の処理
			case "MENU":
				//メニューシーンにて情報を送る。
				MenuInfoSet(scriptCommand);
			break;
			//背景画像の初期化
			case "BACKIMAGEINIT":
				// Sets the scene's starting background; the line itself is not kept for display.
				backGroundManeger.GetComponent<BackGroundManeger>().BackImageSceneInit(scriptCommand[1]);
			break;
			//背景画像の切り替え
			case "BACKIMAGE":
				backGroundManeger.GetComponent<BackGroundManeger>().BackImageCash(scriptCommand[1]);
				// The image is cached now, and the line is kept so the display can switch to it at
				// that point in the text.
				sceneText.Add(chapterAllText[lineCnt]);
				break;
			//BGMの初期化
			case "BGMINIT":
				// The name is kept for the resume path. The track is preloaded here only when
				// continueFlag is true, which is not the case during replay.
				BgmInitName = scriptCommand[1];
				AudioManegerObj.GetComponent<AudioManeger>().BackGroundMusicSceneInit(scriptCommand[1]);

				//セーブデータロード時に音源を読み込んでおく処理
				if(continueFlag == true)
				{
					AudioManegerObj.GetComponent<AudioManeger>().AudioDataLoad(BgmInitName, 0);//BGM用
				}

				break;
			//BGMの切り替え
			case "BGMCHANGE":
				//セーブデータロード時の再生成中は出音しない
				if(continueFlag == true)
				{
					// Caching is skipped during replay, but the line is always kept in sceneText.
					AudioManegerObj.GetComponent<AudioManeger>().BackGroundMusicCash(scriptCommand[1]);
				}
				sceneText.Add(chapterAllText[lineCnt]);
				break;
			//SE再生
			case "SEPLAY" :

				//セーブデータロード時の再生成中は出音しない
				if(continueFlag == true)
				{
					AudioManegerObj.GetComponent<AudioManeger>().SoundEffectCash(scriptCommand[1]);
				}
				sceneText.Add(chapterAllText[lineCnt]);
				break;
				
			case "SEFIRSTPLAY" :
				string seNameW = scriptCommand[1];
				// Preloads the named sound on channel 1 (channel 0 is used for music elsewhere);
				// the line is not shown.
				AudioManegerObj.GetComponent<AudioManeger>().AudioDataLoad(seNameW, 1);//SE用
				break;

			
			//Live2Dのモデル描画命令
			case "LIVE2DMODELINIT":
				// Only stored here; the caller dispatches it after the scene finishes loading, and
				// a later Live2D line overwrites an earlier one.
				Live2DInitCommand = stw;
				break;
			//Live2Dのモデル再生命令
			case "LIVE2DMOTIONPLAY":
				Live2DInitCommand = stw;
				break;
				
			//分岐表現
			case "IF":
				// For example "</IF:love >= 3" becomes RPN "love 3 >=".
				string NIFPara = ConvertIN2RPN(scriptCommand[1]);
				//もしIFが成立していなかったらENDIFまで読み飛ばす
				if(ConditionCalculateRPN(NIFPara) == false)
				{
					// When the condition is false, lineCnt moves to the first line equal to
					// "</ENDIF". Nesting is not tracked, so an inner ENDIF ends the skip.
					while(chapterAllText[lineCnt] != "</ENDIF")	
					{
						lineCnt++;
					}
				}
				break;
			// The ENDIF line closes a true block and is not shown.
			case "ENDIF":
				break;
				//変数定義はシーンインデックス作成時に実行済みなので無視
				case "VAR":
				// Already evaluated by SceneIndexInit, so re-running it here would reset the
				// variable.
				break;
				
			default:
				// Any other command line is kept in sceneText unchanged.
				sceneText.Add(chapterAllText[lineCnt]);
				break;
		}
		
		return lineCnt;
	}
	
	
	
	//中置記法を逆ポーランド記法に変換するメソッド
	public string ConvertIN2RPN(string infix)
	{
		//「演算子の優先順位」取得用
		int opPriority = 0;
		// Converts a space-separated expression without parentheses using an operator stack.
		// Integers and declared variable names are operands and are copied as tokens, so names are
		// looked up again during evaluation. For example "a + 2 * 3" gives "a 2 3 * +".
		StringBuilder RPN = new StringBuilder();
		
		//演算子or数値に分割し１つずつ取得
		string[] randOpr = infix.Split(' ');
		//演算子を格納するスタック
		Stack<string> OpsStack = new Stack<string>();
		
		// infixを１つずつ操作し、逆ポーランド記法に変更
		for (int i = 0; i < randOpr.Length; i++)
		{
			int varValue;
			bool numberFlag = true;
			
			//数値でなければ変数として取得
			if(int.TryParse(randOpr[i] , out varValue) == false)
			{
				numberFlag = false;
				
				varValue = VariableDataGet(randOpr[i]);
				if(varValue == -9999999)
				{
					numberFlag = false;
				}
				else
				{
					numberFlag = true;
				}
				
			}
			
			if(numberFlag == true)
			{
				if (0 < RPN.Length)
					RPN.Append(" ");
				RPN.Append(randOpr[i]);
			}
			//演算子
			else
			{
				// A token that is neither a number nor a declared variable is looked up as an
				// operator; -1 means it is not one.
				opPriority = OperatorChk(randOpr[i]);
				
				if (opPriority != -1)
				{
					// 演算子のスタックが空
					if (OpsStack.Count == 0)	
					{
						OpsStack.Push(randOpr[i]);
					}
					else
					{
						int myStackOP = OperatorChk(OpsStack.Peek());
						
						// Only a strictly higher priority is pushed. Equal priority pops first,
						// which makes operators left-associative: "5 - 2 - 1" gives "5 2 - 1 -".
						if (opPriority > myStackOP)	//if 優先順位高い
						{
							OpsStack.Push(randOpr[i]);	//演算子はスタックにpush
						}
						else
						{//if 優先順位が同じか低い
							
							// 演算スタックの先頭が現演算子より優先順位が低くなるか、空になるまで繰り返し
							while (0 < OpsStack.Count && OperatorChk(OpsStack.Peek()) >= opPriority)	
							{
								if (0 < RPN.Length)
									RPN.Append(" ");
								RPN.Append(OpsStack.Pop());	// スタックから演算子を取り出し逆ポーランド記法の演算子に挿入
							}
							OpsStack.Push(randOpr[i]);	// 比較した現演算子をスタックにpush
						}
					}
				}
			}
			//if パースできなかったら
			if (!numberFlag && opPriority == -1)
			{
				// The unknown token is logged and left out of the output.
				Debug.Log(randOpr[i] + " ERR!!! 数式として不正な文字列があります");
			}
		}
		// 逆ポーランド記法への変換最後の処理
		while (0 < OpsStack.Count)
		{
			if (0 < RPN.Length)
				RPN.Append(" ");
			// Operators still on the stack are appended from the top down.
			RPN.Append(OpsStack.Pop());
		}
		// 変換終了
		return RPN.ToString();
	}
	
	// 演算子の優先順位を返すメソッド
	private int OperatorChk(string op)
	{
		// Comparisons get 1, + and - get 2, * and / get 3, and any other text -1.
		int opP = 0;
		switch (op)
		{ 
			case "+":
			opP = 2;
			break;
			
			case "-":
			opP = 2;
			break;
			
			case "*":
			opP = 3;
			break;
			
			case "/":
			opP = 3;
			break;
			
			//比較演算子は優先順位を最低にする
			case "==":
			opP = 1;
			break;
			
			case "!=":
			opP = 1;
			break;
			
			case ">=":
			opP = 1;
			break;
			
			case "<=":
			opP = 1;
			break;
			
			case ">":
			opP = 1;
			break;
			
			case "<":
			opP = 1;
			break;
		
			default:
			opP = -1;
			break;
		}

		return opP;
	}
	
	// 逆ポーランド記法での計算メソッド
	public float CalculateRPN(string rpn)
	{
		// Operands are pushed as floats. Each operator pops the right operand, then the left, and
		// pushes the result. For example "a 2 3 * +" with a = 1 gives 7. Division is float: "7 2
		// /" gives 3.5, which callers truncate to 3.
		string[] randOpr = rpn.Split(' ');
		Stack<float> Calculate = new Stack<float>();
		
		// 演算子or数値を1つずつ計算
		for (int i = 0; i < randOpr.Length; i++)
		{	// 演算子操作
			switch (randOpr[i])
			{
				//if演算子 "+" -> 足し算処理
				case "+":
					float val2 = Calculate.Pop();
					float val1 = Calculate.Pop();
					// 計算結果をpush
					Calculate.Push(val1 + val2 );
					break;
					
				//if 演算子 "-" ->　引き算処理	
				case "-":
					val2 = Calculate.Pop();
					val1 = Calculate.Pop();
					Calculate.Push(val1 - val2);
					break;

				case "/":
					val2 = Calculate.Pop();
					val1 = Calculate.Pop();
					Calculate.Push(val1 / val2);
					break;

				case "*":
					val2 = Calculate.Pop();
					val1 = Calculate.Pop();
					Calculate.Push(val1 * val2);
					break;

				//if 非演算子 -> 数値にparse
				default:
					int varValue;
					bool numberFlag = true;
					
					//数値でなければ変数として取得
					if(int.TryParse(randOpr[i] , out varValue) == false)
					{
						numberFlag = false;
						
						varValue = VariableDataGet(randOpr[i]);
						if(varValue == -9999999)
						{
							numberFlag = false;
						}
						else
						{
							numberFlag = true;
						}
					
					}
					
					//数値にparse可能でしたら
					if(numberFlag == true)
					{
						Calculate.Push(varValue);
					}
					else
					{
						// The bad token is logged and pushes nothing. If the stack is empty at the
						// end, the final Pop throws InvalidOperationException.
						Debug.Log("ERR!!! 数式として不正な文字列があります");
					}
					break;
			}
		}
		//結果値を返す
		return Calculate.Pop();
	}
	
	public bool ConditionCalculateRPN(string rpn)
	{
		// Stays true when the expression has no comparison.
		bool condition = true;
		
		string[] randOpr = rpn.Split(' ');
		Stack<float> Calculate = new Stack<float>();
		
		// 演算子or数値を1つずつ計算
		for (int i = 0; i < randOpr.Length; i++)
		{	// 演算子操作
			switch (randOpr[i])
			{
				//if演算子 "+" -> 足し算処理
				case "+":
					float val2 = Calculate.Pop();
					float val1 = Calculate.Pop();
					// 計算結果をpush
					Calculate.Push(val1 + val2 );
					break;
					
				//if 演算子 "-" ->　引き算処理	
				case "-":
					val2 = Calculate.Pop();
					val1 = Calculate.Pop();
					Calculate.Push(val1 - val2);
					break;

				case "/":
					val2 = Calculate.Pop();
					val1 = Calculate.Pop();
					Calculate.Push(val1 / val2);
				break;

				case "*":
					val2 = Calculate.Pop();
					val1 = Calculate.Pop();
					Calculate.Push(val1 * val2);
					break;


				// Each comparison sets the result and pushes val1*val2 only to keep the stack
				// balanced. With no logical operators, the last comparison evaluated decides: "a 1
				// == b 2 ==" depends only on b.
				case "==":
					val2 = Calculate.Pop();
					val1 = Calculate.Pop();
					
					if(val1 == val2)
					{
						condition = true;
					}
					else
					{
						condition = false;
					}
					Calculate.Push(val1 * val2);
				break;
				case "!=":
					val2 = Calculate.Pop();
					val1 = Calculate.Pop();
					
					if(val1 != val2)
					{
						condition = true;
					}
					else
					{
						condition = false;
					}
					Calculate.Push(val1 * val2);
				break;
				
				case ">=":
					val2 = Calculate.Pop();
					val1 = Calculate.Pop();
					
					if(val1 >= val2)
					{
						condition = true;
					}
					else
					{
						condition = false;
					}
					Calculate.Push(val1 * val2);
				break;
				
				case "<=":
					val2 = Calculate.Pop();
					val1 = Calculate.Pop();
					
					if(val1 <= val2)
					{
						condition = true;
					}
					else
					{
						condition = false;
					}
					Calculate.Push(val1 * val2);
				break;
				
				case ">":
					val2 = Calculate.Pop();
					val1 = Calculate.Pop();
					
					if(val1 > val2)
					{
						condition = true;
					}
					else
					{
						condition = false;
					}
					Calculate.Push(val1 * val2);
				break;
				
				case "<":
					val2 = Calculate.Pop();
					val1 = Calculate.Pop();
					
					if(val1 < val2)
					{
						condition = true;
					}
					else
					{
						condition = false;
					}

					Calculate.Push(val1 * val2);
				break;
				
				//if 非演算子 -> 数値にparse
				default:
					int varValue;
					bool numberFlag = true;
					
					//数値でなければ変数として取得
					if(int.TryParse(randOpr[i] , out varValue) == false)
					{
						numberFlag = false;
						
						varValue = VariableDataGet(randOpr[i]);
						if(varValue == -9999999)
						{
							numberFlag = false;
						}
						else
						{
							numberFlag = true;
						}
					
					}
					
					//数値にparse可能でしたら
					if(numberFlag == true)
					{
						Calculate.Push(varValue);
					}
					else
					{
						// An unknown token is logged and pushes nothing, as in CalculateRPN.
						Debug.Log("ERR!!! 数式として不正な文字列があります");
					}
				break;
			}
		}
		//結果値を返す
		return condition;
	}
	
	// FadeInメソッド(引数に指定した秒数でフェードイン)
     public void FadeIn(float interval)
    {
        // Starts the fade without waiting, so callers carry on at once.
        StartCoroutine(SceneIn(interval));
    }
	
	//フェードアウトメソッド
	IEnumerator FadeOut(float interval)
	{
		// Waits for the fade to finish, so callers can change the scene while the screen is fully
		// black.
		yield return StartCoroutine(SceneOut(interval));
	}
	
	// シーンイン用コルーチン
	IEnumerator SceneIn(float interval)
	{
		// Each frame sets alpha to Lerp(1, 0, time/interval) and then adds the frame time; with a
		// 0.3 s interval, alpha is 0.5 at 0.15 s. The overlay is destroyed afterwards.
		float time = 0;
	   // RawImageを設定する
	   RawImage raw = SetFadeObject();
	
	   while(time <= interval)
	   {
		   raw.color = new Color(0f, 0f, 0f, Mathf.Lerp(1f, 0f, time/interval));
		   time += Time.deltaTime;
		   yield return 0;
	   }
	   Destroy(raw.gameObject);
   }
   
    // シーンアウト用コルーチン
    IEnumerator SceneOut(float interval)
    {
        // Rises from 0 to 1 alpha over the interval. Its overlay is destroyed once the loop ends.
        float time = 0;

        // RawImageを設定する
        RawImage raw = SetFadeObject();

        while(time <= interval)
        {
            raw.color = new Color(0f, 0f, 0f, Mathf.Lerp(0f, 1f, time/interval));
            time += Time.deltaTime;
            yield return 0;
        }
        Destroy(raw.gameObject);
    }

    // RawImageを設定するメソッド
    private RawImage SetFadeObject()
    {
        // RawImageを設定してサイズ、色、位置を設定する
        black = new GameObject();
        // The overlay is parented to the root object "/Canvas" and set as its last child, so it
        // draws over the other UI.
        black.name = "FadeObject";
        black.transform.SetParent(GameObject.Find("/Canvas").transform);
		RectTransform rt = black.AddComponent<RectTransform>();
		// Anchors 0,0 to 1,1 stretch the image over the whole canvas; its color is set each frame
		// by the fade coroutine.
		rt.anchorMax = new Vector2(1,1);
		rt.anchorMin = new Vector2(0,0);
		rt.anchoredPosition = new Vector2(0,0);

		return black.AddComponent<RawImage>();
    }
	
}
