/*
 * Loads a Live2D model from a JSON description under Resources, then plays motions driven by a
 * colon-separated command string. Start applies scale, offset, wait time and destroy flag from
 * scriptCommand. Update then steps a small state machine. States 0→1→2 wait, play the first
 * motion, and watch for its end. States 10→11→12 do the same for commands passed to
 * Live2DMotionPlay. When a motion finishes and the command's flag is "true", the object is
 * destroyed after 0.7 s. OnRenderObject applies motion, pose and physics to the model and draws it
 * each render pass.
 */
using UnityEngine;
using live2d;
using live2d.framework;

using System.Text.RegularExpressions;
using System.Globalization;


/// <summary>
/// Start, Update and OnRenderObject also run in the editor, which is why rendering has a separate
/// branch for when the game is not playing.
/// </summary>
[ExecuteInEditMode]



/**
 * サンプル用
 */
public class MisuzuLive2DMain : MonoBehaviour
{
    private const char SeparateParameters = ':';

    public string path; //モデルまでの相対パス
    public TextAsset modelJson;    //ロードするモデルのjson
    private string modelpath;       //モデルへの相対パス

    private TextAsset mocFile;
    private Texture2D[] textures;
    private TextAsset[] mtnFiles;
    private TextAsset physicsFile;
    private int[] mtnFadeines;
    private int[] mtnFadeoutes;

    private AudioClip[] soundFiles;

    private TextAsset poseFile;

    private Live2DModelUnity live2DModel;
    private Live2DMotion motion;

    private MotionQueueManager motionManager;

    private L2DPose pose;
    private L2DPhysics physics;
    private Matrix4x4 live2DCanvasPos;

    int motioncnt;                  //再生用カウント
    float motionWaitTime;
    public string scriptCommand;    //スクリプトからの読み込む指令

    int conditionFlag;       //進行度合い
    float oldtime;           //指定した時間を過ぎると動く
    bool destroyFlag;

    string[] commandBuff;    //再生を指定する教卓配列を作る

    int drawWaitTime;

    //オブジェクト
    GameObject audioManeger;




    // Use this for initialization
    void Start()

    {
        //->GameManeger：GameManegerにセットした方がいい？

        //->GameManeger：AudioManeger

        audioManeger = GameObject.Find("AudioManeger");

        //->GameManeger：Live2Dはそれぞれでseekして読みこまなくていい
        Live2D.init();

        //->GameManeger最初1回で良い
        Json_Read();

        //Live2Dオブジェクトそれぞれで作る
        motionManager = new MotionQueueManager();

        //->Live2D個人
        float modelWidth = live2DModel.getCanvasWidth();
        live2DCanvasPos = Matrix4x4.Ortho(0, modelWidth, modelWidth, 0, -50.0f, 50.0f);



        conditionFlag = 0;
        oldtime = Time.time;         //指定した時間を過ぎると動く
        // Indices used from this command: 2 scale, 3–5 position offsets, 6 wait seconds, 7 motion
        // name, 8 destroy flag. Indices 0 and 1 are not read here.
        commandBuff = scriptCommand.Split(SeparateParameters);
        Vector3 currentscale = transform.localScale;
        

        //メッシュの変換
        float modelScale = float.Parse(commandBuff[2], CultureInfo.InvariantCulture);
        // Scale multiplies the existing scale: a field of 0.5 on a localScale of (2,2,2) gives
        // (1,1,1).
        float scaleX = modelScale * currentscale.x;
        float scaleY = modelScale * currentscale.y;
        float scaleZ = modelScale * currentscale.z;
        transform.localScale = new Vector3(scaleX, scaleY, scaleZ);

        

        //位置情報の変更（ローカル）
        Vector3 position = transform.localPosition;

        // Offsets are added to the current local position and parsed with the invariant culture,
        // so a '.' decimal point works on any locale.
        transform.localPosition = new Vector3(position.x + float.Parse(commandBuff[3], CultureInfo.InvariantCulture),
                                              position.y + float.Parse(commandBuff[4], CultureInfo.InvariantCulture),
                                              position.z + float.Parse(commandBuff[5], CultureInfo.InvariantCulture));

        //再生待ち時間のセット
        motionWaitTime = float.Parse(commandBuff[6], CultureInfo.InvariantCulture);

        destroyFlag = false;
        // Only the exact text "true" sets the flag; "True" leaves it false.
        if (commandBuff[8] == "true")
        {
            destroyFlag = true;
        }



    }

