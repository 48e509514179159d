/*
 * Base for cues laid in the scrolling text window: each frame it checks which side of its change
 * point the window has scrolled to, calling NextSet on crossing forward and BeforeSet on crossing
 * back. The starting side is recorded in Start, so a cue that begins already past fires nothing.
 */
using UnityEngine;

//テキストウインドウのスクロールで前後に越えたときに合図を出すキュー（BackGroundMusicPrefabと同じ判定）
public abstract class ScrollCuePrefab : MonoBehaviour {

	public float textWindowScrollEnd;//TextWindowのスクロールがどこで止まるか
	public float fontSize;//TextWindowに使われているフォントのサイズ
	public float fontSpace;//TextWindowに使われているフォントの空白の割合

	private GameObject textWindowScroll;//テキストウインドウのスクロール情報
	private GameObject scrollWindow;//テキストウインドウのスクロールウインドウ
	private Vector2 lPos;//プレハブの位置情報
	private RectTransform textWindowScrollRect;	//テキストウインドウのスクロール情報のRect情報
	private Rect scrollwindowSize;
	private int rangeFlag;

	protected abstract float ChangePosition { get; }//切り替わる基準地点の割合
	protected abstract void NextSet();//スクロールで越えたとき
	protected abstract void BeforeSet();//スクロールで戻ったとき

	// Use this for initialization
	void Start () {
		textWindowScroll = GameObject.Find ("TextWindowScroll");
		scrollWindow = GameObject.Find ("ScrollWindow");
		lPos = this.GetComponent<RectTransform>().anchoredPosition;
		textWindowScrollRect = textWindowScroll.GetComponent<RectTransform>();
		scrollwindowSize = scrollWindow.GetComponent<RectTransform> ().rect;
		rangeFlag = ObjectStateChk ();
	}

	// Update is called once per frame
	void Update () {
		int nextRangeFlag = ObjectStateChk();
		if (nextRangeFlag != rangeFlag) {
			if (nextRangeFlag != 0) {
				NextSet();
			} else {
				BeforeSet();
			}
			rangeFlag = nextRangeFlag;
		}
	}

	private int ObjectStateChk(){
		float scrollMath = textWindowScrollEnd-lPos.x-(textWindowScrollEnd/2) - textWindowScrollRect.anchoredPosition.x;
		// Example: scroll end 1000, cue x -200 and scroll x 0 give 700; with window width 1280 and
		// ChangePosition 0.5 the limit is 640, so the cue is not passed, while scroll x 100 gives
		// 600 and passes it.
		if (scrollMath > scrollwindowSize.width * ChangePosition) {
			return 0;//まだ越えていない
		}
		return 1;//越えた
	}
}
