/*
 * A scroll cue that, once scrolling crosses changeBgPosition, steps the BackGroundManeger object
 * to the next background, or back one when scrolled back, fading over transTime.
 */
using UnityEngine;

//スクロールで越えたときに背景を切り替えるキュー
public class BackImagePrefab : ScrollCuePrefab {

	public float transTime; //背景の切り替えにかける時間
	public float changeBgPosition; //背景の画像が切り替わる基準地点の割合

	protected override float ChangePosition { get { return changeBgPosition; } }

	protected override void NextSet () {
		GameObject.Find ("BackGroundManeger").GetComponent<BackGroundManeger> ().BackImageNextSet(transTime);
	}

	protected override void BeforeSet () {
		GameObject.Find ("BackGroundManeger").GetComponent<BackGroundManeger> ().BackImageBeforeSet(transTime);
	}
}
