/*
 * A scroll cue that steps the AudioManeger object's sound-effect position forward when scrolling
 * crosses changeSEPosition, and back when scrolled back.
 */
using UnityEngine;

//スクロールで越えたときにSEを鳴らすキュー
public class SoundEffectPrefab : ScrollCuePrefab {

	public string playSEname; //再生するSEの名前
	public float changeSEPosition; //SEが鳴る基準地点の割合

	protected override float ChangePosition { get { return changeSEPosition; } }

	protected override void NextSet () {
		GameObject.Find ("AudioManeger").GetComponent<AudioManeger> ().SoundEffectNextSet();
	}

	protected override void BeforeSet () {
		GameObject.Find ("AudioManeger").GetComponent<AudioManeger> ().SoundEffectBeforeSet();
	}
}
