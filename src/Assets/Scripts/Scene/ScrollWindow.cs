/*
 * Lays out vertical Japanese text in a horizontally scrolling Unity UI window, with columns placed
 * from right to left. TextWindowInitScroll is the entry point: it measures the text window, has
 * PageAllTextInit split each script entry into columns (GetOneLineText picks each cut) while
 * summing the scroll width, widens the window to that width, then TextLintObjectInit instantiates
 * column, image, background, sound and menu objects. OneTextLinePrint fills one column object with
 * per-character boxes, spaced using GetOneLineOffset. All of these share the layout fields set
 * during initialization, so TextWindowInitScroll must run before the other methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

public class ScrollWindow : MonoBehaviour
{
	public GameObject characterBoxPrefab;  //文字棒のプレハブ
	public GameObject lineBoxPrefab;       //行ブロックのプレハブ
	
	public GameObject textWindow;          //会話テキストウィンドー
	public GameObject textFixWindow;       //固定会話テキストウィンドウ（背面）
	public GameObject imageCutObject;      //ハンドラースクリプト入りの場面切替え画像コンテナ
	public GameObject menuObject;          //会話ブロック内選択肢オブジェクト
	public GameObject backImageObject;     //ハンドラースクリプト入りの背景画像切替えコンテナ
	public GameObject backGroundMusicObj;  //BGM変更コンテナ
	public GameObject soundEffectObj;      //SE再生コンテナ
	
	public GameObject AudioManegerObj;
	/// <summary>
	/// Its ScriptManegerScroll component supplies the menu condition strings, the menu texts and
	/// the choice click handlers used at the end of TextLintObjectInit.
	/// </summary>
	public GameObject scriptManegerScroll;
	
	public GameObject testTextBox;
	
	/// <summary>
	/// fontSize is the base unit for every measure here; fontSpace scales the advance between
	/// glyphs down a column and lineSpace scales the pitch between columns.
	/// </summary>
	public float fontSize = 38.0f;
	public float fontSpace = 1.0f;
	public float lineSpace = 1.8f;
	/// <summary>
	/// This is shared state: a fontcolor command in OneTextLinePrint overwrites it, and the new
	/// colour stays in effect for later glyphs and later calls.
	/// </summary>
	public Color fontColor = new Color (0f, 0f, 0f, 1f);
	
	private GameObject canvasWork;
	private GameObject lineObject;
	
	private List<GameObject> lineObjectBuff = new List<GameObject>();
	
	/// <summary>
	/// characterCount is how many full-size glyphs fit down one column and lineCount how many
	/// columns fit across the window; both casts truncate toward zero.
	/// </summary>
	private int characterCount, lineCount;
	/// <summary>
	/// These are the margins left over when the whole counts are centred in the window; topSpace
	/// also sets the usable column height and the vertical placement of images and menus.
	/// </summary>
	private float sideSpace, topSpace;
	/// <summary>
	/// zeroPosX and zeroPosY are the local position of the first, rightmost column's top glyph;
	/// they are computed only after the window has been widened.
	/// </summary>
	private float zeroPosX, zeroPosY;
	/// <summary>
	/// heightMax is the usable column height (window height minus both top margins); scrollWinWidth
	/// is the summed width of all columns, cut images and menu slots, and is also handed to each
	/// spawned prefab.
	/// </summary>
	private float heightMax, scrollWinWidth;
	
	/// <summary>
	/// Separates the fields of both whole-entry commands ("&lt;/NAME:...") and inline commands
	/// ("{name:...}").
	/// </summary>
	private const char SeparateParameters = ':';
	
	/// <summary>
	/// pageTextAll and pageParagraphFlag are parallel lists filled together by PageAllTextInit, one
	/// item in each per column or command, and TextLintObjectInit reads them by the same index. A
	/// flag of 0 marks an empty line, a command or a paragraph's last column; otherwise it holds
	/// the characters still left in the paragraph.
	/// </summary>
	private List<string> pageTextAll = new List<string>();
	private List<int> pageParagraphFlag = new List<int>();
	
	/// <summary>
	/// Full-width glyphs listed here are rotated 270 degrees when drawn so dashes and brackets
	/// follow the vertical flow.
	/// </summary>
	private string turnCheckChar = "ー－―─「」『』（）＜＞［］｟｠｛｝〔〕〘〙〈〉《》【】〖〗＝…〜";
	/// <summary>
	/// These punctuation marks are shifted toward the upper right of their cell when drawn.
	/// </summary>
	private string kutoutenChar = "、。";
	/// <summary>
	/// Small-form kana: measured at 0.8 of a full glyph in both measuring loops and nudged up and
	/// right when drawn.
	/// </summary>
	private string shouKanaChar = "ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ";
	//２つの辞書検索方式：中差し込みなので開始＆終了文字の適正性確認を行う
	private string buttomNGCheckChar = "「『（＜［｟｛〔〘〈《【〖〝‘”[(<";
	/// <summary>
	/// buttomNGCheckChar lists characters that may not end a column (opening brackets and quotes)
	/// and topNGCheckChar those that may not start one (closing brackets, punctuation, small kana);
	/// GetOneLineText moves a cut backwards while either rule is broken.
	/// </summary>
	private string topNGCheckChar = "！ー─…」』）＞］｠｝〕〙〉》】〗〟’、。])>ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ";
	
	/// <summary>
	/// The metrics from the window rect feed PageAllTextInit's column splitting, so they are set
	/// first. Example with a 1000x600 window and the default 38 / 1.0 / 1.8: characterCount =
	/// (int)(600/38) = 15, lineCount = (int)(1000/68.4) = 14, topSpace = (600 - 14*38 - 38)/2 = 15,
	/// heightMax = 570.
	/// </summary>
	public void TextWindowInitScroll(List<string> pageTextAllStringInit, int menuLine)
	{
		//表示ウィンドウサイズの情報を取得
		Rect rect = textWindow.GetComponent<RectTransform> ().rect;
		//会話ブロック１行あたりの最大文字数を求める
		characterCount = (int)(rect.height / (fontSpace * fontSize));
		//１画面当たりに表示できる最大行数を求める
		lineCount = (int)(rect.width / (lineSpace * fontSize));
		//１画面内左右余白を求める
		sideSpace = (rect.width - ((lineCount - 1) * lineSpace * fontSize + fontSize)) / 2;
		//１行内上下余白を求める
		topSpace = (rect.height - ((characterCount - 1) * fontSpace * fontSize + fontSize)) / 2;
		//行による高さ限界（余白考慮）を求める
		heightMax = rect.height - topSpace * 2;
		
		//会話ブロック内のページ送りテキストから横スクロールバー用テキスト情報を作成
		//本文だけでは足りない、行がないとスクロールバー下端ブランクになる
		scrollWinWidth = PageAllTextInit (pageTextAllStringInit);
		// Each menu line reserves 2.5 font sizes, the same step TextLintObjectInit takes for every
		// shown menu entry, plus one font size of trailing room; two menu lines add 2*95 + 38 =
		// 228.
		scrollWinWidth += menuLine * fontSize * 2.5f + fontSize;
		
		//会話ブロックボックスサイズを変更して会話文に従った横スクロール表示を可能とする
		textWindow.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, scrollWinWidth);
		
		//会話ブロック非表示によりスクロールしない状態で表示されてしまうのを回避
		Vector2 tempVec2 = new Vector2 (0f, 0f);
		textWindow.GetComponent<RectTransform> ().anchoredPosition = tempVec2;
		
		//会話テキストの最上位置の座標にあわせて置きなおす
		rect = textWindow.GetComponent<RectTransform> ().rect;
		// The rect is read again after the resize, so zeroPosX follows the widened width: for a
		// scroll width of 3000 it is 1500 - 38 = 1462. zeroPosY puts the first glyph half a font
		// size below the top margin.
		zeroPosX = rect.width / 2 - fontSize;
		zeroPosY = rect.height / 2 - topSpace - fontSize / 2;
		
		//会話ウィンドウサイズ変更を完了してからテキストオブジェクトを配置
		TextLintObjectInit (menuLine);
		
	}

	/// <summary>
	/// Puts the scroll back at position zero, the same state TextWindowInitScroll leaves it in.
	/// </summary>
	public void SceneTopButton()
	{
		Vector2 tempVec2 = new Vector2 (0f, 0f);
		textWindow.GetComponent<RectTransform> ().anchoredPosition = tempVec2;
	}
	
	public void SceneEndButton()
	{
		// The target x is the scroll width minus this object's visible width, e.g. 3000 - 1000 =
		// 2000 for the far end.
		float sizeDeltaWidth = this.gameObject.GetComponent<RectTransform> ().rect.width;
		
		//右ゼロ起点のため横スクロール幅より障子画面窓幅を差し引いてスクロール幅を算出
		Vector2 tempVec2 = new Vector2 (scrollWinWidth - sizeDeltaWidth, 0f);
		
		textWindow.GetComponent<RectTransform> ().anchoredPosition = tempVec2;
	}
	
	public void OneScreenForwardButton()
	{
		//右ゼロ起点のため＋側へスクロール
		
		//障子画面のサイズを取得
		Rect sizeRect = this.gameObject.GetComponent<RectTransform> ().rect;
		
		// The step is one window width less one column pitch, so one column of the previous view
		// stays visible: 1000 - 38*1.8 = 931.6.
		Vector2 tempVec2 = new Vector2 (sizeRect.width - fontSize * lineSpace, 0f);
		
		textWindow.GetComponent<RectTransform> ().anchoredPosition += tempVec2;
	}
	
	public void OneScreenBackButton()
	{
		//右ゼロ起点のため－側へスクロール
		
		//障子画面のサイズを取得
		Rect sizeRect = this.gameObject.GetComponent<RectTransform> ().rect;
		
		// Same step as OneScreenForwardButton, applied in the opposite direction.
		Vector2 tempVec2 = new Vector2 (sizeRect.width - fontSize * lineSpace, 0f);
		
		textWindow.GetComponent<RectTransform> ().anchoredPosition -= tempVec2;
	}	
	
	/// <summary>
	/// Rebuilds both lists from scratch and returns the summed width, also storing it in
	/// scrollWinWidth. Each text column and each empty entry adds one column pitch (68.4 at the
	/// defaults), a CUTIMAGE adds its scaled image width, and other commands add nothing.
	/// </summary>
	public float PageAllTextInit(List<string> pageTextAllString)
	{
		pageParagraphFlag.Clear ();
		pageTextAll.Clear ();
		
		int i=0;
		scrollWinWidth = 0;
		
		for(int j=0; j<pageTextAllString.Count; j++)
		{
			string buff = pageTextAllString [j];
			int buffLength = buff.Length;
			
			//改行命令は空文字列で判断すること
			if(buffLength==0)
			{
				// An empty entry becomes one blank column; it then also reaches the text branch
				// below, where the while loop does nothing because the length is 0.
				pageParagraphFlag.Add(buffLength);
				pageTextAll.Add(string.Empty);
				scrollWinWidth = scrollWinWidth + fontSize * lineSpace;
				i++;
			}
			
			//切替え画像（／CUTIMAGE:\image1、／CUTIMAGE:A/image2など）があれば表示、
			//次のCUTIMAGE表示命令まで画像固定表示、次のCUTIMAGE画像があって初めて切替えられる
			//切替え画像の場合は横幅に１文字分が加算される
			if (buffLength > 1 && buff.Substring (0, 2) == "</") 
			{
				string subBuff2 = buff.Substring (2);
				// "</CUTIMAGE:name" loses its "</" prefix and splits into ["CUTIMAGE", "name"];
				// index 0 is always the command name.
				string[] subBuff3 = subBuff2.Split (SeparateParameters);
				
				if (subBuff3 [0] == "CUTIMAGE") 
				{
					Sprite tSprite = Resources.Load<Sprite>(subBuff3 [1]);

					//窓サイズと会話ダイアロボックスのサイズは同一のため切替え画像サイズは窓と同一
					Rect rect = textWindow.GetComponent<RectTransform> ().rect;
					// Images fill the window height and keep their aspect ratio, e.g. a 1600x900
					// sprite in a 600-high window is 600*1.778 ≈ 1066.7 wide. TextLintObjectInit
					// computes the same figure so its posX stays in step with this width.
					float cutBackWidthOffset = (rect.height) * (tSprite.bounds.size.x / tSprite.bounds.size.y);

					//場面切替え横サイズ分をスクロール幅に加算する
					scrollWinWidth += cutBackWidthOffset;
					
					pageTextAll.Add (buff);
					pageParagraphFlag.Add(0);
				}
				else 
				{
					//上記条件で使用しないだけのコマンド
					pageTextAll.Add (buff);
					// Commands other than CUTIMAGE take no width, matching TextLintObjectInit,
					// which places them without moving posX.
					pageParagraphFlag.Add(0);
				}
			} 
			else 
			{
				//一行分のみ文字列を取得
				while (buffLength > 0) 
				{
					// Each pass cuts one column from the front of what remains; the flag stores
					// the characters left after it (markup included), so a 40-character paragraph
					// split 15/15/10 gets flags 25, 10, 0.
					string pageString = GetOneLineText (buff);
					//判定用文字数減算
					buffLength = buffLength - pageString.Length;
					//段落が終わって次の段落に入るとき
					pageParagraphFlag.Add(buffLength);
					
					pageTextAll.Add (pageString);
					i++;
					scrollWinWidth = scrollWinWidth + fontSize * lineSpace;
					//取り出し済み文字列を削除
					buff = buff.Remove (0, pageString.Length);
				}
			}
		}
		
		return scrollWinWidth;
	}
	
	/// <summary>
	/// Takes glyphs while the measured height is below heightMax - fontSize + 2: full-size 38,
	/// small kana 30.4, half-width 19 at the defaults. With heightMax 570 the limit is 534; 14 full
	/// glyphs reach 532, so a 15th is taken (570) and the loop stops at characterCount glyphs.
	/// </summary>
	private string GetOneLineText(string inText)
	{
		float dispLengthTotal = 0;
		char[] charArray = inText.ToCharArray ();
		int charPos = 0;
		//行末手前に表示できない禁則処理は重複するため次行へ追い出すが、
		//行末手前に表示できて次行頭に表示できない場合は、行途中禁則文字が継続する分をIndexで抽出する
		
		//追加し始めた文字が１行分を超えるまで、省略文字で切り分けて、全体長を算出する
		while (dispLengthTotal < heightMax - fontSize + 2 && charPos < inText.Length) 
		{
			// A '{' starts an inline command read up to the next '}', so the command text must be
			// closed within the string.
			if (charArray [charPos] == '{') 
			{
				//ルビ文字で１行分を超えたらその前にルビ文字を積んで判定を終わる
				//ルビ文字列が１行分を超えたらturn処理前にルビ積みで判定を終わる
				int savePos = charPos;
				
				charPos++;
				string condiCommand = string.Empty;
				while (charArray [charPos] != '}') 
				{
					condiCommand = condiCommand + charArray [charPos];
					charPos++;
				}
				//閉じかっこ分進める
				charPos++;
				
				string[] parameters = condiCommand.Split (SeparateParameters);
				switch (parameters [0]) 
				{
				case "rubi":
					// The command takes the larger of two lengths: parameters[2] at full size or
					// parameters[1] at half size, compared with integer division. For
					// {rubi:かんじ:漢字}, 2 > 3/2 = 1, so it measures 2*38 = 76 (half-size 3*19 = 57
					// fits inside).
					if (parameters [2].Length > parameters [1].Length / 2) 
					{
						dispLengthTotal += fontSize * fontSpace * (parameters [2].Length);
					} 
					else 
					{
						dispLengthTotal += (fontSize / 2) * fontSpace * (parameters [1].Length);
					}
					break;
					
				case "tatechuyoko":
					//１文字分のみ加算、同ブロック内で表示に支障がある(予定)
					dispLengthTotal += fontSize * fontSpace;
					break;
				}
				
				//１行分を超えたら閉じかっこの前で判定を終了する
				if (dispLengthTotal > heightMax - fontSize + 2)
				{
					// A command that crosses the limit is moved whole to the next column by
					// restoring the cut to its '{'; the loop then ends because the total is
					// already past the limit.
					charPos = savePos;
				}
				
			} 
			else 
			{
				// CharByteCheck true means a full-width glyph; only these can be small kana, which
				// take 0.8 of the height.
				if (CharByteCheck (charArray [charPos]) || charArray [charPos] == '〜') 
				{
					if (shouKanaChar.IndexOf (charArray [charPos].ToString ()) != -1) 
					{
						dispLengthTotal += fontSize * 0.8f * fontSpace;
					} 
					else 
					{
						dispLengthTotal += fontSize * fontSpace;
					}
				} 
				else 
				{
					dispLengthTotal += (fontSize / 2) * fontSpace;
				}
				//処理の前置きで{も処理するためインクリメントは最後に実行する
				charPos++;
			}
		}
		
		//正常な位置文字列を抽出できたら、改行禁則文字の出し忘れを抽出分から削除する
		if (charPos < inText.Length) 
		{
			// Adjustments apply only when text remains; otherwise the whole remainder is returned
			// as the last column.
			bool NGCharCheck = true;
			
			//２つの辞書検索方式：中差し込みなので開始＆終了文字の適正性確認を行う
			while (NGCharCheck) 
			{
				// If the next column would start with 。 the preceding glyph is pulled across with
				// it; if this column would end with 「 that bracket moves down. The loop repeats so
				// chains of such characters move together.
				if (buttomNGCheckChar.IndexOf (inText.Substring (charPos-1, 1)) != -1
				    || topNGCheckChar.IndexOf (inText.Substring (charPos, 1)) != -1)
				{
					charPos--;
					//コマンドの途中に戻ったら開きかっこの前まで戻す
					string lineHead = inText.Substring (0, charPos);
					// If the step back lands inside a {...} command (last '{' after the last '}'
					// in the kept part), the cut jumps to that '{' so a command is never split.
					if (lineHead.LastIndexOf ('{') > lineHead.LastIndexOf ('}'))
					{
						charPos = lineHead.LastIndexOf ('{');
					}
				} 
				else 
				{
					NGCharCheck = false;
				}
			}
			
		}
	
		// The returned column keeps its command markup intact; OneTextLinePrint and
		// GetOneLineOffset parse it again.
		return inText.Substring (0, charPos);
	}
	
	//会話ブロック上に置く会話テキストを会話ウィンドウにあわせて置きなおし
	public void TextLintObjectInit(int menuLine)
	{
		// posX starts at the first column and moves left per item; posY stays 0 here, so every
		// item is aligned to zeroPosY or to the top margin.
		float posX = zeroPosX;
		float posY = 0f;
		
		//１行分の会話テキストを置く
		for(int i=0; i<pageTextAll.Count; i++)
		{
			string subBuff = string.Empty;
			// Only strings longer than two characters are checked for the "</" command prefix.
			if (pageTextAll [i].Length > 2) 
			{
				subBuff = pageTextAll [i].Substring (0, 2);
			}
			
			if (subBuff == "</") 
			{
				string subBuff2 = pageTextAll [i].Substring (2);
				string[] subBuff3 = subBuff2.Split (SeparateParameters);
				
				switch (subBuff3 [0]) 
				{
				case "CUTIMAGE":
					{
						GameObject cutImage;
						
						//場面切替え画像のプリファブボックスを作成
						cutImage = GameObject.Instantiate (imageCutObject);
						
						//子供の親子関係に成り代わる
						cutImage.transform.SetParent (textWindow.GetComponent<RectTransform> (), false);
						
						//切替え画像のサイズを取得
						Sprite refSprite = Resources.Load<Sprite>(subBuff3 [1]);
						
						//指定場面切替え画像のサイズを取得
						Rect rect = textWindow.GetComponent<RectTransform> ().rect;
						
						//窓サイズと会話ダイアロボックスのサイズは同一のため切替え画像サイズは窓と同一
						float cutBackWidthOffset = (rect.height) * (refSprite.bounds.size.x / refSprite.bounds.size.y);

						//場面切替え横サイズの調整
						cutImage.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (
							RectTransform.Axis.Horizontal, cutBackWidthOffset);
						
						//場面切替え縦サイズ調整
						cutImage.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (
							RectTransform.Axis.Vertical, rect.height);
						
						//場面切替え画像の表示位置と表示スケールを変更する
						Vector2 tempVec2 = new Vector2 (posX - cutBackWidthOffset / 2 + fontSize * lineSpace / 2, 
							-(posY + heightMax / 2 + topSpace));
						// x = posX - width/2 + half a column pitch puts the image's right edge on
						// the right edge of the current column slot; y = -(heightMax/2 + topSpace)
						// equals minus half the window height, -300 for a 600-high window.
						cutImage.GetComponent<RectTransform> ().anchoredPosition = tempVec2;
						
						//場面切替え画像と置き換える
						cutImage.GetComponent<Image> ().sprite = refSprite;
						
						// The next column's slot then starts exactly at the image's left edge.
						posX = posX - cutBackWidthOffset;
						
					}
					break;
					
				case "BACKIMAGE":
					{
						//背景画像の切替え表示
						
						GameObject backGround;
						
						//会話ウィンドウのサイズ情報を取得して指定切替え画像の挿入位置を検査する
						//会話ウィンドウの窓サイズを取得
						Rect setRect = GetComponent<RectTransform> ().rect;
						
						//背景切替え命令を新たに入れた場面とその画像サイズでスクロール幅は再度算出される
						//会話ウィンドウの幅は、テキスト位置＋１行文字＋窓幅半分の余白とあまりを加算した値である
						//一行のText上の位置を算出する
						//+入れた新規情報ボックスサイズが＋に加算されて幅が違ってしまう
						//本来は0.0～の位置
						
						//0.1以下の位置指定文字列が入っていた場合が危ないので0.1は強制下駄を履く
						float setBgPosition = float.Parse (subBuff3 [3], CultureInfo.InvariantCulture);
						// Index 2 is the transition time and index 3 the position, parsed with the
						// invariant culture so '.' is the decimal mark on any locale.
						// scrollWinWidth/2 - posX divided by this window's width expresses the
						// slot in window widths; e.g. (3000/2 - 462)/1000 = 1.038, so a requested
						// 1.5 is logged and clamped to 0.938.
						float bgDispPosition = (scrollWinWidth - posX) - scrollWinWidth / 2;
						if (setBgPosition > (bgDispPosition / setRect.width)) 
						{
							string ermsg = "ERR!!! 不正な位置にBACKIMAGEが置かれています。シーン冒頭１画面以内には、BACKIMAGEコマンドを置く事ができません。";
							Debug.Log(ermsg);
							setBgPosition = (bgDispPosition / setRect.width) - 0.1f;
						}
						
						// The spawned object takes no width, so posX is left unchanged after it is
						// placed.
						backGround = Instantiate (backImageObject);
						
						//会話ウィンドウの子供に成り代わる
						backGround.transform.SetParent (textWindow.GetComponent<RectTransform> (), false);
						
						//文字表示開始位置と合わせる
						Vector2 tempVec2 = new Vector2(posX, posY + zeroPosY);
						backGround.GetComponent<RectTransform> ().anchoredPosition = tempVec2;
						// The prefab receives the scroll end and font metrics alongside its
						// position.
						backGround.GetComponent<BackImagePrefab> ().textWindowScrollEnd = scrollWinWidth;
						backGround.GetComponent<BackImagePrefab> ().fontSize = fontSize;
						backGround.GetComponent<BackImagePrefab> ().fontSpace = fontSpace;
						
						backGround.GetComponent<BackImagePrefab> ().transTime = float.Parse (subBuff3[2], CultureInfo.InvariantCulture);
						backGround.GetComponent<BackImagePrefab> ().changeBgPosition = setBgPosition;
						
					}
					break;
					
				case "BGMCHANGE":
					{
						//サウンドキューの変更
						
						GameObject backGround;
						
						//会話ウィンドウのサイズ情報を取得して指定切替え画像の挿入位置を検査する
						//会話ウィンドウの窓サイズを取得
						Rect setRect = GetComponent<RectTransform> ().rect;
						
						//背景切替え命令を新たに入れた場面とその画像サイズでスクロール幅は再度算出される
						//会話ウィンドウの幅は、テキスト位置＋１行文字＋窓幅半分の余白とあまりを加算した値である
						//一行のText上の位置を算出する
						//+入れた新規情報ボックスサイズが＋に加算されて幅が違ってしまう
						
						float setBgPosition = float.Parse (subBuff3 [3], CultureInfo.InvariantCulture);
						// Same range check and clamp as BACKIMAGE, applied to the position in
						// index 3.
						float bgDispPosition = (scrollWinWidth - posX) - scrollWinWidth / 2;
						if (setBgPosition > (bgDispPosition / setRect.width)) 
						{
							string ermsg = "ERR!!! 不正な位置にBACKIMAGEが置かれています。シーン冒頭１画面以内には、BACKIMAGEコマンドを置く事ができません。";
							Debug.Log(ermsg);
							setBgPosition = (bgDispPosition / setRect.width) - 0.1f;
						}
						
						// Spawns the BGM container and fills its BackGroundMusicPrefab with the
						// same fields as a BACKIMAGE.
						backGround = Instantiate (backGroundMusicObj);
						
						//会話ウィンドウの子供に成り代わる
						backGround.transform.SetParent (textWindow.GetComponent<RectTransform> (), false);
						
						//文字表示開始位置と合わせる
						Vector2 tempVec2 = new Vector2(posX, posY + zeroPosY);
						backGround.GetComponent<RectTransform> ().anchoredPosition = tempVec2;
						backGround.GetComponent<BackGroundMusicPrefab> ().textWindowScrollEnd = scrollWinWidth;
						backGround.GetComponent<BackGroundMusicPrefab> ().fontSize = fontSize;
						backGround.GetComponent<BackGroundMusicPrefab> ().fontSpace = fontSpace;
						
						backGround.GetComponent<BackGroundMusicPrefab> ().transTime = float.Parse (subBuff3[2], CultureInfo.InvariantCulture);
						backGround.GetComponent<BackGroundMusicPrefab> ().changeBgPosition = setBgPosition;
								
					}
					break;
					
				case "SEPLAY":
					{
						//サウンドキューの変更
						
						GameObject soundEffect;
						
						//会話ウィンドウのサイズ情報を取得して指定切替え画像の挿入位置を検査する
						//会話ウィンドウの窓サイズを取得
						Rect setRect = GetComponent<RectTransform> ().rect;
						
						//背景切替え命令を新たに入れた場面とその画像サイズでスクロール幅は再度算出される
						//会話ウィンドウの幅は、テキスト位置＋１行文字＋窓幅半分の余白とあまりを加算した値である
						//一行のText上の位置を算出する
						//+入れた新規情報ボックスサイズが＋に加算されて幅が違ってしまう
						
						float setBgPosition = float.Parse (subBuff3 [2], CultureInfo.InvariantCulture);
						// SEPLAY has no time field: index 1 is the name given to playSEname and
						// index 2 the position.
						float bgDispPosition = (scrollWinWidth - posX) - scrollWinWidth / 2;
						if (setBgPosition > (bgDispPosition / setRect.width)) 
						{
							string ermsg = "ERR!!! 不正な位置にBACKIMAGEが置かれています。シーン冒頭１画面以内には、BACKIMAGEコマンドを置く事ができません。";
							Debug.Log(ermsg);
							setBgPosition = (bgDispPosition / setRect.width) - 0.1f;
						}
						
						soundEffect = Instantiate (soundEffectObj);
						
						//会話ウィンドウの子供に成り代わる
						soundEffect.transform.SetParent (textWindow.GetComponent<RectTransform> (), false);
						
						//文字表示開始位置と合わせる
						Vector2 tempVec2 = new Vector2(posX, posY + zeroPosY);
						soundEffect.GetComponent<RectTransform> ().anchoredPosition = tempVec2;
						soundEffect.GetComponent<SoundEffectPrefab> ().textWindowScrollEnd = scrollWinWidth;
						soundEffect.GetComponent<SoundEffectPrefab> ().fontSize = fontSize;
						soundEffect.GetComponent<SoundEffectPrefab> ().fontSpace = fontSpace;
						
						soundEffect.GetComponent<SoundEffectPrefab> ().playSEname = subBuff3[1];
						soundEffect.GetComponent<SoundEffectPrefab> ().changeSEPosition = setBgPosition;
						
					}
					break;
				}
			} 
			else 
			{
				// A text column sits at the current slot; LineObjectPrefab receives its text and
				// font metrics.
				Vector2 tempVec2 = new Vector2(posX, posY + zeroPosY);
				lineObject = Instantiate (lineBoxPrefab);
				lineObject.transform.SetParent (textWindow.GetComponent<RectTransform> (), false);
				lineObject.GetComponent<RectTransform> ().anchoredPosition = tempVec2;
				lineObject.GetComponent<LineObjectPrefab> ().inText = pageTextAll [i];
				//余白用ダミー行の間隔調整
				bool flag = false;
				if(pageParagraphFlag [i] == 0)
				{
					flag = true;
				}
				// lastLineflag is true when the stored flag is 0: an empty line or a paragraph's
				// final column.
				lineObject.GetComponent<LineObjectPrefab> ().lastLineflag = flag;
				//行上の文字表示では使うのに行ひとつ上の余白調整では使わない、どっちやねん!
				lineObject.GetComponent<LineObjectPrefab> ().textWindowScrollEnd = scrollWinWidth;
				lineObject.GetComponent<LineObjectPrefab> ().fontSize = fontSize;
				lineObject.GetComponent<LineObjectPrefab> ().fontSpace = fontSpace;		
				
				// The next column's slot is one column pitch further left.
				posX = posX - lineSpace * fontSize;
			}
		}
		
		
		//会話メニューの表示条件列挙文字を比較して表示する
		for (int i = 0; i < menuLine; i++) 
		{
			string strCondition;
			strCondition = scriptManegerScroll.GetComponent<ScriptManegerScroll> ().GetMenuConditionString (i);
			bool condFlag;
			// The literal "true" skips evaluation; any other condition is passed through
			// ConvertIN2RPN and the result evaluated by ConditionCalculateRPN. Entries whose
			// condition is false are not placed and do not move posX.
			if (strCondition != "true") 
			{
				string strConvert = scriptManegerScroll.GetComponent<ScriptManegerScroll> ().ConvertIN2RPN (strCondition);
				condFlag = scriptManegerScroll.GetComponent<ScriptManegerScroll> ().ConditionCalculateRPN (strConvert);
			} 
			else 
			{
				condFlag = true;
			}
			
			//条件結果で表示判定する
			if (condFlag) 
			{	
				//メニュー表示ライン分の範囲を置く
				Vector2 tempVec2 = new Vector2(posX + fontSize / 2, posY + zeroPosY);
				// The menu text column sits half a font size right of posX, sharing its x with the
				// button below.
				lineObject = Instantiate (lineBoxPrefab);
				lineObject.transform.SetParent (textWindow.GetComponent<RectTransform> (), false);
				lineObject.GetComponent<RectTransform> ().anchoredPosition = tempVec2;
				
				//選択肢文字列を会話ブロック内に出力させる
				string inMenuText = scriptManegerScroll.GetComponent<ScriptManegerScroll> ().GetMenuString (i);
				
				lineObject.GetComponent<LineObjectPrefab> ().inText = inMenuText;
				//余白用ダミー行の間隔調整
				lineObject.GetComponent<LineObjectPrefab> ().lastLineflag = true;					
				//行上の文字表示では使うのに行ひとつ上の余白調整では使わない、どっちやねん!
				lineObject.GetComponent<LineObjectPrefab> ().textWindowScrollEnd = scrollWinWidth;
				
				GameObject menu = Instantiate (menuObject);
				menu.transform.SetParent (textWindow.GetComponent<RectTransform> (), false);
				Vector2 tempPos = new Vector2(posX + fontSize / 2, -(posY + heightMax / 2 + topSpace));
				// The button uses the same y as cut images, minus half the window height, and
				// spans heightMax vertically and two font sizes across.
				menu.GetComponent<RectTransform> ().anchoredPosition = tempPos;

				//幅を固定
				menu.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (
					RectTransform.Axis.Horizontal, fontSize * 2);
				
				//縦は可変
				menu.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (
					RectTransform.Axis.Vertical, heightMax);
				
				//会話ブロック内選択肢オブジェクトにクリックイベントを追加
				switch (i) 
				{
				// Only indices 0 to 3 receive a click listener; a fifth or later shown entry gets
				// none.
				case 0:
					menu.GetComponent<Button> ().onClick.AddListener (scriptManegerScroll.GetComponent<ScriptManegerScroll> ().PushChoiceButton1);
					break;
					
				case 1:
					menu.GetComponent<Button> ().onClick.AddListener (scriptManegerScroll.GetComponent<ScriptManegerScroll> ().PushChoiceButton2);
					break;
					
				case 2:
					menu.GetComponent<Button> ().onClick.AddListener (scriptManegerScroll.GetComponent<ScriptManegerScroll> ().PushChoiceButton3);
					break;
					
				case 3:
					menu.GetComponent<Button> ().onClick.AddListener (scriptManegerScroll.GetComponent<ScriptManegerScroll> ().PushChoiceButton4);
					break;
				}
				
				//１行話すと戻る、会話メニュ＿を追加したら次行に置く
				posX = posX - fontSize * 2.5f;
			}
		}
		
	}
	
	/// <summary>
	/// Draws one column into lineObject, starting at y = 0 and moving down per glyph. Columns that
	/// do not end a paragraph are justified: cutOffset from GetOneLineOffset is added after each
	/// glyph so the column fills heightMax. Glyph boxes are rubiStartPos square, (int)(38*1.5) = 57
	/// at the default size.
	/// </summary>
	public void OneTextLinePrint(GameObject lineObject, string inText, bool paragraphEnd)
	{
		//会話ブロック上に一行分注釈付きルビ付き会話テキストを配置する
		float cutOffset = 0f;
		
		//配置範囲がない
		if (!paragraphEnd) 
		{
			cutOffset = GetOneLineOffset (inText);
		}

		char[] charArray = inText.ToCharArray ();

		//ルビ付き文字の開始点
		int rubiStartPos = (int)(fontSize * 1.5f);
		
		float charDispY = 0f;
		
		int charPos = 0;
		while (charPos < inText.Length) 
		{
			if (charArray [charPos] == '{') 
			{
				charPos++;
				
				string condiCommand = string.Empty;
				while (charArray [charPos] != '}') 
				{
					condiCommand = condiCommand + charArray [charPos];
					charPos++;
				}
				charPos++;
				
				string[] parameters = condiCommand.Split (SeparateParameters);
				switch (parameters [0]) 
				{
				case "fontcolor":
					// Four floats, red, green, blue and alpha in Unity's 0 to 1 range, parsed with
					// the invariant culture.
					Color fColor = new Color (float.Parse (parameters [1], CultureInfo.InvariantCulture), 
						float.Parse (parameters [2], CultureInfo.InvariantCulture), float.Parse (parameters [3], CultureInfo.InvariantCulture), float.Parse (parameters [4], CultureInfo.InvariantCulture));
					fontColor = fColor;
					break;
					
				case "rubi":
					//ひらがな・カタカナ・全角英字の文字数を全角が1文字半とカウントして、
					//漢字・半角英数字の文字数を１文字半とカウントする
					if (parameters [2].Length > parameters [1].Length / 2)
					{
						float rubiTextHeight = charDispY;
						//ルビが親文字数より大きい場合はルビ文字を上にした方が見栄えが良い
						charDispY = RubiOyaString(lineObject, parameters [2], rubiStartPos, charDispY, cutOffset);
						// The full-size text is drawn first and advances charDispY; the half-size
						// text is centred along it by half the length difference, e.g. (2*38 -
						// 3*19)/2 = 9.5 lower for 漢字 with かんじ.
						float rubiCori = (((parameters [2]).Length * fontSize * fontSpace) - (parameters [1].Length * (fontSize / 2) * fontSpace)) / 2;
						RubiString(lineObject, parameters [1], rubiStartPos, rubiTextHeight - rubiCori, cutOffset);
					}
					else
					{
						//親文字の表示開始位置を保存
						float parentTextHeight = charDispY;
						//親文字の文字数が２倍に足りない場合は開始位置を移動させる
						charDispY = RubiString(lineObject, parameters [1], rubiStartPos, charDispY, cutOffset);
						// Here the half-size text is the longer one and sets the advance; the
						// full-size text is centred instead, e.g. 4 half-size glyphs (76) over one
						// full glyph (38) give (76 - 38)/2 = 19.
						float parentCori = (((parameters [1]).Length * (fontSize  / 2) * fontSpace) - (parameters [2].Length * (fontSize) * fontSpace)) / 2;
						RubiOyaString(lineObject, parameters [2], rubiStartPos, parentTextHeight - parentCori, cutOffset);
					}

					break;
					
				case "tatechuyoko":
					// The whole parameters[1] string goes upright into one box twice as wide as a
					// glyph cell and advances only one full glyph, matching its measure in
					// GetOneLineText.
					GameObject charBox = Instantiate (characterBoxPrefab);
					charBox.transform.SetParent (lineObject.GetComponent<RectTransform> (), false);
					charBox.GetComponent<RectTransform> ().sizeDelta
						= new Vector2 (rubiStartPos * 2, rubiStartPos);
					charBox.GetComponent<RectTransform> ().localPosition
						= new Vector2 (0, charDispY);
					
					charBox.GetComponent<Text> ().fontSize = (int)fontSize;
					charBox.GetComponent<Text> ().text = parameters [1];
					
					charDispY = charDispY - fontSize * fontSpace - cutOffset;
					break;
					
				}
			} 
			else 
			{
				//変換された文字列を切り分ける際に使う
				GameObject charBox = Instantiate (characterBoxPrefab);
				charBox.transform.SetParent (lineObject.GetComponent<RectTransform> (), false);
				charBox.GetComponent<RectTransform> ().sizeDelta
					= new Vector2 (rubiStartPos, rubiStartPos);
					
				charBox.GetComponent<RectTransform> ().localPosition
					= new Vector2 (0, charDispY);
				
				// Half-width glyphs are lifted a quarter font size before they are rotated onto
				// their side further down.
				if(CharByteCheck (charArray [charPos]) == false && charArray [charPos] != '〜' )
				{
					Vector2 tempVec2 = new Vector2 (0, fontSize / 4);
					Vector2 tempVec22 = charBox.GetComponent<RectTransform> ().localPosition;
					charBox.GetComponent<RectTransform> ().localPosition
						= tempVec2 + tempVec22;
				}
				
				charBox.GetComponent<Text> ().text = charArray [charPos].ToString ();
				charBox.GetComponent<Text> ().fontSize = (int)fontSize;
				charBox.GetComponent<Text> ().color = fontColor;
				
				//縦表示回転処理
				if (CharByteCheck (charArray [charPos]) || charArray [charPos] == '〜') 
				{
					// Full-width advance: one glyph height plus the justification offset.
					charDispY = charDispY - fontSize * fontSpace - cutOffset;
					//ここに表示が必要な文字列と回転角度を入れたまえ
					if (turnCheckChar.IndexOf (charArray [charPos].ToString ()) != -1) 
					{
						charBox.GetComponent<RectTransform> ().localEulerAngles = 
							new Vector3 (0f, 0f, 270f);
					}
					if (kutoutenChar.IndexOf (charArray [charPos].ToString ()) != -1) 
					{
						Vector2 tempVec2 = charBox.GetComponent<RectTransform> ().localPosition;
						tempVec2.x += fontSize * 0.55f;
						// Moves 、 and 。 0.55 and 0.53 font sizes toward the upper right of the
						// cell.
						tempVec2.y += fontSize * 0.53f;
						charBox.GetComponent<RectTransform> ().localPosition = tempVec2;
					}
					if (shouKanaChar.IndexOf (charArray [charPos].ToString ()) != -1) 
					{
						//小書き文字の表示位置ずれ補正
						charDispY = charDispY + fontSize * 0.2f * (fontSpace) + cutOffset;
						Vector2 tempVec2 = charBox.GetComponent<RectTransform> ().localPosition;
						tempVec2.x += fontSize * 0.1f;
						tempVec2.y += fontSize * 0.2f;
						charBox.GetComponent<RectTransform> ().localPosition = tempVec2;
					}
					if (charArray [charPos] == '‘') 
					{
						// ‘ and ’ are turned 180 degrees and shifted in opposite directions; 〝 and
						// 〟 below are mirrored through a negative x scale instead.
						charBox.GetComponent<RectTransform> ().localEulerAngles = 
							new Vector3 (0f, 0f, 180f);
						Vector2 tempVec2 = charBox.GetComponent<RectTransform> ().localPosition;
						tempVec2.x += fontSize * 0.3f;
						charBox.GetComponent<RectTransform> ().localPosition = tempVec2;
					}
					if (charArray [charPos] == '’') 
					{
						charBox.GetComponent<RectTransform> ().localEulerAngles = 
							new Vector3 (0f, 0f, 180f);
						Vector2 tempVec2 = charBox.GetComponent<RectTransform> ().localPosition;
						tempVec2.x -= fontSize * 0.3f;
						tempVec2.y += fontSize * 0.6f;
						charBox.GetComponent<RectTransform> ().localPosition = tempVec2;
					}
					if (charArray [charPos] == '〝') 
					{
						charBox.GetComponent<RectTransform> ().localScale = 
							new Vector3 (-1f, 1f, 1f);
						Vector2 tempVec2 = charBox.GetComponent<RectTransform> ().localPosition;
						tempVec2.x += fontSize * 0.6f;
						tempVec2.y -= fontSize * 0.6f;
						charBox.GetComponent<RectTransform> ().localPosition = tempVec2;
					}
					if (charArray [charPos] == '〟') 
					{
						charBox.GetComponent<RectTransform> ().localScale = 
							new Vector3 (-1f, 1f, 1f);
						Vector2 tempVec2 = charBox.GetComponent<RectTransform> ().localPosition;
						tempVec2.x -= fontSize * 0.6f;
						tempVec2.y += fontSize * 0.6f;
						charBox.GetComponent<RectTransform> ().localPosition = tempVec2;
					}
				}
				else 
				{
					// Half-width glyphs advance half a font size plus the offset and are rotated
					// 270 degrees to lie along the column.
					charDispY = charDispY - fontSize / 2 * fontSpace - cutOffset;
					charBox.GetComponent<RectTransform> ().localEulerAngles = 
						new Vector3 (0f, 0f, 270f);
				}
				charPos++;
			}
		}
		
	}
	
	/// <summary>
	/// Draws each character at full size down the column from charDispY, advancing
	/// fontSize*fontSpace + charOffset each time, and returns the next free y so the caller can
	/// continue from it.
	/// </summary>
	private float RubiOyaString(GameObject lineObject, string rubiStr, float boxSize, float charDispY, float charOffset)
	{
		for (int i = 0; i < rubiStr.Length; i++)
		{
			GameObject charBox = Instantiate (characterBoxPrefab);
			charBox.transform.SetParent (lineObject.GetComponent<RectTransform> (), false);
			charBox.GetComponent<RectTransform> ().sizeDelta
				= new Vector2 (boxSize, boxSize);
			
			charBox.GetComponent<RectTransform> ().localPosition
				= new Vector2 (0, charDispY);
			
			if (turnCheckChar.IndexOf (rubiStr.Substring (i, 1)) != -1) 
			{
				charBox.GetComponent<RectTransform> ().localEulerAngles = 
					new Vector3 (0f, 0f, 270f);
			}
			
			charBox.GetComponent<Text> ().text = rubiStr.Substring (i, 1);
			charBox.GetComponent<Text> ().fontSize = (int)fontSize;
			charBox.GetComponent<Text> ().color = fontColor;
			
			charDispY = charDispY - fontSize * fontSpace - charOffset;
		}
		
		return charDispY;
		
	}
	
	/// <summary>
	/// Draws half-size glyphs 0.7 font sizes to the side of the column, each advancing half a font
	/// size plus charOffset; (int)fontSize / 2 is integer division, so 38 gives 19 and 37 gives 18.
	/// </summary>
	private float RubiString(GameObject lineObject, string rubiStr, float boxSize, float charDispY, float charOffset)
	{
		//フォントサイズを半分にして表示する＆表示位置を１文字フォントサイズ分右に移動する
		for (int i = 0; i < rubiStr.Length; i++)
		{
			GameObject charBox = Instantiate (characterBoxPrefab);
			charBox.transform.SetParent (lineObject.GetComponent<RectTransform> (), false);
			charBox.GetComponent<RectTransform> ().sizeDelta
				= new Vector2 (boxSize, boxSize);
			
			charBox.GetComponent<RectTransform> ().localPosition
				= new Vector2 (fontSize * 0.7f, charDispY + fontSize * 0.25f);
			
			if (turnCheckChar.IndexOf (rubiStr.Substring (i, 1)) != -1) 
			{
				charBox.GetComponent<RectTransform> ().localEulerAngles = 
					new Vector3 (0f, 0f, 270f);
			}
			
			charBox.GetComponent<Text> ().text = rubiStr.Substring (i, 1);
			charBox.GetComponent<Text> ().fontSize = (int)fontSize / 2;
			charBox.GetComponent<Text> ().color = fontColor;
			
			charDispY = charDispY - fontSize / 2 * fontSpace - charOffset;
		}
		
		return charDispY;
		
	}	
	
	/// <summary>
	/// Measures the whole column with the same rules as GetOneLineText and counts its glyphs: a
	/// rubi command counts parameters[2], a tatechuyoko none. Returns the spare height per glyph,
	/// e.g. 14 full glyphs at 38: (570 - 532)/14 ≈ 2.71; an overlong column gives a negative value
	/// that tightens spacing.
	/// </summary>
	private float GetOneLineOffset (string inText)
	{
		// コマンド込みで一行分の文字と大きさを抽出
		float dispLengthTotal = 0;
		char[] charArray = inText.ToCharArray();
		int charPos = 0;
		int sumLength = 0;
		
		//配置する文字列の対象を走査する
		while (charPos < inText.Length) 
		{
			if (charArray [charPos] == '{') 
			{
				charPos++;
				
				string condiCommand = string.Empty;
				while (charArray [charPos] != '}') 
				{
					condiCommand = condiCommand + charArray [charPos];
					charPos++;
				}
				charPos++;
				
				string[] parameters = condiCommand.Split (SeparateParameters);
				switch (parameters [0]) 
				{
				case "rubi":
					
					//ひらがな・カタカナ・全角英字の文字数を全角が1文字半とカウントして、
					//漢字・半角英数字の文字数を１文字半とカウントする
					
					if (parameters [2].Length > parameters [1].Length / 2)
					{
						dispLengthTotal += fontSize * fontSpace * (parameters [2].Length);
					}
					else
					{
						dispLengthTotal += (fontSize / 2) * fontSpace * (parameters [1].Length);
					}
					sumLength += parameters [2].Length;
					//ルビ表示も含んで１行と算出
					break;
					
				case "tatechuyoko":
					//１文字分のみ加算、同ブロック内で表示に支障がある(予定)
					dispLengthTotal += fontSize * fontSpace;
					break;
					
				}
			} 
			else 
			{
				if (CharByteCheck (charArray [charPos]) || charArray [charPos] == '〜' ) 
				{
					if (shouKanaChar.IndexOf (charArray [charPos].ToString ()) != -1) 
					{
						dispLengthTotal += fontSize * 0.8f * (fontSpace);
					} 
					else 
					{
						dispLengthTotal += fontSize * fontSpace;
					}
					sumLength++;
				} 
				else 
				{
					dispLengthTotal += (fontSize / 2) * fontSpace;
					sumLength++;
				}
				charPos++;
			}
		}
		
		//会話ウィンドウサイズに収まっているか確認する
		Rect rect = textWindow.GetComponent<RectTransform> ().rect;
		
		// Only the width is ever resized, so rect.height - topSpace*2 equals heightMax.
		return (rect.height - topSpace * 2 - dispLengthTotal) / sumLength;
	}
	
	//全角か半角かの判定
	private bool CharByteCheck(char c)
	{
		// False for code points 0 to 128, 0xF8F0 to 0xF8F3 and the halfwidth katakana block 0xFF61
		// to 0xFF9F; true for every other char, which callers treat as full-width.
		return !(c >= 0 && c < 129 || c == 0xf8f0 || c >= 0xff61 && c < 0xffa0 || c >= 0xf8f1 && c < 0xf8f4);
	}
	
}
