/*
 * Shows a Unity Ads video and rewards a completed view by adding one to the "SpecialCoin" count in
 * PlayerPrefs, capped at 99. PlayAdMovie checks CanPlay, then Play maps the ad's ShowResult onto
 * the finished, failed or skipped handler; when no ad can play, the failure handler runs directly.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
 
public class MovieAdManager : MonoBehaviour
{
    // Use this for initialization
    private void Awake ()
    {
        Debug.Log("プラットフォームがUnityAdsに対応していません");
    }

    // UnityAdsがプレイ可能かチェック
    public bool CanPlay()
    {
        return Advertisement.isSupported && Advertisement.IsReady();
    }

    // 広告の再生
    // OnFinished:動画再生終了時の処理(任意)
    // OnFailed:動画再生失敗時の処理(任意)
    // OnSkipped:動画再生スキップ時の処理(任意)
    public void Play(Action OnFinished = null, Action OnFailed = null,
        Action OnSkipped = null) {
        ShowOptions showOptions = new ShowOptions ();
        Action<ShowResult> resultCallback = result => {
            // Each optional callback is null-checked, so callers may pass only the outcomes they
            // need; any other result invokes nothing.
            if (result == ShowResult.Finished) {
                if (OnFinished != null)
                    OnFinished();
            } else if (result == ShowResult.Failed) {
                if (OnFailed != null)
                    OnFailed();
            } else if (result == ShowResult.Skipped) {
                if (OnSkipped != null)
                    OnSkipped();
            }
        };
        showOptions.resultCallback = resultCallback;
        Advertisement.Show(null, showOptions);
    }

    public void PlayAdMovie()
    {
        // 利用可能かチェックします
        if (CanPlay()) {
            // 広告を再生する場合
            Play(OnFinished, OnFailed, OnSkipped);
        } else {
            // 広告利用不可時の通常処理を
            OnFailed();
        }
    }

    // 正常に動画再生が終了したとき
    private void OnFinished()
    {
        Debug.Log("完了");

        // GetInt returns 0 for a missing key, so the first reward stores 1.
        int coinNum = PlayerPrefs.GetInt("SpecialCoin");
        coinNum++;

        // A stored 99 becomes 100 here and is reset to 99, so rewards never raise the count past
        // 99.
        if (coinNum > 99)
        {
            coinNum = 99;
        }

        PlayerPrefs.SetInt("SpecialCoin", coinNum);
    }

    // 正常に再生できなかった場合
    private void OnFailed()
    {
        Debug.Log("失敗");
    }

    // ユーザーが動画再生をスキップした場合
    private void OnSkipped()
    {
        Debug.Log("キャンセル");
    }
}
