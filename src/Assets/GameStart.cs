/*
 * Runs the title screen and its option menu. It starts the opening, switches to the main title,
 * and opens the continue, option, save-reset and quit boards. It starts a new or saved game, plays
 * menu sounds through AudioManeger and drives text scripts through FixWindowScriptManeger.
 * Progress lives in PlayerPrefs as three comma-separated save slots and as bitmasks where bit i
 * marks entry i of the matching name array as seen. Other scripts report seen motions and endings
 * through MotionFlagSet and EndingPlayFlagSet, and unlockPrintQueSet then queues notices for any
 * unlocks that EndingPlayFlagSet recorded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Advertisements;
using System;
using System.Collections.Generic;

public class GameMaster : MonoBehaviour
{

    /// <summary>
    /// Title art shown on the main title; the opening, ending and continue paths hide it, and
    /// MainTitleStart shows it again.
    /// </summary>
    public GameObject MainTitleImage;
    /// <summary>
    /// Window behind the scripted text. Its Image is tinted white for the opening, black for
    /// endings and fully transparent on the main title.
    /// </summary>
    public GameObject textFixWindow;
    /// <summary>
    /// Holds the FixWindowScriptManeger that runs scripts, clears the window and accepts queued
    /// print lines.
    /// </summary>
    public GameObject fixWindowScriptManeger;
    public GameObject ShioriStartBoardObj;
    public GameObject OptionBoardMainTitle;
    public GameObject saveDataInitBoard;
    public GameObject gameExitBoard;

	/// <summary>
	/// Thumbnail and caption pairs for save slots 0, 1 and 2. ContinueButtonPushRtn fills them from
	/// Shiori000 to Shiori002.
	/// </summary>
	public Image optionShioriThum1;
	public Text optionShioriText1;
	public Image optionShioriThum2;
	public Text optionShioriText2;
	public Image optionShioriThum3;
	public Text optionShioriText3;
	/// <summary>
	/// Index labels for the three option pickers. The Set methods turn a label red while its entry
	/// is not yet seen and black once it is.
	/// </summary>
	public Text optionMisuzuMotionNumberPlusText;
	public Text optionTeruMotionNumberPlusText;
	public Text optionEndingNumberPlusText;
	public Text titleTopSoundONOFF;
	public GameObject titleTopSoundbuttonObj;
	/// <summary>
	/// Starts true in Start. WebGLSoundCondition flips it.
	/// </summary>
	public bool soundCondition;

    /// <summary>
    /// Currently selected index into MisuzuMotionName, TeruMotionName and EndingName. The Plus and
    /// Minus handlers wrap each one inside its array's bounds.
    /// </summary>
    int OptionMisuzuMotionNumber;
    int OptionTeruMotionNumber;
    int OptionPlayEndingNumber;

    /// <summary>
    /// Lock covers on the option board. MainTitleOptionBoardInit makes them active while the
    /// matching feature is still locked.
    /// </summary>
    public GameObject optionUnlockMisuzu;
    public GameObject optionUnlockTeru;
    public GameObject optionUnlockEnding;
    
    bool optionUnlockFlagMisuzu;
    bool optionUnlockFlagTeru;
    bool optionUnlockFlagEnding;

    /// <summary>
    /// In-memory copies of the seen-motion and seen-ending bitmasks from PlayerPrefs. Bit i refers
    /// to index i of the matching name array.
    /// </summary>
    int optionMisuzuPLayMotion;
    int optionTeruPLayMotion;
    int optionPLayEnding;

	public GameObject QuitGameBoardObj;

	public GameObject ScriptManegerScrollObj;
	private ScriptManegerScroll scriptManegerScroll;
	public GameObject AudioManegerObj;
	private AudioManeger audioManegerScript;
	/// <summary>
	/// The most recent full-screen fade object made by SetFadeObject.
	/// </summary>
	private GameObject black;

    
    /// <summary>
    /// Update opens the quit board from the Escape key only while both flags are true.
    /// QuitGameBoardIn and QuitGameBoardOut toggle IsQuit.
    /// </summary>
    public bool QuitFlag;
    public bool IsQuit;
    /// <summary>
    /// Unlocks found by the last EndingPlayFlagSet call: 1 for the Misuzu voice option, 2 for the
    /// Teru voice option and 4 for the ending replay option.
    /// </summary>
    private int unLockChk = 0;
    //MOTIONNAME
    //Misuzu
    private string[] MisuzuMotionName = new string[]{"misuzu000","misuzu005","misuzu008","misuzu009","misuzu012","misuzu015",
    										         "misuzu016","misuzu018","misuzu018_02","misuzu020",
    										         "misuzu031","misuzu031N","misuzu032","misuzu032N","misuzu033","misuzu033N",
    										         "misuzu034","misuzu034N","misuzu037","misuzu037N","misuzu052","misuzu053",
                                                     "misuzu071","misuzu073","misuzu104","misuzu107","misuzu108","misuzu110","misuzu111",
                                                     "misuzuTrueEND"};

    //Teru
    private string[] TeruMotionName = new string[]{"teru005_02","teru008_02","teru009_02","teru011",
    						                       "teru023","teru025","teru026","teru031","teru040","teru041",
    						                       "teru043","teru044","teru090","teru092","teru095","teruTrueEND",
                                                    "teru024"
    											};
	
    //Ending
    private string[] EndingName = new string[]{"NormalEND","NormalEND2",
                                                "MisuzuGoodEND","MisuzuGoodEND2","MisuzuTrueEND",
                                                "TeruBadEND","TeruBadEND2","TeruBadEND3",
                                                "TeruGoodEND","TeruTrueEND"};

    /// <summary>
    /// Print lines for FixWindowScriptManeger.PrintQueSet. Entries 0, 1 and 2 match unLockChk bits
    /// 1, 2 and 4 in unlockPrintQueSet.
    /// </summary>
    string[] unlockStr = new string[]{"99999.9:PRINT:オプション・芙蓉みすず音声再生・開錠しました　:0.4:0.15:36:1:1:1:1.0:NORMAL:0.0:0.0:ALL:5.5:NORMAL:1.0:4.0:4.0:1.0:1.0",
                                        "99999.9:PRINT:オプション・川瀬輝音声再生・開錠しました　　　:0.5:0.15:36:1:1:1:1.0:NORMAL:0.0:0.0:ALL:5.5:NORMAL:1.0:4.0:4.0:1.0:1.0",
                                        "99999.9:PRINT:オプション・エンディング再生・開錠しました　　:0.6:0.15:36:1:1:1:1.0:NORMAL:0.0:0.0:ALL:5.5:NORMAL:1.0:4.0:4.0:1.0:1.0"};


	/// <summary>
	/// Runs before Start, so PlayerPrefs are reset to defaults when they are missing or from
	/// another save version before any other read.
	/// </summary>
	void Awake() {
        DataFileCheck();
        IsQuit = true;
        QuitFlag = true;
	}

	// Use this for initialization
	void Start () {
		// These lookups must finish before the opening starts, because every menu handler below
		// uses these references.
		scriptManegerScroll = ScriptManegerScrollObj.GetComponent<ScriptManegerScroll>();
		audioManegerScript = AudioManegerObj.GetComponent<AudioManeger>();
        OptionMisuzuMotionNumber = 0;
        OptionTeruMotionNumber = 0;
		soundCondition = true;
        OpningSceneInit();
	}

    void Update() {

        //Quitボタン
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape) && IsQuit && QuitFlag) {
            
            // GetKey stays true every frame the key is held. QuitGameBoardIn clears IsQuit, so the
            // board is triggered only once until QuitGameBoardOut runs.
            QuitGameBoardIn();
        }
    }

    //GameQuit
    public void QuitGame() {
    	Application.Quit();
    }
   
   	//GameQuit関係
   	//IN
   	public void QuitGameBoardIn() {
        // Clearing this blocks the Escape key from re-triggering the board while it is open.
        IsQuit = false;
   		audioManegerScript.MenuSelectSE2();
		QuitGameBoardObj.GetComponent<Animator>().SetTrigger("ShioriBoardDown");
   	}
   	//OUT
   	public void QuitGameBoardOut() {
        IsQuit = true;
   		audioManegerScript.MenuSelectSE2();
		QuitGameBoardObj.GetComponent<Animator>().SetTrigger("ShioriBoardUP");
   	}

    //オプションメニューでのモーション再生
    //Misuzu
    public void OptionMisuzuMotionPlay() { 
        audioManegerScript.MenuSelectSE2();
        // The Find helper returns true when the bit is clear, so this plays the motion only when
        // it has been seen. An unseen motion plays SE5 instead.
        if (!OptionMisuzuMotionNumberFind(OptionMisuzuMotionNumber)) {
            // Builds a Live2D model-init command with the selected motion file appended as ".mtn"
            // and hands it to ScriptManegerScroll to run.
            string work = "</LIVE2DMODELINIT:MisuzuV2Live2DMain:1.3:10.0:0:0.0:0.0:"+MisuzuMotionName[OptionMisuzuMotionNumber]+".mtn:true";
            scriptManegerScroll.Live2DInitCommandRun(work);
        }
        else {
            audioManegerScript.MenuSelectSE5();
        }
    }
    //数値変更UP
    public void OptionMisuzuMotionNumberPlus() {
        audioManegerScript.MenuSelectSE3();
        // Wraps forward: with 30 names, index 29 plus one becomes 0.
        OptionMisuzuMotionNumber++;
        if (OptionMisuzuMotionNumber > MisuzuMotionName.Length - 1) {
            OptionMisuzuMotionNumber = 0;
        }
        OptionMisuzuMotionNumberSet();
    }
    //数値変更DonaDonwn
    public void OptionMisuzuMotionNumberMinus() {
        audioManegerScript.MenuSelectSE3();
        OptionMisuzuMotionNumber--;
        // Wraps backward: index 0 minus one becomes 29, the last Misuzu index.
        if (OptionMisuzuMotionNumber < 0) {
            OptionMisuzuMotionNumber = MisuzuMotionName.Length - 1;
        }
        OptionMisuzuMotionNumberSet();
    }

    /// <summary>
    /// Refreshes the label after any index change. It relies on optionMisuzuPLayMotion already
    /// being loaded, which MainTitleOptionBoardInit does.
    /// </summary>
    private void OptionMisuzuMotionNumberSet() {
        optionMisuzuMotionNumberPlusText.text = OptionMisuzuMotionNumber.ToString();
        Color workcol = new Color(0.0f,0.0f,0.0f,1.0f);
        if (OptionMisuzuMotionNumberFind(OptionMisuzuMotionNumber)) {
            workcol = new Color(1.0f,0.0f,0.0f,1.0f);
        }
        optionMisuzuMotionNumberPlusText.color = workcol;
    }

    //存在確認
    private bool OptionMisuzuMotionNumberFind(int number) {
        // Mask for bit number. For example, index 3 gives 8, and the AND below is zero when motion
        // 3 has not been seen.
        int work2 = (int)Mathf.Pow(2, number);
        work2 = optionMisuzuPLayMotion & work2;

        if (work2 == 0) {
            return true;
                   
        }
        else {
            return false;
        }
    }

    //Teru
    public void OptionTeruMotionPlay() { 
        audioManegerScript.MenuSelectSE2();
        // Same rule as the Misuzu player: it plays only a seen motion and sounds SE5 otherwise.
        if (!OptionTeruMotionNumberFind(OptionTeruMotionNumber)) {
            string work = "</LIVE2DMODELINIT:TeruLive2DMain:1.3:10.0:0:0.0:0.0:"+TeruMotionName[OptionTeruMotionNumber]+".mtn:true";
            scriptManegerScroll.Live2DInitCommandRun(work); }
        else {
            audioManegerScript.MenuSelectSE5();
        }
    }
    //数値変更UP
    public void OptionTeruMotionNumberPlus() {
        audioManegerScript.MenuSelectSE3();
        OptionTeruMotionNumber++;
        if (OptionTeruMotionNumber > TeruMotionName.Length - 1) {
            OptionTeruMotionNumber = 0;
        }
        OptionTeruMotionNumberSet();
    }
    //数値変更DonaDonwn
    public void OptionTeruMotionNumberMinus() {
        audioManegerScript.MenuSelectSE3();
        OptionTeruMotionNumber--;
        if (OptionTeruMotionNumber < 0) {
            OptionTeruMotionNumber = TeruMotionName.Length - 1;
        }
        OptionTeruMotionNumberSet();
    }
    /// <summary>
    /// Red label while the selected Teru motion's bit is clear, black once it is set.
    /// </summary>
    private void OptionTeruMotionNumberSet() {
        optionTeruMotionNumberPlusText.text = OptionTeruMotionNumber.ToString();
        Color workcol = new Color(0.0f,0.0f,0.0f,1.0f);
        if (OptionTeruMotionNumberFind(OptionTeruMotionNumber)) {
            workcol = new Color(1.0f,0.0f,0.0f,1.0f);
        }
        optionTeruMotionNumberPlusText.color = workcol;
    }
    //存在確認
    private bool OptionTeruMotionNumberFind(int number) {
        int work2 = (int)Mathf.Pow(2, number);
        work2 = optionTeruPLayMotion & work2;

        if (work2 == 0) {
            return true;
                   
        }
        else {
            return false;
        }
    }


    //モーションが再生された時
    //フラグをたたせてオプションからも再生できるようにする
    public void MotionFlagSet(string name) {
        if ( name.IndexOf("misuzu") >= 0 ) {
            MisuzuMotionFlagSet(name);
        }
        else if (name.IndexOf("teru") >= 0) {
            TeruMotionFlagSet(name);
        }
    }
    //Misuzu
    private void MisuzuMotionFlagSet(string name) {
        // Stays 0 when no entry matches, so an unmatched name marks bit 0.
        int motionNumber = 0;
        //擬似検索
        for (int i = 0;i < MisuzuMotionName.Length;i++) {
            // Names in the list carry no extension, so the incoming name must end in ".mtn" to
            // match.
            if (name == MisuzuMotionName[i] + ".mtn") {
                motionNumber = i;
            }
        }

        // Reloads from PlayerPrefs before OR-ing, so bits saved elsewhere are kept. The in-memory
        // field is also refreshed.
        optionMisuzuPLayMotion = PlayerPrefs.GetInt("OptionMisuzuPLayMotion");
        
        //立ち絵データをUPを検出
        //bit演算で確認
        int work2 = (int)Mathf.Pow(2, motionNumber);
        // OR only ever adds bits; seeing the same motion twice leaves the mask unchanged. For
        // example, index 2 with mask 1 gives 1 | 4 = 5.
        optionMisuzuPLayMotion = optionMisuzuPLayMotion | work2;

        PlayerPrefs.SetInt("OptionMisuzuPLayMotion" , optionMisuzuPLayMotion);  
    }

    //Teru
    private void TeruMotionFlagSet(string name) {
        int motionNumber = 0;
        //擬似検索
        for (int i = 0;i < TeruMotionName.Length;i++) {
            if (name == TeruMotionName[i] + ".mtn") {
                motionNumber = i;
            }
        }

        optionTeruPLayMotion = PlayerPrefs.GetInt("OptionTeruPLayMotion");
        
        //立ち絵データをUPを検出
        //bit演算で確認
        int work2 = (int)Mathf.Pow(2, motionNumber);
        optionTeruPLayMotion = optionTeruPLayMotion | work2;

        PlayerPrefs.SetInt("OptionTeruPLayMotion" , optionTeruPLayMotion);  
    }



    //OptionEnding再生シーンを生成
    public void OptionEndingPlayNumberPlus() {
        audioManegerScript.MenuSelectSE3();
        OptionPlayEndingNumber++;
        if (OptionPlayEndingNumber > EndingName.Length - 1) {
            OptionPlayEndingNumber = 0;
        }
        OptionPlayEndingNumberSet();
    }
    /// <summary>
    /// Wraps index 0 back to 9, the last ending.
    /// </summary>
    public void OptionEndingPlayNumberMinus() {
        audioManegerScript.MenuSelectSE3();
        OptionPlayEndingNumber--;
        if (OptionPlayEndingNumber < 0) {
            OptionPlayEndingNumber = EndingName.Length - 1;
        }
        OptionPlayEndingNumberSet();
    }
    /// <summary>
    /// Red label while the selected ending is unseen, black once its bit is set.
    /// </summary>
    private void OptionPlayEndingNumberSet() {
        optionEndingNumberPlusText.text = OptionPlayEndingNumber.ToString();
        Color workcol = new Color(0.0f,0.0f,0.0f,1.0f);
        if (OptionPlayEndingNumberFind(OptionPlayEndingNumber)) {
            workcol = new Color(1.0f,0.0f,0.0f,1.0f);
        }
        optionEndingNumberPlusText.color = workcol;
    }

    //存在確認
    private bool OptionPlayEndingNumberFind(int number) {
        int work2 = (int)Mathf.Pow(2, number);
        work2 = optionPLayEnding & work2;

        if (work2 == 0) {
            return true;
                   
        }
        else {
            return false;
        }
    }

    //Endingが開始されたことをStartScriptから受信
    public void EndingPlayFlagSet(int num) {
        // Reset on each call so unLockChk lists only unlocks from this ending.
        unLockChk = 0;
        optionPLayEnding = PlayerPrefs.GetInt("OptionPLayEnding");

        int work2 = (int)Mathf.Pow(2, num);

        // OptionUnlockFlagEnding holds the count of distinct endings seen. OptionUnlockEnding
        // replaces it with 99, which also reads as unlocked.
        int work = PlayerPrefs.GetInt("OptionUnlockFlagEnding");
        int ChkDigit = optionPLayEnding & work2;
        // Only a first sighting raises the count. Reaching exactly 3 sets bit 4, so the
        // ending-replay notice is raised once. For example, the third new ending takes the count
        // from 2 to 3.
        if (ChkDigit == 0) {
            //新しいエンドを見た時の処理
            work++;
            if (work == 3) {
                unLockChk = unLockChk | 4;
            }
            Debug.Log("違うエンド見たよ！" + work);
        }
        PlayerPrefs.SetInt("OptionUnlockFlagEnding" , work);

        
        // The ending bit is set after the check above, so the check sees the state from before
        // this ending.
        optionPLayEnding = optionPLayEnding | work2;

        PlayerPrefs.SetInt("OptionPLayEnding" , optionPLayEnding);


        // Mask 0x1f covers endings 0 to 4. Any of them unlocks the Misuzu option the first time,
        // while its flag is still 0.
        ChkDigit = optionPLayEnding & 0x1f;
        if (ChkDigit != 0) {
            //みすずルート何か一つ開放した
            int ChkDigit2 = PlayerPrefs.GetInt("OptionUnlockFlagMisuzu");
            if (ChkDigit2 == 0) {
                //まだだったらここで解放
                unLockChk = unLockChk | 1;
                // Writes 99 to the flag, so later endings in this range no longer set bit 1.
                OptionUnlockMisuzu();
            }
        }

        // Mask 0x3e0 covers endings 5 to 9, the Teru-named entries in EndingName.
        ChkDigit = optionPLayEnding & 0x3e0;
        if (ChkDigit != 0) {
            //teruルート何か一つ開放した
            int ChkDigit2 = PlayerPrefs.GetInt("OptionUnlockFlagTeru");
            if (ChkDigit2 == 0) {
                //まだだったらここで解放
                unLockChk = unLockChk | 2;
                OptionUnlockTeru();
            }
        }
    }

    /// <summary>
    /// Queues one print line for each unlock bit from the last EndingPlayFlagSet and returns the
    /// bits so the caller knows whether anything unlocked. unLockChk is not cleared here, so a
    /// second call queues the same lines again.
    /// </summary>
    public int unlockPrintQueSet() {
        if (unLockChk != 0) {
            //開錠したアレバ
            int ckback;
            ckback = unLockChk & 0x1;
            if (ckback != 0) {fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().PrintQueSet(unlockStr[0]);}
            ckback = unLockChk & 0x2;
            if (ckback != 0) {fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().PrintQueSet(unlockStr[1]);}
            ckback = unLockChk & 0x4;
            if (ckback != 0) {fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().PrintQueSet(unlockStr[2]);}
        }

        return unLockChk;
    }


    //EndingPlay
    public void EndingScenePlayStartButtonPush() {
        audioManegerScript.MenuSelectSE2();
        // Only endings already seen can be replayed from the option board; others play SE5.
        if (!OptionPlayEndingNumberFind(OptionPlayEndingNumber)) {
            EndingScenePlayStart(EndingName[OptionPlayEndingNumber]);
        }
        else {
            //SE
            audioManegerScript.MenuSelectSE5();
        }
    }

    /// <summary>
    /// Closes the option menu before starting the ending replay. Unlike EndingSceneInit, it calls
    /// EndingInitOption.
    /// </summary>
    public void EndingScenePlayStart(string endScene) {
		OptionBoardMainTitle.GetComponent<Animator>().SetTrigger("OptionMenuOff");
        //シーン終了
        scriptManegerScroll.FadeIn(0.5f);

        AudioManegerObj.GetComponent<AudioManeger>().SE_FadeIn(0.5f);
        AudioManegerObj.GetComponent<AudioManeger>().SE_FadeIn2(0.5f);
		MainTitleImage.SetActive(false);
        textFixWindow.SetActive(true);
        // Opaque black behind the ending text.
        Color workColor = new Color(0.0f,0.0f,0.0f,1.0f);
		textFixWindow.GetComponent<Image>().color = workColor;
        fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().FixWindowClear();
        fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().EndingInitOption(endScene);

    }


	/// <summary>
	/// Ending path from regular play. It skips closing the option menu and calls EndingInit instead
	/// of EndingInitOption.
	/// </summary>
	public void EndingSceneInit(string scene) {
		//シーン終了
		scriptManegerScroll.FadeIn(0.5f);

		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeIn(0.5f);
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeIn2(0.5f);
		MainTitleImage.SetActive(false);
		textFixWindow.SetActive(true);
		Color workColor = new Color(0.0f,0.0f,0.0f,1.0f);
		textFixWindow.GetComponent<Image>().color = workColor;
		fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().FixWindowClear();
		fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().EndingInit(scene);
	}

	/// <summary>
	/// Runs from Start. It plays the BGMSummerSky track on a white window with the title hidden,
	/// then starts the "Optext" script after OpeningInit.
	/// </summary>
	public void OpningSceneInit() {
		//シーン終了
		scriptManegerScroll.FadeIn(0.5f);
		AudioManegerObj.GetComponent<AudioManeger>().AudioDataLoad("BGMSummerSky",3);

		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeIn(0.5f);
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeIn2(0.5f);
		textFixWindow.SetActive(true);
		Color workColor = new Color(1.0f,1.0f,1.0f,1.0f);
		textFixWindow.GetComponent<Image>().color = workColor;
		MainTitleImage.SetActive(false);

		fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().OpeningInit();
		fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().FixWindowScriptInit("Optext");
	}

	/// <summary>
	/// Restores the opening look (white window, title hidden) without restarting the music or the
	/// script.
	/// </summary>
	public void OpeningBackInit() {
		textFixWindow.SetActive(true);
		Color workColor = new Color(1.0f,1.0f,1.0f,1.0f);
		textFixWindow.GetComponent<Image>().color = workColor;
		MainTitleImage.SetActive(false);
	}

	public void Maintitleinit() {
		StartCoroutine(MainTitleStart());
	}

	/// <summary>
	/// Waits for the black fade to finish before revealing the title. The window's alpha goes to 0
	/// while its tint is kept, then the "MainTitle" script starts.
	/// </summary>
	private IEnumerator MainTitleStart() {
        yield return StartCoroutine(FadeOut(0.5f));
        scriptManegerScroll.FadeIn(0.4f);
        MainTitleImage.SetActive(true);
        // Color is a struct, so the copy must be written back to take effect.
        Color workcolor = textFixWindow.GetComponent<Image>().color;
        workcolor.a = 0.0f;
        textFixWindow.GetComponent<Image>().color = workcolor;


        fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().FixWindowScriptInit("MainTitle");

    }


	
    //WebGLの音を再生するかどうかのフラグになる
    public void WebGLSoundCondition() {
    	soundCondition = !soundCondition;
    	Debug.Log(soundCondition);
    }
    
	public void MainTitileON() {
		MainTitleImage.SetActive(true);
	}
	private void MainTitileOFF() {
		MainTitleImage.SetActive(false);
	}

	/// <summary>
	/// Disables every Button tagged ChoiceButton, so title buttons can't be pressed again while a
	/// board animates in.
	/// </summary>
	private void MainTitleButtonOff() {
        GameObject[] GameObjects = GameObject.FindGameObjectsWithTag ("ChoiceButton");
 
        foreach (GameObject obj in GameObjects) {
            obj.GetComponent<Button>().enabled = false;
        }
	}

	private void MainTitleButtonOn() {
        GameObject[] GameObjects = GameObject.FindGameObjectsWithTag ("ChoiceButton");
 
        foreach (GameObject obj in GameObjects) {
            obj.GetComponent<Button>().enabled = true;
        }
	}

	/// <summary>
	/// Syncs the option board with PlayerPrefs. Voice locks show while their flag is 0; the ending
	/// lock shows while the count is under 3. After loading the masks it refreshes all three
	/// labels.
	/// </summary>
	public void MainTitleOptionBoardInit() {

        optionUnlockFlagMisuzu = false;
        int work = PlayerPrefs.GetInt("OptionUnlockFlagMisuzu");
        if (work == 0) {
            optionUnlockFlagMisuzu = true;
        }
        optionUnlockMisuzu.SetActive(optionUnlockFlagMisuzu);


        optionUnlockFlagTeru = false;
        work = PlayerPrefs.GetInt("OptionUnlockFlagTeru");
        if (work == 0) {
            optionUnlockFlagTeru = true;
        }
        optionUnlockTeru.SetActive(optionUnlockFlagTeru);


        optionUnlockFlagEnding = false;
        work = PlayerPrefs.GetInt("OptionUnlockFlagEnding");
        // Both a count of 3 or more and the 99 written by OptionUnlockEnding read as unlocked.
        if (work < 3) {
            optionUnlockFlagEnding = true;
        }
        optionUnlockEnding.SetActive(optionUnlockFlagEnding);


        optionMisuzuPLayMotion = PlayerPrefs.GetInt("OptionMisuzuPLayMotion");
        optionTeruPLayMotion = PlayerPrefs.GetInt("OptionTeruPLayMotion");
        optionPLayEnding = PlayerPrefs.GetInt("OptionPLayEnding");

        OptionMisuzuMotionNumberSet();
        OptionTeruMotionNumberSet();
        OptionPlayEndingNumberSet();
	}

	//オプション関係
	public void MainTitleOptionButtonPush() {
		// Buttons are disabled first; the coroutine turns them back on after the board's 0.5
		// second slide.
		MainTitleButtonOff();
		StartCoroutine(MainTitleOptionButtonPushRtn());
	}
	
	private IEnumerator MainTitleOptionButtonPushRtn() {
		audioManegerScript.MenuSelectSE();
		// Pauses the title script and fades out the BGM and sound effects while the option board
		// is open. MainTitleOptionExitButtonPush restarts both.
		fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().FixWindowScriptStop();
        MainTitleOptionBoardInit();
        
		AudioManegerObj.GetComponent<AudioManeger>().BGM_FadeOut(0.5f);
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeOut(0.4f);
        AudioManegerObj.GetComponent<AudioManeger>().BGMstop(0.5f);
        audioManegerScript.SEplayTime(0.7f);


		OptionBoardMainTitle.GetComponent<Animator>().SetTrigger("OptionMenuOn");
        yield return new WaitForSeconds(0.5f);
        MainTitleButtonOn();
	}

	//オプション関係
	public void MainTitleOptionExitButtonPush() {
		AudioManegerObj.GetComponent<AudioManeger>().BGMstart();
		AudioManegerObj.GetComponent<AudioManeger>().BGM_FadeIn(0.5f);
		audioManegerScript.MenuSelectSE2();
		fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().FixWindowScriptStart();
		OptionBoardMainTitle.GetComponent<Animator>().SetTrigger("OptionMenuOff");
	}

	public void SaveDataInitBoardPush() {
		audioManegerScript.MenuSelectSE2();
		saveDataInitBoard.GetComponent<Animator>().SetTrigger("ShioriBoardDown");
	}
	public void SaveDataInitBoardExitPush() {
		audioManegerScript.MenuSelectSE2();
		saveDataInitBoard.GetComponent<Animator>().SetTrigger("ShioriBoardUP");
	}
	/// <summary>
	/// After the wipe, ScriptManegerScroll and this board reload their state, so the shown values
	/// match the reset PlayerPrefs.
	/// </summary>
	public void SaveDataInitBoardYesPush() {
		SaveDataInit();
		scriptManegerScroll.OptionBoardParameterInit();
		MainTitleOptionBoardInit();
		saveDataInitBoard.GetComponent<Animator>().SetTrigger("ShioriBoardUP");
		audioManegerScript.MenuSelectSE2();
	}
	public void GameExitBoardButtonPush() {
		audioManegerScript.MenuSelectSE2();
		gameExitBoard.GetComponent<Animator>().SetTrigger("ShioriBoardDown");
	}
	public void GameExitBoardExitPush() {
		audioManegerScript.MenuSelectSE2();
		gameExitBoard.GetComponent<Animator>().SetTrigger("ShioriBoardUP");
	}
	public void GameExitBoardYesPush() {
		audioManegerScript.MenuSelectSE2();
		gameExitBoard.GetComponent<Animator>().SetTrigger("ShioriBoardUP");
		// The yes button only closes this board and hands the exit to
		// ScriptManegerScroll.OptionNoSaveExitPush.
		scriptManegerScroll.OptionNoSaveExitPush();
	}

	//チュートリアル遊び方
	public void TutorialButtonPush() {
		StartCoroutine(TutorialStart());
	}

	/// <summary>
	/// The music fades over 1 second, stops at 1.2 seconds and is fully stopped after the 1.5
	/// second black fade. The tutorial then starts with the text window hidden.
	/// </summary>
	private IEnumerator TutorialStart() {
		audioManegerScript.MenuSelectSE();
        AudioManegerObj.GetComponent<AudioManeger>().BGM_FadeOut(1.0f);
        AudioManegerObj.GetComponent<AudioManeger>().BGMstop(1.2f);
        yield return StartCoroutine(FadeOut(1.5f));
        AudioManegerObj.GetComponent<AudioManeger>().BGMperfectStop();
        fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().FixWindowClear();
		textFixWindow.SetActive(false);
		scriptManegerScroll.TutorialPlay();
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeIn(0.3f);
		AudioManegerObj.GetComponent<AudioManeger>().SE_FadeIn2(0.3f);
	}



    //ゲームスタート
    public void GameStartButtonPush() {
        StartCoroutine(GameStart());
    }

    /// <summary>
    /// Same fade-out as the tutorial, but the BGM is left to BGMstop, and a new game starts with
    /// GamePlayFirstStart.
    /// </summary>
    private IEnumerator GameStart() {
        audioManegerScript.MenuSelectSE();
        AudioManegerObj.GetComponent<AudioManeger>().BGM_FadeOut(1.0f);
        AudioManegerObj.GetComponent<AudioManeger>().BGMstop(1.2f);
        yield return StartCoroutine(FadeOut(1.5f));
        fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().FixWindowClear();
        textFixWindow.SetActive(false);
        scriptManegerScroll.GamePlayFirstStart();
    }

	//コンテニュー
	public void ContinueButtonPush() {
		MainTitleButtonOff();
		StartCoroutine(ContinueButtonPushRtn());
	}
	
	/// <summary>
	/// Loads the three save slots into the continue board. Each slot string splits on commas: field
	/// 0 is the caption and field 1 is the Resources path of the thumbnail sprite. Reset slots hold
	/// a placeholder caption and the sprite name whiteblank.
	/// </summary>
	private IEnumerator ContinueButtonPushRtn() {
		audioManegerScript.MenuSelectSE();
		fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().FixWindowScriptStop();
		AudioManegerObj.GetComponent<AudioManeger>().BGMstop(0.3f);
		AudioManegerObj.GetComponent<AudioManeger>().BGM_FadeOut(0.3f);
		//セーブデータからムービーを開いて再開
		string work = PlayerPrefs.GetString("Shiori000");
		string[] dataW = work.Split(',');
		//動的サムネイルの値取得
		Sprite thum = Resources.Load<Sprite>(dataW[1]);
		optionShioriThum1.sprite = thum;
		//動的テキスト
		optionShioriText1.text = dataW[0];

		work = PlayerPrefs.GetString("Shiori001");
		dataW = work.Split(',');
		//動的サムネイルの値取得
		thum = Resources.Load<Sprite>(dataW[1]);
		optionShioriThum2.sprite = thum;
		//動的テキスト
		optionShioriText2.text = dataW[0];

		work = PlayerPrefs.GetString("Shiori002");
		dataW = work.Split(',');
		//動的サムネイルの値取得
		thum = Resources.Load<Sprite>(dataW[1]);
		optionShioriThum3.sprite = thum;
		//動的テキスト
		optionShioriText3.text = dataW[0];

		ShioriStartBoardObj.GetComponent<Animator>().SetTrigger("ShioriStartIN");
        yield return new WaitForSeconds(0.5f);
        MainTitleButtonOn();
	}

	/// <summary>
	/// Backs out of the continue board and restarts the BGM and the title script that
	/// ContinueButtonPushRtn paused.
	/// </summary>
	public void ContinueMenuOutPush() {
		AudioManegerObj.GetComponent<AudioManeger>().BGMstart();
		AudioManegerObj.GetComponent<AudioManeger>().BGM_FadeIn(0.5f);
		ShioriStartBoardObj.GetComponent<Animator>().SetTrigger("ShioriStartOUT");
		fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().FixWindowScriptStart();
    }

    //個別読み込み
    public void ContinueButton01() {
    	audioManegerScript.MenuSelectSE2();
		ShioriStartBoardObj.GetComponent<Animator>().SetTrigger("ShioriStartOUT");
    	StartCoroutine(ContinueGameStart(0));
    }
    public void ContinueButton02() {
    	audioManegerScript.MenuSelectSE2();
    	ShioriStartBoardObj.GetComponent<Animator>().SetTrigger("ShioriStartOUT");
    	StartCoroutine(ContinueGameStart(1));
    }
    public void ContinueButton03() {
    	audioManegerScript.MenuSelectSE2();
    	ShioriStartBoardObj.GetComponent<Animator>().SetTrigger("ShioriStartOUT");
    	StartCoroutine(ContinueGameStart(2));
    }

    /// <summary>
    /// Fades to black, hides the title and clears the window before ScriptManegerScroll resumes the
    /// chosen slot.
    /// </summary>
    private IEnumerator ContinueGameStart(int shioriNo) {
        AudioManegerObj.GetComponent<AudioManeger>().BGM_FadeOut(0.5f);
        yield return StartCoroutine(FadeOut(0.5f));
        MainTitileOFF();
        fixWindowScriptManeger.GetComponent<FixWindowScriptManeger>().FixWindowClear();
        scriptManegerScroll.GamePlayContinueStart(shioriNo);
    }





    

    //データ更新を行う
    //データの取得
    private void DataFileCheck() {
        // GetString returns an empty string for a missing key. That differs from the expected
        // version string, so a first run and a version change both reset all data.
        string version = PlayerPrefs.GetString("SaveFileVersion");
        if ( version == null || version != "2016/05/30/12:57") {
            Debug.Log("ファイルがないよー! or バージョン更新だよー");
            SaveDataInit();
        }

    }

    
    //セーブデータの初期化
    public void SaveDataInit() {
        
        //versoin
        PlayerPrefs.SetString("SaveFileVersion","2016/05/30/12:57");
        //しおり
        PlayerPrefs.SetString("Shiori000","なし,whiteblank");
        PlayerPrefs.SetString("Shiori001","なし,whiteblank");
        PlayerPrefs.SetString("Shiori002","なし,whiteblank");
        
        //文字サイズ
        PlayerPrefs.SetFloat("OptionFontSize",2.0f);
        //１行の行数
        PlayerPrefs.SetFloat("OptionLineSize",1.0f);
        //文字の速度
        PlayerPrefs.SetFloat("OptionCharacterSize",1.0f);
        //操作ボタン
        PlayerPrefs.SetInt("OptionControllButton",0);
        //背景
        PlayerPrefs.SetInt("OptionBackImage",0);
        //SE
        PlayerPrefs.SetFloat("OptionVolumeSE",0.5f);
        //BGM
        PlayerPrefs.SetFloat("OptionVolumeBGM",0.5f);

        //クリアで開放されるオプションフラグ
        PlayerPrefs.SetInt("OptionUnlockFlagMisuzu",0);
        PlayerPrefs.SetInt("OptionUnlockFlagTeru",0);
        PlayerPrefs.SetInt("OptionUnlockFlagEnding",0);

        //取得ボーナスムービー
        PlayerPrefs.SetInt("OptionMisuzuPLayMotion",0);
        PlayerPrefs.SetInt("OptionTeruPLayMotion",0);
        //取得Ending
        PlayerPrefs.SetInt("OptionPLayEnding",0);

        PlayerPrefs.SetInt("SpecialCoin",0);

	}

	/// <summary>
	/// Saves a slot as "title,background," plus each choice number followed by a comma. For
	/// example, choices 1 and 0 give "T,B,1,0,". The key "Shiori00" plus shioriNo matches the keys
	/// read in ContinueButtonPushRtn only for slots 0 to 9.
	/// </summary>
	public void ShioriDataSave(int shioriNo,string sceneTitle,string backname,List<int> choiceNo) {
		string saveData = sceneTitle + "," + backname + ",";
        int work = 0;
        for (;work<choiceNo.Count;work++) {
            saveData = saveData + choiceNo[work].ToString() + ",";
        }
		Debug.Log("save Data " + saveData);
		PlayerPrefs.SetString("Shiori00"+shioriNo.ToString(),saveData);             
	}

    //クリアごとに解放
    //Misuzu
    public void OptionUnlockMisuzu() {
        PlayerPrefs.SetInt("OptionUnlockFlagMisuzu",99);
    }
    //Teru
    public void OptionUnlockTeru() {
        PlayerPrefs.SetInt("OptionUnlockFlagTeru",99);
    }
    //Ending
    public void OptionUnlockEnding() {
        // The value 99 is at least 3, so the ending lock cover hides.
        PlayerPrefs.SetInt("OptionUnlockFlagEnding",99);
    }

	private IEnumerator FadeOut(float interval){
        yield return StartCoroutine(SceneOut(interval));
    }
    /// <summary>
    /// Fades a black overlay from clear to opaque over interval seconds, one step per frame, then
    /// destroys it. With interval 0.5 at 60 frames per second, the alpha rises about 0.033 each
    /// frame.
    /// </summary>
    private IEnumerator SceneOut(float interval){
        float time = 0;
        RawImage raw = SetFadeObject();
 
        while (time <= interval){
            raw.color = new Color(0f, 0f, 0f, Mathf.Lerp(0f, 1f, time / interval));
 
            time += Time.deltaTime;
            yield return 0;
        }
        Destroy(raw.gameObject);

    }
    /// <summary>
    /// Creates a full-screen overlay under the root object named Canvas. Stretching the anchors
    /// from 0,0 to 1,1 with no offset makes it cover the whole parent.
    /// </summary>
    private RawImage SetFadeObject(){
        black = new GameObject();
        black.name = "FadeObject";
        black.transform.SetParent(GameObject.Find("/Canvas").transform);
        RectTransform rect = black.AddComponent<RectTransform>();
        rect.anchorMax = new Vector2(1f, 1f);
        rect.anchorMin = new Vector2(0f, 0f);
        rect.anchoredPosition = new Vector2(0f, 0f);
        return black.AddComponent<RawImage>();
    }


}
