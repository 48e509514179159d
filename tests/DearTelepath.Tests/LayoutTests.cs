using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LayoutTests : GameTest
{
	const string Closing = "！ー─…」』）＞］｠｝〕〙〉》】〗〟’、。])>ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ";
	const string Opening = "「『（＜［｟｛〔〘〈《【〖〝‘”[(<";

	readonly List<LineObjectPrefab> lines;

	public LayoutTests()
	{
		Load("GameTitle");
		GameObject.Find("TextWindowScroll").GetComponent<TextWindowScroll>().TextWindowScrollInit();
		Find<ScrollWindow>("ScrollWindow").TextWindowInitScroll(new List<string> {
			"あいうえおかきくけこさしすせ」たちつ",
			"あいうえおかきくけこさしす「せそた",
			"あいうえおかきくけこさしすせっそ",
			new string('夏', 30),
			"{rubi:るび:本}を{tatechuyoko:12}冊、ABCと{fontcolor:1:0:0:1}赤{fontcolor:0:0:0:1}字",
			"あいうえおかきくけこさし{rubi:るび:本}…。",
			"ちょっとちょっとちょっとちょっと",
		}, 0);
		Player.Frame();
		lines = GameObject.Find("TextWindowScroll").transform.Cast<Transform>()
			.Select(t => t.GetComponent<LineObjectPrefab>()).Where(l => l != null).ToList();
	}

	Text Box(int line, string text)
	{
		return lines[line].transform.Cast<Transform>().Select(t => t.GetComponent<Text>()).First(t => t.text == text);
	}

	[Fact]
	public void LinesWrapAtTheWindowHeightAndKeepKinsoku()
	{
		Assert.Equal(new[] {
			"あいうえおかきくけこさしす", "せ」たちつ",
			"あいうえおかきくけこさしす", "「せそた",
			"あいうえおかきくけこさしす", "せっそ",
			new string('夏', 14), new string('夏', 14), "夏夏" }, lines.Take(9).Select(l => l.inText));
		// 行頭禁則で戻ってもコマンドは割らない。小書き文字は印字と同じ0.8文字で数える
		Assert.Equal(new[] {
			"あいうえおかきくけこさし", "{rubi:るび:本}…。",
			"ちょっとちょっとちょっとちょっ", "と" }, lines.Skip(10).Take(4).Select(l => l.inText));
		foreach (LineObjectPrefab line in lines)
		{
			Assert.DoesNotContain(line.inText[0], Closing);
			Assert.DoesNotContain(line.inText[line.inText.Length - 1], Opening);
		}
	}

	[Fact]
	public void RubyTatechuyokoHalfWidthAndColourFollowTheirRules()
	{
		Text ruby = Box(9, "る");
		Text parent = Box(9, "本");
		Assert.Equal(20, ruby.fontSize);
		Assert.Equal(40 * 0.7f, ruby.transform.localPosition.x, 3);
		Assert.Equal(0f, parent.transform.localPosition.x);
		Assert.InRange(ruby.transform.localPosition.y, parent.transform.localPosition.y - 40f, parent.transform.localPosition.y + 40f);

		Text number = Box(9, "12");
		Assert.Equal(120f, number.GetComponent<RectTransform>().sizeDelta.x);
		Assert.Equal(270f, Box(9, "A").transform.localEulerAngles.z);
		Assert.Equal(0f, Box(9, "冊").transform.localEulerAngles.z);
		Assert.Equal(new Color(1f, 0f, 0f, 1f), Box(9, "赤").color);
		Assert.Equal(new Color(0f, 0f, 0f, 1f), Box(9, "字").color);
	}
}