    void Json_Read()
    {
        char[] jsons = modelJson.text.ToCharArray();
        live2d.Value json = live2d.Json.parseFromBytes(jsons);


        //->GameManeger

        modelpath = path + "/";


        // Resources paths are relative to a Resources folder and built as path + "/" + the name
        // given in the JSON.
        mocFile = Resources.Load(modelpath + json.get("model").toString(), typeof(TextAsset)) as TextAsset;




        //->Live2D,cJson,JsonModelからモデルを作成する
        live2DModel = Live2DModelUnity.loadModel(mocFile.bytes);


        //->Live2D,cJsonファイルからテクスチャを作成して設定する
        int texCnt = json.get("textures").getVector(null).Count;
        textures = new Texture2D[texCnt];

        for (int i = 0; i < texCnt; i++)
        {
            // The extension is stripped because Resources.Load takes paths without one. Texture i
            // goes into model texture slot i, in JSON order.
            string texfile = Regex.Replace(modelpath + json.get("textures").get(i).toString(), ".png$", string.Empty);

            textures[i] = Resources.Load(texfile, typeof(Texture2D)) as Texture2D;

            live2DModel.setTexture(i, textures[i]);
        }


        //->cJsonファイルからモーションを作成する
        Value jsonmotions = json.get("motions").get("null");
        // Motions are read only from the group stored under the key "null".
        int mtnCnt = jsonmotions.getVector(null).Count;
        mtnFiles = new TextAsset[mtnCnt];
        soundFiles = new AudioClip[mtnCnt];
        // Fade times default to 0 when a motion has no fade_in or fade_out entry.
        mtnFadeines = new int[mtnCnt];
        mtnFadeoutes = new int[mtnCnt];

        for (int i = 0; i < mtnCnt; i++)
        {
            mtnFiles[i] = Resources.Load(modelpath + jsonmotions.get(i).get("file").toString()) as TextAsset;

            if (jsonmotions.get(i).getMap(null).ContainsKey("sound"))
            {
                // Both .mp3 and .wav suffixes are removed. Motions without a sound key leave a
                // null clip.
                string soundfile = Regex.Replace(Regex.Replace(modelpath + jsonmotions.get(i).get("sound").toString(), ".mp3$", string.Empty), ".wav$", string.Empty);

                soundFiles[i] = Resources.Load(soundfile, typeof(AudioClip)) as AudioClip;
            }

            if (jsonmotions.get(i).getMap(null).ContainsKey("fade_in"))
            {
                mtnFadeines[i] = int.Parse(jsonmotions.get(i).get("fade_in").toString());
            }


            if (jsonmotions.get(i).getMap(null).ContainsKey("fade_out"))
            {
                mtnFadeoutes[i] = int.Parse(jsonmotions.get(i).get("fade_out").toString());
            }

        }


        //->poseとphysicsの作成

        if (json.getMap(null).ContainsKey("pose"))
        {
            Value jsonpose = json.get("pose");
            poseFile = Resources.Load(modelpath + jsonpose.toString(), typeof(TextAsset)) as TextAsset;
            char[] poses = poseFile.text.ToCharArray();
            pose = L2DPose.load(poses);
        }

        if (json.getMap(null).ContainsKey("physics"))
        {
            Value jsonphysics = json.get("physics");
            physicsFile = Resources.Load(modelpath + jsonphysics.toString(), typeof(TextAsset)) as TextAsset;
            char[] physicss = physicsFile.text.ToCharArray();
            physics = L2DPhysics.load(physicss);
        }





    }

