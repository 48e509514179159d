/*
 * Holds the background sprites of one scene in order and cross-fades the on-screen Image between
 * them. Scroll cues call BackImageNextSet or BackImageBeforeSet, which move nowDrawBack by one and
 * queue the new index with its fade time. Update starts one BackImageChange coroutine at a time
 * for the head of that queue, and the coroutine removes the entry when it is done, so queued
 * changes play in turn. BackImageWindowInit drops all of that and shows the first sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

//背景画像をつかさどるクラス（AudioManegerのBGM部分と同じ作り）
public class BackGroundManeger : MonoBehaviour {
	public Image backGroundImage;//背景を表示するイメージ
	/// <summary>
	/// Moves as soon as a cue fires, ahead of the fade that shows the new image.
	/// </summary>
	public int nowDrawBack;
	bool backImageFadeFlag;
	private struct BackImageData
	{
		public string name;
		public Sprite backImage;
		public BackImageData(string name, Sprite backImage) 
		{ 
			this.name = name;
			this.backImage = backImage;
		} 
	}
	private struct BackImageWork
	{
		public int num;
		public float transTime;
		public BackImageWork(int num, float transTime) 
		{ 
			this.num = num;
			this.transTime = transTime;
		} 
	}
	private List<BackImageData> sceneBackImage = new List<BackImageData>();
	private List<BackImageWork> backImageArray = new List<BackImageWork>();

	//背景の切り替えチェック
	void Update () {
		if (!backImageFadeFlag && backImageArray.Count != 0){
			backImageFadeFlag = true;
			StartCoroutine(BackImageChange(backImageArray[0].transTime));
		}
	}
	//シーンの背景の初期化、最初の画像をすぐに表示する
	public void BackImageSceneInit(string backImageName){
		sceneBackImage.Clear();
		BackImageCash(backImageName);
		BackImageWindowInit();
	}
	//メッセージ変わるたびに呼ばれる背景をセット
	public void BackImageCash(string name){
		Sprite sprite = Resources.Load<Sprite>(name);
		BackImageData work = new BackImageData(name, sprite);
		sceneBackImage.Add(work);
	}
	//テキストをシーンの頭から並べなおしたときは最初の背景に戻す
	public void BackImageWindowInit(){
		//切り替え途中のものは止める
		StopAllCoroutines();
		backImageFadeFlag = false;
		nowDrawBack = 0;
		backImageArray.Clear();
		// Throws on an empty sceneBackImage, so at least one sprite must be cached first.
		backGroundImage.sprite = sceneBackImage[0].backImage;
		backGroundImage.color = Color.white;
	}
	//今表示している背景の名前（栞に保存する）
	public string NowBackImageNameGet(){
		return sceneBackImage[nowDrawBack].name;
	}
	//背景を変更したことをセットする
	public void BackImageNextSet(float ttime){
		this.nowDrawBack++;
		BackImageWorkAdd(this.nowDrawBack, ttime);
	}
	//背景を変更したことをもとに戻すようにセット
	public void BackImageBeforeSet(float ttime){
		this.nowDrawBack--;
		BackImageWorkAdd(this.nowDrawBack, ttime);
	}
	//作業リスト追加
	private void BackImageWorkAdd(int num, float time){
		BackImageWork work = new BackImageWork(num, time);
		backImageArray.Add(work);
	}
	//背景の入れ替え、半分の時間で消して残りの時間で出す
	IEnumerator BackImageChange(float interval){
		// Example: interval 2 fades the old image out over 1 second, swaps the sprite while it is
		// invisible, then fades the new one in over 1 second.
		yield return StartCoroutine(BackImageFade(1f, 0f, interval / 2));
		backGroundImage.sprite = sceneBackImage[backImageArray[0].num].backImage;
		yield return StartCoroutine(BackImageFade(0f, 1f, interval / 2));
		backImageFadeFlag = false;
		backImageArray.RemoveAt(0);
	}
	IEnumerator BackImageFade(float from, float to, float interval){
		float time = 0;
		while(time <= interval){
			backGroundImage.color = new Color(1f, 1f, 1f, Mathf.Lerp(from, to, time / interval));
			time += Time.deltaTime;
			yield return 0;
		}
		// Frames rarely end exactly on interval, so the end alpha is set after the loop.
		backGroundImage.color = new Color(1f, 1f, 1f, to);
	}
}
