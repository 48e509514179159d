/*
 * Watches this prefab's position against the horizontally scrolling text window and tells
 * AudioManeger to move the scene music forward or back when a threshold is crossed. Start finds
 * the scroll objects and AudioManeger by name and records positions, and Update recomputes which
 * side of the threshold the prefab is on each frame, reporting only changes.
 */
using UnityEngine;

public class BackGroundMusicPrefab : MonoBehaviour {

	public float textWindowScrollEnd;//TextWindowのスクロールがどこで止まるか
	public float fontSize;//TextWindowに使われているフォントのサイズ
	public float fontSpace;//TextWindowに使われているフォントの空白の割合
	public float transTime; //BackGroundPlyaerTimeの設定値
	public float changeBgPosition; //BackGroundPlayerの設定値（BackGroundLightの画像が切り替わる基準地点の割合）
	public GameObject testTextBox;

	private GameObject textWindowScroll;//テキストウインドウのスクロール情報
	private GameObject scrollWindow;//テキストウインドウのスクロールウインドウ
	private GameObject audioManeger;//音源関係の処理クラス
	private Vector2 lPos;//プレハブの位置情報
	private Vector2 scrollPos;//スクロールしているオブジェクトの位置情報
	private RectTransform textWindowScrollRect;	//テキストウインドウのスクロール情報のRect情報
	private Rect scrollwindowSize;
	private int rangeFlag;
	private ScrollWindow scrollWindowScript;

	// Use this for initialization
	void Start () {
		textWindowScroll = GameObject.Find ("TextWindowScroll");
		scrollWindow = GameObject.Find ("ScrollWindow");
		audioManeger = GameObject.Find ("AudioManeger");
		testTextBox = GameObject.Find ("testText");
		scrollWindowScript = scrollWindow.GetComponent<ScrollWindow> ();
		// Recorded once, so moving this prefab after Start does not shift its threshold.
		lPos = this.GetComponent<RectTransform>().anchoredPosition;
		textWindowScrollRect = textWindowScroll.GetComponent<RectTransform>();
		scrollwindowSize = scrollWindow.GetComponent<RectTransform> ().rect;
		rangeFlag = ObjectStateChk ();
	}
	
	// Update is called once per frame
	void Update () {
		int nextRangeFlag = ObjectStateChk();
		// ObjectStateChk returns only 0 or 1, so a change means crossing forward (0 to 1, next
		// track) or back (1 to 0, previous track), each moving AudioManeger's shared nowDrawBack
		// by one.
		if (nextRangeFlag!=rangeFlag) {
			switch (rangeFlag) {
			case 0:
				if (nextRangeFlag!=0){
					audioManeger.GetComponent<AudioManeger> ().BackGroundMusicNextSet(transTime);
				}
				break;
			case 1:
				if (nextRangeFlag==0){
					audioManeger.GetComponent<AudioManeger> ().BackGroundMusicBeforeSet(transTime);
				}
				break;
			case 2:
				if (nextRangeFlag==0){
					audioManeger.GetComponent<AudioManeger> ().BackGroundMusicBeforeSet(transTime);
				}
				break;
			}
			rangeFlag = nextRangeFlag;
		}
	}

	private int ObjectStateChk(){
		scrollPos = textWindowScrollRect.anchoredPosition;
		// Reduces to textWindowScrollEnd/2 - lPos.x - scrollPos.x. Example: end 2000, lPos.x 300
		// and scroll x -200 give 900, above a threshold of 400 (width 800, changeBgPosition 0.5),
		// so 0; scroll x 400 gives 300, so 1.
		float scrollMath = textWindowScrollEnd-lPos.x-(textWindowScrollEnd/2) - scrollPos.x;
		int outRangeFlag;
		if (scrollMath > scrollwindowSize.width * changeBgPosition) {
			outRangeFlag = 0;//まだ越えていない
		} else {
			outRangeFlag = 1;//越えた
		}
		return outRangeFlag;
	}
}