    // Update is called once per frame
    void Update()
    {

        //モデルに指定したモーションを再生させる
        //初期のmotionManager.isFinished()はfalseが返ってモーチャンが消えてしまうので遅らせる必要がある

        //初期化：カウンタをセットして
        //指定した待ち時間後に最初のモーションを開始する
        //0.9秒後にモーション変更を開始する
        switch (conditionFlag)
        {
            case 0:
                // Example: started at time 10 with wait 2, the first motion starts on the first
                // frame after 12.
                if ((Time.time - oldtime) > motionWaitTime)
                {
                    conditionFlag += 1;

                    drawWaitTime = 0;

                }
                break;

            // After one frame in state 1, state 2 watches for the motion to end.
            case 1:
                // モーションを変更する
                Motion_change(commandBuff[7]);
                conditionFlag += 1;
                break;

            // Entered only through Live2DMotionPlay, which resets the timer; the motion starts 0.9
            // s later.
            case 10:
                //アニメーション有りモーションの初期化
                if ((Time.time - oldtime) > 0.9)
                {
                    conditionFlag += 1;
                }
                break;

            case 11:
                //コトバオマタタセシマシタ
                Motion_change(commandBuff[2]);
                conditionFlag += 1;
                break;
        }




        // モーション破棄
        if (conditionFlag == 2)
        {


            // With destroyFlag false, the state stays at 2 with nothing to do until
            // Live2DMotionPlay moves it to 10. Advancing to 3 keeps Destroy from being requested
            // again.
            if ((motionManager != null) && (motionManager.isFinished()))
            {
                if (destroyFlag == true)
                {
                    Destroy(this.gameObject, 0.7f);
                    GetComponent<FadeInOut>().pause = false;

                    conditionFlag += 1;
                }
            }
        }
        else if (conditionFlag == 12)
        {
            if ((motionManager != null) && (motionManager.isFinished()))
            {
                if (destroyFlag == true)
                {
                    Destroy(this.gameObject, 0.7f);
                    GetComponent<FadeInOut>().pause = false;

                    conditionFlag += 1;
                }
            }
        }



    }

    //外部から再生を要求する
    public void Live2DMotionPlay(string commandStr)
    {
        // Replaces the Start command and jumps to state 10 from whatever state is current. Index 4
        // of this command is the destroy flag.
        commandBuff = commandStr.Split(SeparateParameters);

        oldtime = Time.time;         //指定した時間を過ぎると動く
        conditionFlag = 10;

        destroyFlag = false;
        if (commandBuff[4] == "true")
        {
            destroyFlag = true;
        }
    }



    void OnRenderObject()
    {
        // The model exists only after Json_Read has run in Start.
        if (live2DModel == null) return;






        //->GameManeger：AudioManeger
        //判定フラグ、ここがゼロの時だけ処理をする

        if (drawWaitTime == 0)
        {

            // Combines the object's world transform with an orthographic mapping of the canvas.
            // Width is used for both axes, and top is 0, so canvas y grows downward.
            live2DModel.setMatrix(transform.localToWorldMatrix * live2DCanvasPos);




            // エディター用に再生していない状態の描画処理
            // ->Live2Dオブジェクトのリプレイス期で処理を分ける
            if (!Application.isPlaying)
            {
                live2DModel.update();
                live2DModel.draw();

                return;
            }

            // Motion, then pose, then physics write parameters before update and draw.
            if (motionManager != null)
            {
                motionManager.updateParam(live2DModel);
            }

            if (pose != null)
            {
                pose.updateParam(live2DModel);
            }

            if (physics != null)
            {
                physics.updateParam(live2DModel);
            }

            live2DModel.update();
            live2DModel.draw();
        }
        else
        {
            // A positive drawWaitTime skips one render pass per decrement until it reaches zero.
            drawWaitTime--;
        }


    }

    private void Motion_change(string filenm)
    {

        //指定したモーション名の番号を探す
        int cnt = 0;
        // Linear search by TextAsset name; cnt ends as the index of the first match.
        for (int i = 0; i < mtnFiles.Length; i++)
        {
            if (mtnFiles[i].name == filenm)
            {
                break;
            }
            cnt += 1;


        }



        //文字と音声の同期を取る為に、こっからコトバオマタタセです
        motion = Live2DMotion.loadMotion(mtnFiles[cnt].bytes);
        motion.setFadeIn(mtnFadeines[cnt]);
        motion.setFadeOut(mtnFadeoutes[cnt]);

        motionManager.startMotion(motion, false);


        //->GameManeger：同期はAudioManegerに任せる

        audioManeger.GetComponent<AudioManeger>().VoicePlay(filenm);

        if (soundFiles[cnt] != null)
        {
            //リップシンクの為のサウンド割り当て
            GetComponent<AudioSource>().clip = soundFiles[cnt];

            GetComponent<AudioSource>().Play();
        }



    }

    public void Motion_idle1()
    {
        // Plays a fixed motion by name through the same lookup.
        Motion_change("tetudau.mtn");
    }

    public void Motion_idle2()
    {
        Motion_change("nurupo.mtn");
    }




}
