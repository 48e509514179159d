/*
 * Lays out Japanese text vertically in Unity UI: each wrapped line becomes a column placed right
 * to left inside the text window, and each character becomes its own Text object stacked downward.
 * TextWindowInit or TextWindowInitScroll must run first, because they compute the window metrics
 * (heightMax, topSpace, zeroPosX/Y, counts) that GetOneLineText and the print methods read.
 * GetOneLineText wraps a paragraph by summing character advances, then moves the break back to
 * obey line-start and line-end rules. GetOneLineOffset spreads the leftover height of a non-final
 * line over its characters so the line fills the column. The scroll path splits all paragraphs
 * into pageTextAll and pageParagraphFlag, widens the window to fit every column, and hands each
 * line to a LineObjectPrefab, while OnePagePrint builds columns directly through TextLinePrint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using live2d;
using live2d.framework;

public class GameManeger : MonoBehaviour
{
    //GUIが親の大本
    GameObject canvasWork;
    //GUI TextWindowの親,この上に文字を並べていく
    GameObject textWindow;

    GameObject scrollWindow;


    // 文字を表示する箱,TextMashの検証用
    public GameObject characterBoxPrefab;
    /// <summary>
    /// Prefab for one column; TextLintObjectInit expects it to carry a LineObjectPrefab component,
    /// and TextLinePrint parents its character boxes under each instance.
    /// </summary>
    public GameObject lineBoxPrefab;
    /// <summary>
    /// Holds only the most recently instantiated column; each TextLinePrint call or
    /// TextLintObjectInit iteration overwrites it.
    /// </summary>
    GameObject lineObject;

    /// <summary>
    /// Debug output target: RoutineTime writes frame times here and TextLinePrint appends every
    /// printed line to it, so it must be assigned before either runs.
    /// </summary>
    public GameObject testTextBox;


    public Sprite spriteTest;


    /// <summary>
    /// Every layout distance scales from this: a full-width glyph advances fontSize*fontSpace down
    /// a column and columns sit fontSize*lineSpace apart, i.e. 38 and 68.4 with these values.
    /// </summary>
    float fontSize = 38.0f;             //表示フォントサイズ
    float fontSpace = 1.0f;             //文字間隔、無くてもよい
    float lineSpace = 1.8f;             //行間隔、無くてもよい

    int characterCount;			// 縦文字数
    int lineCount;          // 横行数

    //テキストウィンドウ内、横方向のセンターポジション
    float sideSpace;           //右余白幅、このサイズ分だけ大きくしたwindowを作れば論理的な折り返しのセンターになる
    //テキストウィンドウ内、縦方向のセンターポジション
    float topSpace;        //トップ余白上下の幅、このサイズ分だけ大きくしたwindowを作れば論理的な折り返しのセンターになる

    //テキストウィンドウの左下が原点なので、スタート位置までのスペースを考慮する
    float zeroPosX;
    float zeroPosY;
    /// <summary>
    /// Usable column height (window height minus top and bottom margin); GetOneLineText wraps
    /// against it, so it stays 0 until one of the init methods has run.
    /// </summary>
    float heightMax;


    int screenWidth;
    int screenHeigh;





    //GUI上での表示テキスト、どうやらクリックされた瞬間の文字列を使うようだ
    string messageText;


    //文字のみのデータをための配列、一ページ分の文字。PageText操作
    List<string> pageTextAll = new List<string>();
    //段落フラグ情報　PageText操作
    List<int> pageParagraphFlag = new List<int>();

    /// <summary>
    /// Source paragraphs for the scroll layout; PageAllTextInit splits each entry into wrapped
    /// lines.
    /// </summary>
    List<string> pageTextTest = new List<string>();



    /// <summary>
    /// Brackets, dashes and similar full-width marks that are turned 270 degrees so they follow the
    /// vertical column.
    /// </summary>
    string turnCheckChar = "ー―─「」『』（）＜＞［］｟｠｛｝〔〕〘〙〈〉《》【】〖〗＝…〜〝〟";
    /// <summary>
    /// Comma and full stop, which are shifted right and up within their cell.
    /// </summary>
    string kutoutenChar = "、。";
    /// <summary>
    /// Small kana, which are nudged slightly right and up within their cell.
    /// </summary>
    string shouKanaChar = "ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ";
    /// <summary>
    /// Characters that may not end a line (opening brackets and quotes); GetOneLineText moves the
    /// break back when one of them would be last.
    /// </summary>
    string buttomNGCheckChar = "「『（＜［｟｛〔〘〈《【〖〝‘”[(<";
    /// <summary>
    /// Characters that may not start a line (closing brackets, long vowel mark, punctuation, small
    /// kana); the break moves back so they stay with the preceding character.
    /// </summary>
    string topNGCheckChar = "ー」』）＞］｠｝〕〙〉》】〗〟’、。])>ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ";






    /// <summary>
    /// Looks up the UI objects by name; GameObject.Find returns null for absent or inactive
    /// objects, and every layout method dereferences textWindow.
    /// </summary>
    void Awake()
    {
        // キャンバスワークをFind
        canvasWork = GameObject.Find("Canvas");
        //TextWindowをFind
        textWindow = GameObject.Find ("TextWindowScroll");
        scrollWindow = GameObject.Find("ScrollWindow");
    }



    // Use this for initialization
    void Start()
    {
    }

    void ResolutionChange()
    {

        // 解像度の指定
        float xScale = 512f / Screen.height;        // short長さによって指定解像度を決めている

        // A screen already 512 or shorter keeps its native size instead of being enlarged.
        if (xScale > 1)//オーバーした場合には
        {
            xScale = 1;
        }

        // Both sides use the same factor, so the aspect ratio is kept apart from truncation;
        // SetResolution below also requests fullscreen and a preferred refresh rate of 15.
        int displayWidth = (int)(Screen.width * xScale);
        int displayHeigth = (int)(Screen.height * xScale);

        // Screen.SetResolutionの第三引数はフルスクリーンの指定
        Screen.SetResolution(displayWidth, displayHeigth, true, 15);



    }




    // テスト用の時間計測
    IEnumerator RoutineTime()
    {
        // Starts huge so the first measured frame always replaces it.
        float minTime = 9999999f;
        float maxTime = 0;


        // Runs for the lifetime of the coroutine, showing the current, slowest and fastest
        // deltaTime since it began.
        while (true)
        {

            testTextBox.GetComponent<Text>().text = string.Empty;



            string moji = "deltaTime：";
            moji += Time.deltaTime.ToString() + "\n";


            //最長時間のチェック
            if (Time.deltaTime > maxTime)
            {
                maxTime = Time.deltaTime;
            }
            //最短時間のチェック
            if (Time.deltaTime < minTime)
            {
                minTime = Time.deltaTime;
            }


            moji += "MAX Time：" + maxTime.ToString() + "\n";
            moji += "MIN Time：" + minTime.ToString() + "\n";

            testTextBox.GetComponent<Text>().text = moji;


            // WaitForSeconds(0) still suspends until a later frame, so the loop samples once per
            // frame rather than spinning.
            yield return new WaitForSeconds(0);
        }


    }


    //ページ分の文字列を受け渡して文字列オブジェクト化する、今回はオブジェクトの生成を十行単位からページ生成に変更した
    //実数値はTextWindowのサイズから一ページ十行に変更したのでここに関するコードでは十行をベースにしている
    public void OnePagePrint(List<string> inText)
    {

        // Column index shared across all paragraphs, so each paragraph continues in the next
        // column to the left.
        int lineCnt = 0;

        for (int i = 0, end = inText.Count; i < end; ++i)
        {
            int tLength = inText[i].Length;                //引数の文字列の長さ
            string testText = inText[i];

            // Consumes the paragraph one wrapped line at a time; after the subtraction tLength is
            // the text left in the paragraph, and zero marks its last line.
            while (tLength > 0)
            {
                string tStr = GetOneLineText(testText);

                tLength -= tStr.Length;

                // Column x is a negative multiple of the 68.4 pitch (0, -68.4, -136.8, ...) added
                // to zeroPosX, and the remaining length decides whether TextLinePrint stretches
                // the line.
                TextLinePrint(-(lineCnt * lineSpace * fontSize), 0, tStr, tLength);         //オブジェクト化する

                lineCnt++;

                // Drops the printed prefix so the next GetOneLineText call starts where this line
                // ended.
                testText = testText.Remove(0, tStr.Length);
            }

        }





    }


    //テキストウィンドウのサイズを受け取ってその縦文字と横文字の数を求める
    public void TextWindowInit()
    {
        //テキストウィンドウのサイズを読みだす
        Rect textWindowSize = textWindow.GetComponent<RectTransform>().rect;

        Debug.Log("w:" + textWindowSize.width);
        Debug.Log("h:" + textWindowSize.height);


        //行数を(テキストウィンドウの横サイズ/文字幅)で割り出す
        lineCount = (int)(textWindowSize.width / (lineSpace * fontSize));

        // The last column needs only fontSize, not a full pitch, so a leftover wider than one
        // glyph fits one more column; width 725 leaves 41 > 38 and yields 11 columns.
        if ((textWindowSize.width - (lineCount * fontSize * lineSpace)) > fontSize) {
            lineCount += 1;
        }





        //文字数を（テキストウィンドウの縦サイズ/行の文字エリアの縦サイズ）で割り出す
        characterCount = (int)(textWindowSize.height / (fontSpace * fontSize));

        Debug.Log("行数:" + lineCount);
        Debug.Log("文字数:" + characterCount);

        Debug.Log("w余:" + (textWindowSize.width - (lineCount * fontSize * lineSpace)));

        // Margin on each side once the columns occupy (lineCount-1) pitches plus one glyph; width
        // 700 gives (700 - 653.6)/2 = 23.2.
        sideSpace = (textWindowSize.width - (((lineCount - 1) * lineSpace * fontSize) + fontSize)) / 2;

        // Same centring vertically; height 500 with 13 characters gives (500 - 494)/2 = 3.
        topSpace = (textWindowSize.height - (((characterCount - 1) * fontSpace * fontSize) + fontSize)) / 2;

        Debug.Log("右余白:" + sideSpace);
        Debug.Log("トップ余白:" + topSpace);


        // Anchored positions are relative to the window centre, so the first column's centre is
        // half the width minus the margin and half a glyph: 350 - 23.2 - 19 = 307.8 in the
        // example.
        zeroPosX = ((textWindowSize.width / 2) - sideSpace - (fontSize / 2));
        zeroPosY = textWindowSize.height / 2 - topSpace - (fontSize / 2);

        // Height available to one column, 494 in the example; GetOneLineText wraps to it.
        heightMax = textWindowSize.height - (topSpace * 2);

        Debug.Log("maxH:" + heightMax);


    }

    /// <summary>
    /// Scroll layout: heightMax and topSpace are computed before PageAllTextInit because wrapping
    /// reads heightMax; the window is then widened to hold every wrapped line, and columns are
    /// created for all of them at once.
    /// </summary>
    public void TextWindowInitScroll()
    {
        //テキストウィンドウのサイズを読み出す
        Rect textWindowSize = textWindow.GetComponent<RectTransform>().rect;

        characterCount = (int)(textWindowSize.height / (fontSpace * fontSize));

        Debug.Log("文字数:" + characterCount);



        lineCount = (int)(textWindowSize.width / (lineSpace * fontSize));

        sideSpace = (textWindowSize.width - (((lineCount - 1) * lineSpace * fontSize) + fontSize)) / 2;

        topSpace = (textWindowSize.height - (((characterCount - 1) * fontSpace * fontSize) + fontSize)) / 2;

        Debug.Log("右余白:" + sideSpace);
        Debug.Log("トップ余白:" + topSpace);

        heightMax = textWindowSize.height - (topSpace * 2);

        Debug.Log("maxH:" + heightMax);

        //-----------------------------------------------

        //textWindowSizeの修正（テキストウィンドウのScull用）
        //行数はfor分によって距離を作るので行数を知る必要がある
        lineCount = PageAllTextInit();

        Debug.Log("テキスト行数：" + lineCount);

        // Sets the window width to exactly lineCount pitches (e.g. 25 lines x 68.4 = 1710), so the
        // whole text becomes one strip; from here lineCount is the total number of wrapped lines,
        // not the visible column count.
        textWindow.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (fontSize * lineSpace * lineCount));


        // The rect is re-read because the resize changed it, and zeroPosX depends on the new
        // width.
        textWindowSize = textWindow.GetComponent<RectTransform>().rect;

        Debug.Log("w:" + textWindowSize.width);
        Debug.Log("h:" + textWindowSize.height);


        // No side margin is subtracted because the width was set from the line count itself; the
        // first column sits one glyph in from the right half-width.
        zeroPosX = ((textWindowSize.width / 2) - fontSize);
        zeroPosY = textWindowSize.height / 2 - topSpace - (fontSize / 2);




        //ページのオブジェクトを作る
        TextLintObjectInit(lineCount);


    }





    /// <summary>
    /// Splits every pageTextTest paragraph into wrapped lines, appending each line to pageTextAll
    /// and the paragraph's remaining length after it to pageParagraphFlag, so both lists stay
    /// index-aligned; returns how many lines this call added. The lists are appended to, not
    /// cleared.
    /// </summary>
    int PageAllTextInit()
    {

        int allLineCount = 0;


        for (int i = 0; i < pageTextTest.Count; ++i)
        {
            string testText = pageTextTest[i];

            int tLength = testText.Length;                //引数の文字列の長さ

            while (tLength > 0)
            {
                Debug.Log("in" + testText);

                string tStr = GetOneLineText(testText);

                Debug.Log("out" + tStr);

                tLength -= tStr.Length;

                Debug.Log(tLength);

                // Zero here means the line ends its paragraph; TextLintObjectInit reads this value
                // to mark the last line.
                pageParagraphFlag.Add(tLength);

                pageTextAll.Add(tStr);


                allLineCount += 1;

                testText = testText.Remove(0, tStr.Length);
            }
        }





        return allLineCount;



    }






    //元PageTextInit
    //文章を受け取って折り返しの一行分の文字列を返す
    string GetOneLineText(string inText)
    {


        // Accumulates the height used in the column: full-width characters add fontSize*fontSpace
        // (38), others half that (19).
        float textOffset = 0;
        char[] charText = inText.ToCharArray();

        int i = 0;
        // The test runs before each character is added, so the character that reaches the limit is
        // still taken: with heightMax 494 the limit is 458, twelve full-width characters reach
        // 456, and the thirteenth is included, giving 13 per line; i ends as the count of
        // characters taken.
        for (; textOffset < (heightMax - fontSize + 2) && i < inText.Length; ++i)
        {

            if ((CharByteCheck(charText[i])) || (charText[i] == '〜'))     {
                textOffset += fontSize * fontSpace;
            }
            else {
                textOffset += (fontSize / 2) * fontSpace;

            }
        }

        // inTextの数より後ろにiカウントが回ることがある、if文でもすり抜ける、チェックの為にif文を書いてある
        if (i < inText.Length)
        {

            // 折り返しの行末文字チェック
            bool loopFlag = true;
            // Only when the text was cut: while the last kept character may not end a line, or the
            // first dropped one may not start a line, the break moves back one character; e.g. if
            // 。 would begin the next line, the character before it moves down with it.
            while (loopFlag)
            {

                Debug.Log("かうんた " + i);

                if ((buttomNGCheckChar.IndexOf(inText.Substring(i - 1, 1)) != -1) ||
                  (topNGCheckChar.IndexOf(inText.Substring(i, 1)) != -1))
                {

                    i--;
                }
                else
                {

                    loopFlag = false;

                }



            }

        }


        // If the whole text fit, i equals its length and the full string is returned.
        return (inText.Substring(0, i));





    }


    //文章と列数とその他距離情報を受け取って折り返しの行を作ってそれぞれのプレハブ作る
    public void TextLintObjectInit(int allLineCnt)
    {


        //作る箱から見たら文章を受け取っている

        float xOffsetCnt = 0;
        // Every column starts at the same top y; only x changes per line.
        float yOffsetCnt = 0;


        // TextWindow内での基準位置を行数より算出
        for (int i = 0; i < allLineCnt; ++i)
        {
            xOffsetCnt = -(i * lineSpace * fontSize);



            Vector2 pos = new Vector2(xOffsetCnt + zeroPosX, yOffsetCnt + zeroPosY);

            //一行分の箱を作る
            lineObject = Instantiate(lineBoxPrefab);

            // TextWindowを親と設定(TextWindow内で作る)
            lineObject.transform.SetParent(textWindow.GetComponent<RectTransform>(), false);
            //位置座標を設定
            lineObject.GetComponent<RectTransform>().anchoredPosition = pos;

            //テキストをセットする
            lineObject.GetComponent<LineObjectPrefab>().inText = pageTextAll[i];

            //段落終わりかのチェック
            bool pEndFlag = false;
            // A remaining length of zero marks the paragraph's last line.
            if (pageParagraphFlag[i] == 0)
            {
                pEndFlag = true;
            }

            // The prefab also receives the total strip width, fontSize*lineSpace*lineCount, which
            // equals the resized window width.
            lineObject.GetComponent<LineObjectPrefab>().lastLineflag = pEndFlag;

            //位置情報をセットする
            lineObject.GetComponent<LineObjectPrefab>().textWindowScrollEnd = (fontSize * lineSpace * lineCount);
        }

    }

    //文章と行箱とを受け取って文章を格納した行箱オブジェクトを作る、当面唯一の文字配置オブジェクト生成
    //ぶらさげ句読点は使わない

    //元TextLinePrintはscrollWindowに
    public void OneTextLinePrint(GameObject lineObject, string inText, bool paragraphEnd)
    {
        //文章の余白を計算する、段落終わりはいらない
        float endOffset = 0;
        // Non-final lines get extra spacing after each character so they fill the column; a
        // paragraph's last line keeps natural spacing.
        if (!paragraphEnd)
        {
            endOffset = GetOneLineOffset(inText);
        }


        char[] charText = inText.ToCharArray();

        //文字配置
        int localChacacterBoxSize = (int)(fontSize * 1.5f);
        //一列の高さオフセット
        float localCharPosY = 0;

        //一行分文字を配置( 一文字を格納した箱を作る)
        for (int i = 0; i < inText.Length; ++i)
        {

            //一文字を格納する箱を作る
            GameObject characterBox = Instantiate(characterBoxPrefab);
            // 親の設定(作られた一行分)
            characterBox.transform.SetParent(lineObject.GetComponent<RectTransform>(), false);
            //サイズの設定
            characterBox.GetComponent<RectTransform>().sizeDelta = new Vector2(localChacacterBoxSize, localChacacterBoxSize);
            // 相対位置の設定
            characterBox.GetComponent<RectTransform>().localPosition = new Vector2(0, localCharPosY);

            //半角文字なら配置を上にずらす
            if ((!CharByteCheck(charText[i])) && (charText[i] != '〜'))
            {

                //小さい文字オブジェクト向けの配置位置調整
                Vector2 newObjectXY = new Vector2(0, fontSize / 4);
                // Half-width characters are raised by a quarter glyph (9.5 at size 38) relative to
                // their slot.
                Vector2 oldObjectXY = characterBox.GetComponent<RectTransform>().localPosition;

                characterBox.GetComponent<RectTransform>().localPosition = newObjectXY + oldObjectXY;


            }

            //一文字分のテキストオブジェクトを作る
            characterBox.GetComponent<Text>().text = charText[i].ToString();
            //フォントのサイズを変更
            characterBox.GetComponent<Text>().fontSize = (int)(fontSize);




            //全角文字とそうでない文字で処理が違う
            if ((CharByteCheck(charText[i])) || (charText[i] == '〜'))
            {
                //オフセット調整
                localCharPosY -= fontSize * fontSpace + endOffset;



                //をかこむ配置は回転させる、
                if (turnCheckChar.IndexOf(charText[i].ToString()) != -1)
                {
                    // Brackets and dashes are rotated 270 degrees so they follow the vertical
                    // reading direction.
                    Vector3 localChaceterBoxAngles = new Vector3(0, 0, 270);
                    characterBox.GetComponent<RectTransform>().localEulerAngles = localChaceterBoxAngles;
                }

                //句読点の配置も変更する
                if (kutoutenChar.IndexOf(charText[i].ToString()) != -1)
                {
                    Vector2 newObjectXY = characterBox.GetComponent<RectTransform>().localPosition;

                    // Punctuation moves toward the upper right of its cell: +20.9 in x and +22.8
                    // in y at size 38.
                    newObjectXY.x += fontSize * 0.55f;      //右へ
                    newObjectXY.y += fontSize * 0.6f;       //上へ
                    characterBox.GetComponent<RectTransform>().localPosition = newObjectXY;
                }

                //小ゃこ文字の配置も変更する
                if (shouKanaChar.IndexOf(charText[i].ToString()) != -1)
                {
                    Vector2 newObjectXY = characterBox.GetComponent<RectTransform>().localPosition;

                    // Small kana shift 3.8 right and 7.6 up at size 38, a lighter nudge than in
                    // TextLinePrint.
                    newObjectXY.x += fontSize * 0.1f;      //右へ
                    newObjectXY.y += fontSize * 0.2f;       //上へ
                    characterBox.GetComponent<RectTransform>().localPosition = newObjectXY;
                }






                //シングルクォーテーション調整１
                if (charText[i] == '‘')
                {
                    //回転情報を取る
                    Vector3 localChaceterBoxAngles = new Vector3(0, 0, 180);
                    // The opening single quote is turned 180 degrees and moved 0.3 glyph right;
                    // the closing one below is turned the same way and moved left and up.
                    characterBox.GetComponent<RectTransform>().localEulerAngles = localChaceterBoxAngles;

                    Vector2 allObjectXY = characterBox.GetComponent<RectTransform>().localPosition;
                    allObjectXY.x += fontSize * 0.3f;
                    characterBox.GetComponent<RectTransform>().localPosition = allObjectXY;
                }

                //シングルクォーテーション調整２
                if (charText[i] == '’')
                {
                    //回転情報を取る
                    Vector3 localChaceterBoxAngles = new Vector3(0, 0, 180);
                    characterBox.GetComponent<RectTransform>().localEulerAngles = localChaceterBoxAngles;

                    Vector2 allObjectXY = characterBox.GetComponent<RectTransform>().localPosition;
                    allObjectXY.x -= fontSize * 0.3f;
                    allObjectXY.y += fontSize * 0.6f;
                    characterBox.GetComponent<RectTransform>().localPosition = allObjectXY;
                }





            }
            else
            {
                //オフセット調整
                localCharPosY -= (fontSize / 2) * fontSpace + endOffset;

                //方向を変える
                Vector3 localChaceterBoxAngles = new Vector3(0, 0, 270);
                // 回す
                characterBox.GetComponent<RectTransform>().localEulerAngles = localChaceterBoxAngles;
            }
        }


    }



    //文章と位置を受け取って文章を同じ行でオブジェクトを作る
    //10行単位、段落の終わりフラグの指定する
    public void TextLinePrint(float positionX, float positionY, string inText,int endChkCnt)
    {

        //余白の調整で余白の計算
        float endOffset = 0;

        //段落の終わりかどうか
        if (endChkCnt != 0)
        {
            // endChkCnt is the text remaining in the paragraph after this line, so a nonzero value
            // means the line is not the last and gets stretched.
            endOffset = GetOneLineOffset(inText);
        }


        // Echoes each printed line, and then its first character, into the debug text box.
        testTextBox.GetComponent<Text>().text += inText;



        char[] charText = inText.ToCharArray();
        testTextBox.GetComponent<Text>().text += charText[0].ToString();


        //配置オブジェクト分のカウント
        int charCount = inText.Length;

        //文字配置
        int localChacacterBoxSize = (int)(fontSize * 1.5f);


        // The column origin is the caller's offset added to zeroPosX/zeroPosY.
        Vector2 pos = new Vector2(positionX + zeroPosX, positionY + zeroPosY);

        //一列の高さオフセット
        float localCharPosY = 0;


        //テキストウィンドウ内の箱に入れる行を作る、これを10回して１画面分になる
        //一行分の箱を作る
        lineObject = Instantiate(lineBoxPrefab);

        // 親の設定(TextWindow内で作る)
        lineObject.transform.SetParent(textWindow.GetComponent<RectTransform>(), false);
        //位置座標を設定
        lineObject.GetComponent<RectTransform>().anchoredPosition = pos;



        //一行をパーツ分け、テキストを設定して箱から分離(文字毎に箱を作る）
        for (int i = 0; i < charCount; ++i)
        {

            //一文字を格納する箱を作る
            GameObject characterBox = Instantiate(characterBoxPrefab);
            // 親の設定(作られた一行分)
            characterBox.transform.SetParent(lineObject.GetComponent<RectTransform>(), false);
            //サイズの設定
            characterBox.GetComponent<RectTransform>().sizeDelta = new Vector2(localChacacterBoxSize, localChacacterBoxSize);
            // 相対位置の設定
            characterBox.GetComponent<RectTransform>().localPosition = new Vector2(0, localCharPosY);

            //半角文字なら配置を上にずらす
            if ((!CharByteCheck(charText[i])) && (charText[i] != '〜'))
            {

                //小さい文字オブジェクト向けの配置位置調整
                Vector2 newObjectXY = new Vector2(0, fontSize / 4);
                Vector2 oldObjectXY = characterBox.GetComponent<RectTransform>().localPosition;

                characterBox.GetComponent<RectTransform>().localPosition = newObjectXY + oldObjectXY;


            }

            //一文字分のテキストオブジェクトを作る
            characterBox.GetComponent<Text>().text = charText[i].ToString();
            //フォントのサイズを変更
            characterBox.GetComponent<Text>().fontSize = (int)(fontSize);




            //全角文字とそうでない文字で処理が違う
            if ((CharByteCheck(charText[i])) || (charText[i] == '〜'))
            {
                //オフセット調整
                localCharPosY -= fontSize * fontSpace + endOffset;



                //をかこむ配置は回転させる、
                if (turnCheckChar.IndexOf(charText[i].ToString()) != -1)
                {
                    Vector3 localChaceterBoxAngles = new Vector3(0, 0, 270);
                    characterBox.GetComponent<RectTransform>().localEulerAngles = localChaceterBoxAngles;
                }

                //句読点の配置も変更する
                if (kutoutenChar.IndexOf(charText[i].ToString()) != -1)
                {
                    Vector2 newObjectXY = characterBox.GetComponent<RectTransform>().localPosition;

                    // At size 38 punctuation moves 19 right and 26.6 up here, slightly different
                    // from OneTextLinePrint's 20.9 and 22.8.
                    newObjectXY.x += fontSize * 0.5f;      //右へ
                    newObjectXY.y += fontSize * 0.7f;       //上へ
                    characterBox.GetComponent<RectTransform>().localPosition = newObjectXY;
                }

                //小ゃこ文字の配置も変更する
                if (shouKanaChar.IndexOf(charText[i].ToString()) != -1)
                {
                    Vector2 newObjectXY = characterBox.GetComponent<RectTransform>().localPosition;

                    // Small kana move 5.7 right and 11.4 up at size 38.
                    newObjectXY.x += fontSize * 0.15f;      //右へ
                    newObjectXY.y += fontSize * 0.3f;       //上へ
                    characterBox.GetComponent<RectTransform>().localPosition = newObjectXY;
                }



                //シングルクォーテーション調整１
                if (charText[i] == '‘')
                {
                    //回転情報を取る
                    Vector3 localChaceterBoxAngles = new Vector3(0, 0, 180);
                    characterBox.GetComponent<RectTransform>().localEulerAngles = localChaceterBoxAngles;

                    Vector2 allObjectXY = characterBox.GetComponent<RectTransform>().localPosition;
                    allObjectXY.x += fontSize * 0.3f;
                    characterBox.GetComponent<RectTransform>().localPosition = allObjectXY;
                }

                //シングルクォーテーション調整２
                if (charText[i] == '’')
                {
                    //回転情報を取る
                    Vector3 localChaceterBoxAngles = new Vector3(0, 0, 180);
                    characterBox.GetComponent<RectTransform>().localEulerAngles = localChaceterBoxAngles;

                    Vector2 allObjectXY = characterBox.GetComponent<RectTransform>().localPosition;
                    allObjectXY.x -= fontSize * 0.3f;
                    allObjectXY.y += fontSize * 0.6f;
                    characterBox.GetComponent<RectTransform>().localPosition = allObjectXY;
                }





            }
            else
            {
                //オフセット調整
                localCharPosY -= (fontSize / 2) * fontSpace + endOffset;

                //方向を変える
                Vector3 localChaceterBoxAngles = new Vector3(0, 0, 270);
                // 回す
                characterBox.GetComponent<RectTransform>().localEulerAngles = localChaceterBoxAngles;
            }
        }


    }


    //文章を受け取って折り返し行の余白を返す
    float GetOneLineOffset(string inText)
    {

        //文章のオフセットを作る
        float textOffset = 0;
        char[] charText = inText.ToCharArray();

        //オフセットを計算する
        for (int i = 0; i < inText.Length; ++i)
        {

            // Uses the same advances as GetOneLineText, so the measured length matches where the
            // line was broken.
            if ((CharByteCheck(charText[i])) || (charText[i] == '〜'))
            {
                textOffset += fontSize * fontSpace;
            }
            else
            {
                textOffset += (fontSize / 2) * fontSpace;

            }
        }

        //余白の計算
        float endOffset = (textWindow.GetComponent<RectTransform>().rect.height - (topSpace * 2) - textOffset) / inText.Length;

        // Spare column height divided by the character count: 12 full-width characters (456) in a
        // 500 high window with topSpace 3 give (494 - 456)/12 ≈ 3.17 extra after each character,
        // and 13 characters give 0.
        return endOffset;



    }



    // 文字情報を受けて全角なら真を返す
    bool CharByteCheck(char c)
    {

        // Returns false (half-width) for 0x00–0x80, the halfwidth katakana block 0xFF61–0xFF9F and
        // the code points 0xF8F0–0xF8F3, and true for everything else; callers advance half a
        // glyph and rotate the character when it is false.
        if ((c >= 0x0 && c < 0x81) || (c == 0xf8f0) || (c >= 0xff61 && c < 0xffa0) || (c >= 0xf8f1 && c < 0xf8f4))
        {
            return false;
        }//Ascii, ArabicNumber // 半角文字なら

        return true;
    }










}
