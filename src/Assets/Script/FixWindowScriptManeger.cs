/*
 * Plays scripted text files for the opening, title and ending screens: each line of a Resources
 * text asset is read in turn, and its command either draws, spawns, plays audio or changes mode.
 * Update counts down nextCommandGetCounter and calls CommandGet to take the head line of
 * scriptAllText. The line's first field sets the wait before the next line. PRINT lines are queued
 * as PrintQue entries, and PrintCommandRtn reveals them one character at a time as
 * FixWindowTextCharacterPrefab instances in a top-to-bottom column. nowMode, changed by the script
 * and by the touch and skip buttons, decides what those buttons do and whether GameMaster.QuitFlag
 * is set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class FixWindowScriptManeger : MonoBehaviour {
    /// <summary>
    /// Every script line is split on this ASCII colon, so no field, including the PRINT text, can
    /// contain one; the full-width colon in turnCheckChar is a different character.
    /// </summary>
    private const char SeparateParameters = ':';
    /// <summary>
    /// A printed character found in this set is rotated 270 degrees, so these dashes, brackets,
    /// ellipses and similar marks turn to follow the vertical column.
    /// </summary>
    private string turnCheckChar = "ー－―─「」『』（）＜＞［］｟｠｛｝〔〕〘〙〈〉《》【】〖〗＝…〜：";
    /// <summary>
    /// These punctuation marks are shifted right by 0.55 and up by 0.53 of the font size when
    /// printed.
    /// </summary>
    private string kutoutenChar = "、。";
    /// <summary>
    /// Small kana are shifted right by 0.1 and up by 0.2 of the font size when printed.
    /// </summary>
    private string shouKanaChar = "ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ";
    private GameObject canvasWork;
    public GameObject textWindow;
    public GameObject scriptManegerScrollObj;
    public GameObject AudioManegerObj;
    public GameObject fixWindowTextCharacterPrefab;
    public GameObject oPEDspriteImagePrefab;
    public GameObject skipButton;
    public GameObject touchCheckButtonObj;
    public GameObject gameMaster;
    public GameObject moveAdManegerObj;

    /// <summary>
    /// Field 2 of a SPRITEIMAGE line indexes this array, so the index must be below its length.
    /// </summary>
    public Sprite[] OPEDimageSprite = new Sprite[19];

    /// <summary>
    /// One PRINT line being revealed: the raw command, the Time.time it was queued, and the index
    /// of the next character to draw.
    /// </summary>
    private struct PrintQue {
        public string printCommand;
        public float printStartTime;
        public int printCharaCount;

        public PrintQue(string printCommand, float printStartTime, int printCharaCount) {
            this.printCommand = printCommand;
            this.printStartTime = printStartTime;
            this.printCharaCount = printCharaCount;
        }
    }

    /// <summary>
    /// Several PRINT lines can reveal at once; PrintCommandRtn advances every entry on each call
    /// and drops an entry once its last character is drawn.
    /// </summary>
    List<PrintQue> printQueArray = new List<PrintQue>();


    /// <summary>
    /// Seconds left before the next script line is read; each line overwrites it with its own field
    /// 0.
    /// </summary>
    float nextCommandGetCounter;
    /// <summary>
    /// Width and height of the current text window, taken by WindowObjectChange; every normalized
    /// script coordinate is scaled by these.
    /// </summary>
    float screenWidth;
    float screenHeight;  
    /// <summary>
    /// Remaining lines of the loaded script; only index 0 is ever read, and a handled line is
    /// removed from the front.
    /// </summary>
    List<string> scriptAllText = new List<string>();
    bool skipButtonFlag;
    /// <summary>
    /// Mode values used here are 0 and 99 from the init methods, 33 after the opening is cancelled,
    /// and 123456 after a touch in mode 33.
    /// </summary>
    int nowMode;

    bool scriptFlag;
    /// <summary>
    /// Picks the branch taken by OpeningWait once an ending finishes or is skipped.
    /// </summary>
    bool endingInitOption;

    void Awake() {
        canvasWork = GameObject.Find("Canvas");
        textWindow = GameObject.Find("TextWindow");   
    }

    /// <summary>
    /// OpeningInit only resets state; no script line is read until FixWindowScriptInit loads one
    /// and sets scriptFlag.
    /// </summary>
    void Start() {
        OpeningInit();
        endingInitOption = false;
        WindowObjectChange(textWindow);
    }
    
    /// <summary>
    /// While scriptFlag is set, the counter runs down and then the print queue is advanced on every
    /// frame, so queued characters keep appearing between script lines.
    /// </summary>
    void Update() {
        if (scriptFlag) {
            nextCommandGetCounter -= Time.deltaTime;
            if (nextCommandGetCounter - Time.deltaTime < 0) {
                CommandGet();
            }
            PrintCommandRtn();
        
        }
        // QuitFlag is cleared only in modes 0 and 99 and set in every other mode.
        if ( nowMode != 0 && nowMode != 99) { 
            gameMaster.GetComponent<GameMaster>().QuitFlag = true;
        } else {
            gameMaster.GetComponent<GameMaster>().QuitFlag = false; }
    }

    public void FixWindowScriptStop() {
        scriptFlag = false;
    }

    public void FixWindowScriptStart() {
        scriptFlag = true;
    }

    /// <summary>
    /// Clearing the queue and pushing the counter far out keeps CommandGet from firing, so only
    /// PrintCommandRtn works on whatever is queued afterwards.
    /// </summary>
    public void FixWindowContinueDummySet() {
        printQueArray.Clear();
        nextCommandGetCounter = 99999;
    }

    /// <summary>
    /// Later placements use the new window's size and parent to it; elements already drawn are not
    /// moved.
    /// </summary>
    public void WindowObjectChange(GameObject windowObj) {
        textWindow = windowObj;
        Rect textWindowRect = windowObj.GetComponent<RectTransform>().rect;
        screenWidth = textWindowRect.width;
        screenHeight = textWindowRect.height;
    }


    /// <summary>
    /// Sets mode 0 and shows the touch button with the skip button hidden, so the first touch
    /// reveals skip. It neither loads a script nor sets scriptFlag.
    /// </summary>
    public void OpeningInit() {
        touchCheckButtonObj.SetActive(true);
        skipButton.SetActive(false);
        skipButtonFlag = false;
        nowMode = 0;
        nextCommandGetCounter = 0.5f;
        printQueArray.Clear();
    }

    /// <summary>
    /// Unlike EndingInitOption, clears endingInitOption, so when this ending ends OpeningWait goes
    /// back to the opening scene rather than the title options.
    /// </summary>
    public void EndingInit(string scene) {
        nowMode = 99;
        skipButtonFlag = false;
        endingInitOption = false;
        FixWindowScriptInit(scene);
    }

    public void EndingInitOption(string scene) {
        nowMode = 99;
        skipButtonFlag = false;
        endingInitOption = true;
        FixWindowScriptInit(scene);
    }


    /// <summary>
    /// In modes 0 and 99 a touch toggles the skip button. In mode 33 it hides the touch button,
    /// moves to mode 123456 so it can't trigger again, and loads the "MainTitleSkip" script at once
    /// with a zero counter.
    /// </summary>
    public void TouchCheckButton() {
        switch (nowMode) {
            case 0:
                skipButtonFlag = !skipButtonFlag;
                skipButton.SetActive(skipButtonFlag);
                break;
            case 33:
                touchCheckButtonObj.SetActive(false);
                nowMode = 123456;             
                nextCommandGetCounter = 0f;
                MainTitleCancel();
                break;
            case 99://ここでのスキップ 
                skipButtonFlag = !skipButtonFlag;
                skipButton.SetActive(skipButtonFlag);
                break;
           
        }
    }

    /// <summary>
    /// In the opening this jumps straight to the title; in an ending it runs the same OpeningWait
    /// path as ENDENDING.
    /// </summary>
    public void OPSkipButton() {
        switch (nowMode) {
            case 0:
                OpeningCancel();
                touchCheckButtonObj.SetActive(false);
                skipButton.SetActive(false); 
                break;
            case 99:
                //ここではENDING
                skipButton.SetActive(false);
                StartCoroutine(OpeningWait());
                break;
        }
    }

    /// <summary>
    /// Mode 33 must be set here so the next touch runs the title skip in TouchCheckButton.
    /// </summary>
    void OpeningCancel() {
        nowMode = 33;
        FixWindowClear();   
        gameMaster.GetComponent<GameMaster>().Maintitleinit();
    }

    void MainTitleCancel() {
        FixWindowClear();       
        FixWindowScriptInit("MainTitleSkip");
    }


    /// <summary>
    /// Destroys every child of the window except the one named "MainTitleImage", plus all objects
    /// tagged Live2D or ObjFlag, and stops voice. It also stops the script and empties the queue,
    /// so a caller must set scriptFlag again before anything else plays.
    /// </summary>
    public void FixWindowClear() {
        foreach (Transform child in textWindow.transform) {
            if (child.transform.name != "MainTitleImage") {
                Destroy(child.gameObject);
            }
        }

        //Live2Dをクリア
        GameObject[] live2dObj = GameObject.FindGameObjectsWithTag("Live2D");
        foreach (GameObject o in live2dObj) {
            Destroy(o);
        }
        GameObject[] ObjFlagObj = GameObject.FindGameObjectsWithTag("ObjFlag");
        foreach (GameObject o in ObjFlagObj) {
            Destroy(o);
        }
        AudioManegerObj.GetComponent<AudioManeger>().VoiceStop();
        scriptFlag = false;
        printQueArray.Clear();
        nextCommandGetCounter = 0.2f;

    }

    /// <summary>
    /// Replaces the whole script list and sets the window image to full opacity.
    /// nextCommandGetCounter is left as it is, so the first line waits for whatever value the
    /// caller left there.
    /// </summary>
    public void FixWindowScriptInit(string fileName) {
        scriptFlag = true;
        touchCheckButtonObj.SetActive(true);
        var windowColor = textWindow.GetComponent<Image>().color;
        windowColor.a = 1;
        textWindow.GetComponent<Image>().color = windowColor;
        //ノベル部のTextAssetの読み込み
        TextAsset textAsset = Resources.Load("Text/" + fileName) as TextAsset;
        string[] commandScript = textAsset.text.Split('\n');
        scriptAllText = new List<string>(commandScript);
    }
    /// <summary>
    /// Handles at most one line per call. Each case removes the head line itself; a command with no
    /// matching case stays at the head and is read again.
    /// </summary>
    void CommandGet() {
        if (scriptAllText.Count != 0) {
            string[] scriptOneLine = scriptAllText[0].Split(SeparateParameters);

            //一行ずつは待機時間・コマンド・値で記載し:で区切って記載する。

            nextCommandGetCounter = float.Parse(scriptOneLine[0], CultureInfo.InvariantCulture);

            switch (scriptOneLine[1]) {
                case "PRINT":
                    //PRINTで表示コマンド
                    PrintQueSet(scriptAllText[0]);
                    scriptAllText.RemoveAt(0);
                    break;
                case "LIVE2DMODELINIT":
                    //live2Dモデルの生成
                    string characterSelect = scriptAllText[0].Remove(0, 4);         
                    scriptManegerScrollObj.GetComponent<ScriptManegerScroll>().Live2DInitCommandRunOPED(characterSelect);
                    scriptAllText.RemoveAt(0);
                    break;
                case "SPRITEIMAGE":
                    //SpriteImage表示
                    OPEDspriteImageSet(scriptAllText[0]);
                    scriptAllText.RemoveAt(0);
                    break;
                case "BUTTONOBJECTINSTANTILATE":
                    //ボタンオブジェクトの生成+リンク先設定
                    OPEDbuttonSet(scriptAllText[0]);
                    scriptAllText.RemoveAt(0);
                    break;
                case "OBJECTINSTANTILATE":
                    OPEDprefabObjectSet(scriptAllText[0]);
                    scriptAllText.RemoveAt(0);
                    break;
                case "BGMPLAY":
                    //BGMの再生フェードイン指定有り
                    AudioManegerObj.GetComponent<AudioManeger>().AudioDataLoad(scriptOneLine[2], 0);
                    scriptAllText.RemoveAt(0);
                    break;

                // Hides both buttons and hands off to OpeningCancel, which sets mode 33 and starts
                // the title through GameMaster.
                case "ENDOP":                    //次にオープニングが見れることはない
                    nowMode = 33;
                    touchCheckButtonObj.SetActive(false);
                    skipButton.SetActive(false);
                    OpeningCancel();
                    scriptAllText.RemoveAt(0);
                    break;
                case "ENDMAINTITLE":
                    touchCheckButtonObj.SetActive(false);
                    scriptAllText.RemoveAt(0);
                    break;

                // The line is not removed here; FixWindowClear clears scriptFlag, so CommandGet is
                // not called again until the script is restarted.
                case "OPENINGLOOP":
                    FixWindowClear();
                    OpeningInit();
                    gameMaster.GetComponent<GameMaster>().OpningSceneInit();
                    break;
                    
                // As with OPENINGLOOP the line stays and the script stops; the 0.7 second wait in
                // OpeningWait matches this fade-out.
                case "ENDENDING":
                    //Ending終了のコマンド
                    FixWindowClear();
                    AudioManegerObj.GetComponent<AudioManeger>().BGM_FadeOut(0.7f);
                    StartCoroutine(OpeningWait());
                    break;

            }
        }
    }
    /// <summary>
    /// Waits 0.7 seconds, then either returns to the title with its option panel open or shows any
    /// queued unlock text before rebuilding the opening scene.
    /// </summary>
    private IEnumerator OpeningWait() {
        yield return new WaitForSeconds(0.7f);
        if (endingInitOption) {
            AudioManegerObj.GetComponent<AudioManeger>().AudioDataLoad("BGMSummerSky", 3);
            OpeningInit();
            MainTitleCancel();
            nowMode = 33;
            gameMaster.GetComponent<GameMaster>().OpeningBackInit();
            gameMaster.GetComponent<GameMaster>().MainTitileON();
            gameMaster.GetComponent<GameMaster>().MainTitleOptionButtonPush();
        } else {
            FixWindowClear();
            FixWindowContinueDummySet();
            FixWindowScriptStart();
            // A non-zero return draws the first pass of queued characters at once and then allows
            // 8 seconds, during which Update keeps revealing them, before the window is cleared.
            int returnflag= gameMaster.GetComponent<GameMaster>().unlockPrintQueSet();
            if (returnflag != 0) {
                PrintCommandRtn();
                yield return new WaitForSeconds(8.0f);
            }
            OpeningInit();
            FixWindowClear();
            gameMaster.GetComponent<GameMaster>().OpningSceneInit();
            AudioManegerObj.GetComponent<AudioManeger>().AudioDataLoad("BGMSummerSky", 3);
        }
        
    }

    /// <summary>
    /// Fields: 2 is a Resources path and 3 to 5 a world position. The instance is not parented to
    /// the window, so FixWindowClear removes it only if its tag is one of those it searches for.
    /// </summary>
    void OPEDprefabObjectSet(string command) {
        string[] oneLine = command.Split(SeparateParameters);

        GameObject prefabObj = Resources.Load(oneLine[2]) as GameObject;
        var instanceObj = Instantiate(prefabObj);
        Vector3 pos1 = new Vector3(float.Parse(oneLine[3], CultureInfo.InvariantCulture),
                                                float.Parse(oneLine[4], CultureInfo.InvariantCulture),
                                                float.Parse(oneLine[5], CultureInfo.InvariantCulture));
        instanceObj.transform.position = pos1;
    }

    /// <summary>
    /// Fields: 2 is a Resources path, 3 and 4 are normalized position and 5 is the action code.
    /// </summary>
    void OPEDbuttonSet(string command) {
        string[] oneLine = command.Split(SeparateParameters);

        // With width 800 and field 3 at 0.25, x1 is 200 + 400 = 600 and the anchored x becomes 800
        // - 600 = 200, so the result is W/2 - v*W and larger values move left.
        float x1 = float.Parse(oneLine[3], CultureInfo.InvariantCulture) * screenWidth + screenWidth / 2;
        float y1 = float.Parse(oneLine[4], CultureInfo.InvariantCulture) * this.screenHeight + this.screenHeight / 2;

        Vector2 pos1 = new Vector2(-x1 + screenWidth, -y1 + this.screenHeight);

        GameObject buttonPrefab = Resources.Load(oneLine[2]) as GameObject;
        var buttonObj = Instantiate(buttonPrefab);
        //親オブジェクトの指定
        buttonObj.transform.SetParent(textWindow.GetComponent<RectTransform>(),false);

        buttonObj.GetComponent<RectTransform>().anchoredPosition = pos1;
        // Codes 0 to 3 wire game start, continue, options and tutorial; any other code leaves the
        // button with no listener.
        switch (int.Parse(oneLine[5])) { 
            case 0:
                //ゲーム本編へ遷移 GameStartButtonPush
                buttonObj.GetComponent<Button>().onClick.AddListener(gameMaster.GetComponent<GameMaster>().GameStartButtonPush);
                break;
            case 1:
                //つづきからへ遷移(先にオプション！)ではコンテニューに変更 ContinueButtonPush
                buttonObj.GetComponent<Button>().onClick.AddListener(gameMaster.GetComponent<GameMaster>().ContinueButtonPush);
                break;
            case 2:
                //オプションボタン
                buttonObj.GetComponent<Button>().onClick.AddListener(gameMaster.GetComponent<GameMaster>().MainTitleOptionButtonPush);
                break;
            case 3:
                //チュートリアル TutorialButtonPush
                buttonObj.GetComponent<Button>().onClick.AddListener(gameMaster.GetComponent<GameMaster>().TutorialButtonPush);
                break;
        }
    }

    /// <summary>
    /// Fields: 2 sprite index, 3 and 4 start position, 5 start Z rotation, 6 and 7 destination, 8
    /// end rotation, 9 move time, 10 fade-in, 11 erase, 12 fade-out, 13 and 14 size in pixels.
    /// </summary>
    void OPEDspriteImageSet(string command) {
        //SpriteImage:3X:3Y:iX:iY:ZD:mX:mY:ETZD:MMS:FITime:ERTime:FOTime:SizeX:SizeY
        string[] spriteImageInitStr = command.Split(SeparateParameters);
        float screenPosX = float.Parse(spriteImageInitStr[3], CultureInfo.InvariantCulture) * this.screenWidth + this.screenWidth / 2;
        float screenPosY = float.Parse(spriteImageInitStr[4], CultureInfo.InvariantCulture) * this.screenHeight + this.screenHeight / 2;
        Vector2 spriteImagePos = new Vector2(-screenPosX + this.screenWidth, -screenPosY + this.screenHeight);

        GameObject spriteImageSrc = Instantiate(oPEDspriteImagePrefab);

        //親オブジェクトの指定
        spriteImageSrc.transform.SetParent(textWindow.GetComponent<RectTransform>(),false);

        Vector3 spriteImageSrcRot = new Vector3(0, 0, float.Parse(spriteImageInitStr[5], CultureInfo.InvariantCulture));
        spriteImageSrc.GetComponent<RectTransform>().localEulerAngles = spriteImageSrcRot;

        // Same W/2 - v*W mapping as the start position, written in one step.
        screenPosX = this.screenWidth - (float.Parse(spriteImageInitStr[6], CultureInfo.InvariantCulture) * this.screenWidth + this.screenWidth / 2);
        screenPosY = this.screenHeight - (float.Parse(spriteImageInitStr[7], CultureInfo.InvariantCulture) * this.screenHeight + this.screenHeight / 2);
        Vector2 spriteImageDestPos = new Vector2(screenPosX, screenPosY);

        spriteImageSrc.GetComponent<RectTransform>().anchoredPosition = spriteImageDestPos;
        // The destination is applied and read back, then the start is applied and read back, so
        // the component gets both ends as anchored values and the object is left at its start.
        screenPosX = spriteImageSrc.GetComponent<RectTransform>().anchoredPosition.x;
        screenPosY = spriteImageSrc.GetComponent<RectTransform>().anchoredPosition.y;

        OPEDspriteImagePrefab sipSrc = spriteImageSrc.GetComponent<OPEDspriteImagePrefab>();

        sipSrc.moveX = screenPosX;
        sipSrc.moveY = screenPosY;
        sipSrc.startTurnZ = float.Parse(spriteImageInitStr[5], CultureInfo.InvariantCulture);
        sipSrc.endTurnZ = float.Parse(spriteImageInitStr[8], CultureInfo.InvariantCulture);
        sipSrc.moveTime = float.Parse(spriteImageInitStr[9], CultureInfo.InvariantCulture);

        spriteImageSrc.GetComponent<RectTransform>().anchoredPosition = spriteImagePos;
        screenPosX = spriteImageSrc.GetComponent<RectTransform>().anchoredPosition.x;
        screenPosY = spriteImageSrc.GetComponent<RectTransform>().anchoredPosition.y;

        sipSrc.startX = screenPosX;
        sipSrc.startY = screenPosY;
        sipSrc.eraseTime = float.Parse(spriteImageInitStr[11], CultureInfo.InvariantCulture);
        sipSrc.fadeInTime = float.Parse(spriteImageInitStr[10], CultureInfo.InvariantCulture);
        sipSrc.fadeOutTime = float.Parse(spriteImageInitStr[12], CultureInfo.InvariantCulture);

        // Field 2 is parsed as an integer array index, not a float.
        spriteImageSrc.GetComponent<Image>().sprite = OPEDimageSprite[int.Parse(spriteImageInitStr[2])];
        //サイズ変更
        Vector2 sizePos = spriteImageSrc.GetComponent<RectTransform>().sizeDelta;
        sizePos.x = int.Parse(spriteImageInitStr[13]);
        sizePos.y = int.Parse(spriteImageInitStr[14]);
        spriteImageSrc.GetComponent<RectTransform>().sizeDelta = sizePos;
       

        // Starts fully transparent; any fade-in is left to the OPEDspriteImagePrefab component.
        var fontColor = spriteImageSrc.GetComponent<Image>().color;
        fontColor.a = 0;
        spriteImageSrc.GetComponent<Image>().color = fontColor;
    }

    /// <summary>
    /// Characters are timed from Time.time at queueing, not from when the line was read.
    /// </summary>
    public void PrintQueSet(string command) {    
        PrintQue newPrintQue = new PrintQue(command, Time.time, 0);
        printQueArray.Add(newPrintQue);
    }



    /// <summary>
    /// For each queued line, draws its next character once that character's delay has passed.
    /// Fields: 2 text, 3 and 4 position, 5 font size, 6 to 9 RGBA, 11 fade-in, 12 per-character
    /// delay, 13 erase mode, 14 erase time, 16 fade-out, 17 to 20 fade-in and fade-out scales.
    /// </summary>
    public void PrintCommandRtn() {
        if (printQueArray.Count != 0) {
            int printQueArrayCount = 0;
            // printQueArrayCount counts entries removed during this pass, so j minus it stays the
            // current index after a RemoveAt shifts later entries down.
            for (int j = 0; j - printQueArrayCount < printQueArray.Count; j++) {
                //構文解析
                string[] scriptOneLine = printQueArray[j - printQueArrayCount].printCommand.Split(SeparateParameters);
                float stTime = printQueArray[j - printQueArrayCount].printStartTime;
                int count1 = printQueArray[j - printQueArrayCount].printCharaCount;
                // Character n may be drawn once n times the delay has passed since queueing. With
                // a 0.1 delay, the fourth character (index 3) waits 0.3 seconds. Only one
                // character per line is drawn per call.
                float writeTime = count1 * float.Parse(scriptOneLine[12], CultureInfo.InvariantCulture);
                //遅延表示 
                if (stTime + writeTime < Time.time) {
                    //現在表示しているのは何番目の文字か
                    int count = printQueArray[j - printQueArrayCount].printCharaCount;

                    // X is the same for every character; Y moves down by the width of the
                    // characters already drawn, which builds a vertical column.
                    float screenPosX = float.Parse(scriptOneLine[3], CultureInfo.InvariantCulture) * this.screenWidth + this.screenWidth / 2;
                    float textPosOffset = PosOffsetCalc(count1, float.Parse(scriptOneLine[5], CultureInfo.InvariantCulture), scriptOneLine[2]);
                    float screenPosY = float.Parse(scriptOneLine[4], CultureInfo.InvariantCulture) * this.screenHeight + this.screenHeight / 2 + textPosOffset;
                    Vector2 textPrintPos = new Vector2(-screenPosX + this.screenWidth, -screenPosY + this.screenHeight);

                    GameObject textSrc = Instantiate(fixWindowTextCharacterPrefab);

                    //親オブジェクトの指定
                    textSrc.transform.SetParent(textWindow.GetComponent<RectTransform>(),false);

                    //テキスト文字を入力＋座標指定＋文字サイズ
                    textSrc.GetComponent<RectTransform>().anchoredPosition = textPrintPos;
                    // Takes one UTF-16 unit, so a character outside the Basic Multilingual Plane
                    // would be split in two.
                    textSrc.GetComponent<Text>().text = scriptOneLine[2].Substring(count, 1);
                    textSrc.GetComponent<Text>().fontSize = int.Parse(scriptOneLine[5]);
                    textSrc.GetComponent<RectTransform>().sizeDelta =
                        new Vector2(float.Parse(scriptOneLine[5], CultureInfo.InvariantCulture) * 1.5f, float.Parse(scriptOneLine[5], CultureInfo.InvariantCulture) * 1.5f);

                    //⇒ーなどの文字変換位置
                    string onlyChara = scriptOneLine[2].Substring(count, 1);
                    // The rotation and offset rules are checked in order, so a later rule that
                    // sets rotation or position overrides an earlier one.
                    if (turnCheckChar.IndexOf(onlyChara) != -1) {
                        Vector3 changeCharaRot = new Vector3(0, 0, 270);
                        textSrc.GetComponent<RectTransform>().localEulerAngles = changeCharaRot;
                    }

                    if (kutoutenChar.IndexOf(onlyChara) != -1) {
                        Vector2 changeCharaPos = textSrc.GetComponent<RectTransform>().localPosition;
                        changeCharaPos.x += int.Parse(scriptOneLine[5]) * 0.55f;
                        changeCharaPos.y += int.Parse(scriptOneLine[5]) * 0.53f;
                        textSrc.GetComponent<RectTransform>().localPosition = changeCharaPos;
                    }

                    if (shouKanaChar.IndexOf(onlyChara) != -1) {
                        Vector2 kanaCharaPos = textSrc.GetComponent<RectTransform>().localPosition;
                        kanaCharaPos.x += int.Parse(scriptOneLine[5]) * 0.1f;
                        kanaCharaPos.y += int.Parse(scriptOneLine[5]) * 0.2f;
                        textSrc.GetComponent<RectTransform>().localPosition = kanaCharaPos;
                    }

                    if (onlyChara == "‘") {
                        Vector3 changeCharaRot = new Vector3(0, 0, 180);
                        textSrc.GetComponent<RectTransform>().localEulerAngles = changeCharaRot;
                        Vector2 changeCharaPos = textSrc.GetComponent<RectTransform>().localPosition;
                        changeCharaPos.x += int.Parse(scriptOneLine[5]) * 0.3f;
                        textSrc.GetComponent<RectTransform>().localPosition = changeCharaPos;
                    }

                    if (onlyChara == "’") {
                        Vector3 changeCharaRot = new Vector3(0, 0, 180);
                        textSrc.GetComponent<RectTransform>().localEulerAngles = changeCharaRot;
                        Vector2 changeCharaPos = textSrc.GetComponent<RectTransform>().localPosition;
                        changeCharaPos.x -= int.Parse(scriptOneLine[5]) * 0.3f;
                        changeCharaPos.y += int.Parse(scriptOneLine[5]) * 0.6f;
                        textSrc.GetComponent<RectTransform>().localPosition = changeCharaPos;
                    }

                    if (onlyChara == "〝") {
                        Vector3 changeCharaScale = new Vector3(-1, 1, 1);
                        textSrc.GetComponent<RectTransform>().localScale = changeCharaScale;
                        Vector2 changeCharaPos = textSrc.GetComponent<RectTransform>().localPosition;
                        changeCharaPos.x -= int.Parse(scriptOneLine[5]) * 0.6f;
                        changeCharaPos.y -= int.Parse(scriptOneLine[5]) * 0.6f;
                        textSrc.GetComponent<RectTransform>().localPosition = changeCharaPos;
                    }

                    if (onlyChara == "〟") {
                        Vector3 changeCharaScale = new Vector3(-1, 1, 1);
                        textSrc.GetComponent<RectTransform>().localScale = changeCharaScale;
                        Vector2 changeCharaPos = textSrc.GetComponent<RectTransform>().localPosition;
                        changeCharaPos.x += int.Parse(scriptOneLine[5]) * 0.6f;
                        changeCharaPos.y += int.Parse(scriptOneLine[5]) * 0.6f;
                        textSrc.GetComponent<RectTransform>().localPosition = changeCharaPos;
                    }

                    // Half-width characters, as judged by CharByteCheck, are also rotated 270
                    // degrees so they lie along the column.
                    char hankaku = System.Convert.ToChar(onlyChara);
                    if (!CharByteCheck(hankaku)) {
                        Vector3 changeCharaRot = new Vector3(0, 0, 270);
                        textSrc.GetComponent<RectTransform>().localEulerAngles = changeCharaRot;
                    }

                    FixWindowTextCharacterPrefab fwtcp = textSrc.GetComponent<FixWindowTextCharacterPrefab>();

                    //色の変更
                    Color charaColor = new Color(
                            float.Parse(scriptOneLine[6], CultureInfo.InvariantCulture),
                            float.Parse(scriptOneLine[7], CultureInfo.InvariantCulture),
                            float.Parse(scriptOneLine[8], CultureInfo.InvariantCulture),
                            float.Parse(scriptOneLine[9], CultureInfo.InvariantCulture)
                        );

                    fwtcp.charaColor = charaColor;

                    fwtcp.fadeInTime = float.Parse(scriptOneLine[11], CultureInfo.InvariantCulture);
                    fwtcp.fadeOutTime = float.Parse(scriptOneLine[16], CultureInfo.InvariantCulture);
                    fwtcp.fadeInMagnifX = float.Parse(scriptOneLine[17], CultureInfo.InvariantCulture);
                    fwtcp.fadeInMagnifY = float.Parse(scriptOneLine[18], CultureInfo.InvariantCulture);
                    fwtcp.fadeOutMagnifX = float.Parse(scriptOneLine[19], CultureInfo.InvariantCulture);
                    fwtcp.fadeOutMagnifY = float.Parse(scriptOneLine[20], CultureInfo.InvariantCulture);



                    // Erase times count from this moment, when the character is drawn, not from
                    // when the line was queued.
                    fwtcp.charaStartTime = Time.time;

                    // With SINGLE, each character erases field 14 seconds after it appears.
                    // Otherwise the remaining reveal time is added: for 5 characters, delay 0.1
                    // and erase 2, character 0 gets 2.5 and character 4 gets 2.1, so both vanish
                    // 2.5 seconds after the line began.
                    if (scriptOneLine[13] == "SINGLE") {
                        fwtcp.eraseTime = float.Parse(scriptOneLine[14], CultureInfo.InvariantCulture);
                    } else {
                        fwtcp.eraseTime = float.Parse(scriptOneLine[14], CultureInfo.InvariantCulture) + (scriptOneLine[2].Length - count1) * float.Parse(scriptOneLine[12], CultureInfo.InvariantCulture);
                    }

                    count++;

                    PrintQue tmp = printQueArray[j - printQueArrayCount];
                    tmp.printCharaCount = count;
                    printQueArray[j - printQueArrayCount] = tmp;
                    // Once the index passes the last character the entry is removed and the loop
                    // continues with the next one without advancing past it.
                    int wordCount = scriptOneLine[2].Length - 1;
                    if (wordCount < printQueArray[j - printQueArrayCount].printCharaCount) {
                        printQueArray.RemoveAt(j - printQueArrayCount);
                        printQueArrayCount++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sums the height of the first count characters: a full-width character counts as fontSize and
    /// a half-width one as 0.7 of it. At size 40, "あa" before the current character gives 40 + 28 =
    /// 68.
    /// </summary>
    private float PosOffsetCalc(int count,float fontSize, string moji) {
        float returnOffset = 0;
        var charMojiArray = moji.ToCharArray();
        for (int i = 0; i < count; i++) {
            if (CharByteCheck(charMojiArray[i])) {
                returnOffset += fontSize;
            } else {
                returnOffset += fontSize * 0.7f;
            }
        }
        return returnOffset;
    }

    /// <summary>
    /// Returns false for half-width characters: code points below 0x81, the half-width katakana
    /// range 0xFF61 to 0xFF9F, and 0xF8F0 to 0xF8F3. Any other value counts as full-width.
    /// </summary>
    private bool CharByteCheck(char c) {
        if ((0x0000 <= c && c < 0x0081) ||
            (c==0xF8F0)||
            (0xFF61 <= c && c < 0xFFA0) ||
            (0xF8F1 <= c && c < 0xF8F4)
            ) {
            return false;
        }
        return true;
    }

}
