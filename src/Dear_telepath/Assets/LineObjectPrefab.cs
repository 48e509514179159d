/*
 * Each text line object checks every frame whether it lies within the visible width of the scroll
 * window, measured against the scrolling text container. While it is inside that band and has no
 * children, it asks ScrollWindow.OneTextLinePrint to build its text from inText and lastLineflag.
 * Once it leaves the band, it destroys its children. Its own position is read once in Start, so
 * only the container's movement changes the result. inText, lastLineflag, textWindowScrollEnd and
 * fontSize are public and are not set in this class.
 */
using UnityEngine;

public class LineObjectPrefab : MonoBehaviour
{
    //ラインオブジェクトの持っている保持情報
    //この行が段落終わりかのフラグ
    public bool lastLineflag;

    //この行のテキスト情報
    public string inText;

    //TextWindowScullのことだがRectTransformに付与されているanchoredPositionの値を取ると
    //自オブジェクトのワールド座標として取得できる、使用用途は端末状況に応じたウィンドウサイズの取得
    GameObject textWindowScroll;
    public float textWindowScrollEnd;

    // ゲームマネージャとフォントサイズを共有
    GameObject gameManeger;
    public float fontSize;
    public float fontSpace;

    //自オブジェクトの座標
    Vector2 lPos;
    //ウィンドウスクロールの座標
    Vector2 scrollPos;
    //対象ウィンドウスクロールのRect
    RectTransform textWindowScrollRect;

    GameObject scrollWindow;
    Rect scrollwindowSize;
    //今回の主役登場
    ScrollWindow scrollWindowScript;

    // Use this for initialization
    void Start()
    {
        //スクリプト情報を取る
        textWindowScroll = GameObject.Find("TextWindowScroll");
        scrollWindow = GameObject.Find("ScrollWindow");

        scrollWindowScript = scrollWindow.GetComponent<ScrollWindow>();


        //自オブジェクトの座標を拾う
        lPos = GetComponent<RectTransform>().anchoredPosition;

        //対象（スクロールウィンドウ）の座標を拾う
        textWindowScrollRect = textWindowScroll.GetComponent<RectTransform>();

        scrollwindowSize = scrollWindow.GetComponent<RectTransform>().rect;

    }

    // Update is called once per frame
    void Update()
    {
        scrollPos = textWindowScrollRect.anchoredPosition;

        //自行とスクロールウィンドウの座標の差分
        float posDiff = Mathf.Abs(lPos.x - (textWindowScrollEnd / 2)) - scrollPos.x;
        //自行の子供の数
        int lineObjSousu = transform.childCount;





        // Visible band is from -fontSize to window width + fontSize/2. Example: lPos.x -300,
        // textWindowScrollEnd 1000 gives |-800| = 800; scrollPos.x 600 gives posDiff 200; width
        // 400 and fontSize 20 give the band (-20, 410), so the text is built.
        if (((posDiff > 0 - fontSize) && (posDiff < scrollwindowSize.width + (fontSize / 2))))
        {
            //子供がいない場合に文字列オブジェクトを生成する
            if (lineObjSousu == 0)
            {
                scrollWindowScript.OneTextLinePrint(gameObject, inText, lastLineflag);

            }
        }
        else
        {
            // textWindowから出たときに文字列オブジェクトを削除する
            //座標のチェックと子供が０以上
            if (lineObjSousu != 0)
            {
                foreach (Transform n in transform)
                {
                    // Destroy takes effect at the end of the frame, so childCount drops to zero
                    // only on a later Update.
                    Destroy(n.gameObject);
                }
            }
        }
    }
}
