/*
 * Removes every child of the text window so a scene can be laid out again.
 */
using UnityEngine;

//スクロールするテキストウインドウ本体
public class TextWindowScroll : MonoBehaviour
{
	//古いテキストの除去（行ブロック、場面切替え画像、キュー、選択肢をすべて消す）
	public void TextWindowScrollInit()
	{
		foreach (Transform child in transform)
		{
			//消えるのはフレームの終わりなので、それまで動かないように止めておく
			child.gameObject.SetActive(false);
			Destroy(child.gameObject);
		}
	}
}
