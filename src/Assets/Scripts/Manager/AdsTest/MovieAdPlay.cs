/*
 * Plays a video ad when the scene starts through MovieAdManager, then swaps the message sprite to
 * match whether the ad finished, was skipped or failed. A finished ad adds three to the stored
 * SpecialCoin count, capped at five, lowers the resolution and spawns three coin effects one after
 * another. The scene opens with a black overlay created under the root Canvas that fades out.
 * Pressing back runs a five-second countdown bar and then loads the GameTitle scene. Start must
 * run before PlayAdMovie because it caches the ad manager script that PlayAdMovie uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

//
// UnityAdsプラグインを利用して動画広告を再生するテスト
// 
public class MovieAdPlay : MonoBehaviour
{
    private int languageNum;
    //表示
    public GameObject backButton;

    /// <summary>
    /// Indexed by languageNum: 0 Japanese, 1 English, 2 Chinese.
    /// </summary>
    public Sprite[] backSprite = new Sprite[3];

    //カウントダウンバー 
    public GameObject counterOutObj;
    public GameObject counterInsideObj;

    //終わった時の演出　
    public GameObject getCoinObj;
    public GameObject messageObj1;
    /// <summary>
    /// Indices used below: 0 finished, 1 leaving countdown, 2 skipped, 3 coin cap reached, 4
    /// failed.
    /// </summary>
    public Sprite[] message = new Sprite[5];
    public Sprite setGuide;
    public Image backImage;
    public Image backButtonImageObj;

    public Text countText;

    //時間にかかわる
    private float oldTime;
    //AD用
    public GameObject AdsManegerObj;
    private MovieAdManager AdsManegerScript;

    //------------音関連
    public AudioSource audioSourceSE;
    public AudioClip click;
    public AudioClip click2;

    private GameObject black;

    //-------------------------------------//
    //static変数---------------------------//
    //--------------------------------------//
    private static Dictionary<string, int> bd;
    //-------------------------------------//

    void Start()
    {
        //AD用スクリプト呼び出し
        AdsManegerScript = AdsManegerObj.GetComponent<MovieAdManager>();

        FadeIn(0.2f);

        //言語設定
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English":
                languageNum = 1;
                break;
            case "Japanese":
                languageNum = 0;
                break;
            case "Chinese":
                languageNum = 2;
                break;
        }
        // The switch has no default, so a missing or unknown Language value leaves languageNum at
        // 0 and selects the Japanese sprite.
        backButtonImageObj.sprite = backSprite[languageNum];

        // The countdown stays hidden until the back button starts LobySceneMove.
        counterOutObj.SetActive(false);
        counterInsideObj.SetActive(false);
        countText.text = string.Empty;

        messageObj1.SetActive(true);

        PlayAdMovie();
    }

    private void ResolutionChange()
    {
        // Scales both sides so that the height is at most 640 while keeping the aspect ratio. For
        // example, 1280x720 gives scr 0.888 and a result of 1137x640. A 960x540 screen gives a
        // scale above 1, which is clamped, so the size is unchanged.
        float scr = 640 / (float)Screen.height;


        if (scr > 1f)
        {
            scr = 1f;
        }

        int setWidth = (int)(Screen.width * scr);
        int setHeight = (int)(Screen.height * scr);

        //幅、高さ、フルスクリーン指定。尚、最後の数値はリフレッシュレートに対応しています。
        Screen.SetResolution(setWidth, setHeight, true, 15);
    }

    /// <summary>
    /// When no ad can play, the failure message is shown at once.
    /// </summary>
    public void PlayAdMovie()
    {
        // 利用可能かチェックします
        if (AdsManegerScript.CanPlay())
        {
            // 広告を再生する場合
            AdsManegerScript.Play(OnFinished, OnFailed, OnSkipped);
        }
        else
        {
            // 広告利用不可時の通常処理を
            OnFailed();
        }
    }

    // 正常に動画再生が終了したとき
    private void OnFinished()
    {
        Debug.Log("完了");

        //Imageを変更
        messageObj1.GetComponent<Image>().sprite = message[0];
        //アスペクト比修正
        ResolutionChange();

        //追加コイン取得
        int coinNum = PlayerPrefs.GetInt("SpecialCoin");
        coinNum += 3;

        // For example, 4 stored coins plus 3 makes 7, which is stored as 5, and the cap message
        // replaces message[0].
        if (coinNum > 5)
        {
            coinNum = 5;
            messageObj1.GetComponent<Image>().sprite = message[3];
        }

        PlayerPrefs.SetInt("SpecialCoin", coinNum);

        //コイン発生　
        StartCoroutine(GetCoinDisp());
    }

    // 正常に再生できなかった場合
    private void OnFailed()
    {
        messageObj1.GetComponent<Image>().sprite = message[4];
        Debug.Log("失敗");
    }

    // ユーザーが動画再生をスキップした場合
    private void OnSkipped()
    {
        messageObj1.GetComponent<Image>().sprite = message[2];
        Debug.Log("キャンセル");
    }

    //コイン発生　演出用
    private IEnumerator GetCoinDisp()
    {
        // The three coins are placed 30 units apart along x, at -30.1, -0.1 and 29.9. Each coin
        // plays a sound and waits a random 0.5 to 0.7 seconds before the next.
        Vector3 pos = new Vector3(-30.1f, 1.9f, 93.8f);

        for (int i = 0; i < 3; i++)
        {
            //獲得コイン表示
            GameObject coinB = Instantiate(getCoinObj);
            coinB.transform.position = pos;

            pos.x += 30f;

            //コイン音
            audioSourceSE.clip = click;
            audioSourceSE.Play();

            yield return new WaitForSeconds(Random.Range(0.5f, 0.7f));
        }
    }

    public void BackButtonPush()
    {
        //クリック音
        audioSourceSE.clip = click2;
        audioSourceSE.Play();

        StartCoroutine(LobySceneMove());
    }

    //ロビーシーン移動用
    private IEnumerator LobySceneMove()
    {
        //カウントバー表示
        counterOutObj.SetActive(true);
        counterInsideObj.SetActive(true);
        //メッセ-ジ
        messageObj1.GetComponent<Image>().sprite = message[1];

        //ボタン無効
        backButton.SetActive(false);

        //oldTimeへ格納　これ以降はカウンターバーの動きでシーンを移動する
        oldTime = Time.time;

        //時間のカウント処理
        while ((Time.time - oldTime) < 5)
        {
            // The bar refills from 0 to 1 every second. Because timeW stays below 5, timeW % 10
            // equals timeW, so the text counts from 5 down to 1: 0.3 shows 5 and 4.9 shows 1.
            float timeW = Time.time - oldTime;

            //Imageの変更
            counterInsideObj.GetComponent<Image>().fillAmount = timeW % 1;

            countText.text = ((int)(6 - timeW % 10)).ToString();

            //empty status at 1 frame
            yield return 0;
        }

        //数値が下がらないように上書き
        counterInsideObj.GetComponent<Image>().fillAmount = 1;
        // The last loop frame can leave a partial bar and a 1, so both are forced to their final
        // state.
        countText.text = "0";

        yield return new WaitForSeconds(0.2f);

        //シーン移動
        Application.LoadLevel("GameTitle");
    }

    /// <summary>
    /// シーン開始時のフェード
    /// </summary>
    /// <param name="interval">フェードの時間</param>
    public void FadeIn(float interval)
    {
        StartCoroutine(SceneIn(interval));
    }

    IEnumerator SceneIn(float interval)
    {
        float time = 0.0f;
        var raw = SetFadeObject();

        while (time <= interval)
        {
            // Alpha goes from 1 to 0 as time approaches interval, and the overlay is destroyed
            // after the loop.
            raw.color = new Color(0.0f, 0.0f, 0.0f, Mathf.Lerp(1.0f, 0f, time / interval));
            time += Time.deltaTime;

            yield return 0;
        }
        Destroy(black);
    }

    private RawImage SetFadeObject()
    {
        // The object is kept in the black field so that SceneIn can destroy it. This requires a
        // root object named Canvas, and the anchors stretch the overlay over that whole parent.
        black = new GameObject();
        black.name = "FadeObject";
        var parent = GameObject.Find("/Canvas");
        black.transform.SetParent(parent.transform);

        RectTransform rect = black.AddComponent<RectTransform>();//RectTransformの追加
        rect.anchorMax = new Vector2(1, 1);
        rect.anchorMin = new Vector2(0, 0);
        rect.anchoredPosition = new Vector2(0, 0);
        return black.AddComponent<RawImage>();
    }
}
