// Stand-in of the player's screen and touch input: a text console. Commands, one a line:
// wait S, click NAME [K], slide NAME V, key NAME, show, quit. show prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class PlayerConsole
	{
		public static void Run(TextReader input)
		{
			//最初のフレームを描いてから入力を受け付ける
			Player.Frame();
			string line;
			while (!Player.QuitRequested && (line = input.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) continue;
				string rest = words.Length > 1 ? words[1] : string.Empty;
				switch (words[0])
				{
					case "wait": Player.RunSeconds(Number(rest)); break;
					case "click": Click(rest); break;
					case "slide": Slide(rest); break;
					case "key": Key(rest); break;
					case "show": Player.Out.Write(Show()); break;
					case "quit": return;
					default: Player.Out.WriteLine("unknown command: " + words[0]); break;
				}
			}
		}

		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		// 名前の後ろに数字があれば何番目か
		static void SplitLast(string rest, out string name, out string last)
		{
			int space = rest.LastIndexOf(' ');
			float unused;
			if (space > 0 && float.TryParse(rest.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out unused))
			{
				name = rest.Substring(0, space);
				last = rest.Substring(space + 1);
			}
			else
			{
				name = rest;
				last = null;
			}
		}

		public static bool Click(string rest)
		{
			string name, k;
			SplitLast(rest, out name, out k);
			int index = k == null ? 1 : int.Parse(k);
			List<Selectable> found = Pressable().Where(s => s.name == name || s.name == name + "(Clone)").ToList();
			if (index < 1 || index > found.Count)
			{
				Player.Out.WriteLine("no button to press: " + rest);
				return false;
			}
			Selectable target = found[index - 1];
			Player.Frame(() =>
			{
				if (target is Button button) button.onClick.Invoke();
				else if (target is Toggle toggle)
				{
					toggle.isOn = true;
					toggle.onValueChanged.Invoke(true);
				}
			});
			return true;
		}

		public static void Slide(string rest)
		{
			string name, v;
			SplitLast(rest, out name, out v);
			GameObject g = GameObject.Find(name);
			Slider slider = g == null ? null : g.GetComponent<Slider>();
			if (slider == null || v == null)
			{
				Player.Out.WriteLine("no slider: " + rest);
				return;
			}
			Player.Frame(() =>
			{
				slider.value = Number(v);
				slider.onValueChanged.Invoke(slider.value);
			});
		}

		static void Key(string name)
		{
			KeyCode key;
			if (!Enum.TryParse(name, out key))
			{
				Player.Out.WriteLine("no key: " + name);
				return;
			}
			Player.heldKey = key;
			Player.Frame();
			Player.heldKey = KeyCode.None;
		}

		// 画面に出ている（アニメーターで画面の外に出されていない）有効なオブジェクト
		static IEnumerable<GameObject> Visible(GameObject g)
		{
			if (!g.activeInHierarchy) yield break;
			Animator animator = g.GetComponent<Animator>();
			if (animator != null && !animator.onScreen) yield break;
			yield return g;
			foreach (Transform child in g.transform)
			{
				foreach (GameObject o in Visible(child.gameObject)) yield return o;
			}
		}

		static IEnumerable<GameObject> VisibleScene()
		{
			return Player.roots.ToArray().SelectMany(Visible);
		}

		static IEnumerable<Selectable> Pressable()
		{
			List<GameObject> shown = VisibleScene().ToList();
			for (int i = 0; i < shown.Count; i++)
			{
				foreach (Selectable s in shown[i].GetComponents<Selectable>())
				{
					if (s.enabled && (s is Button || s is Toggle) && Reached(shown, i)) yield return s;
				}
			}
		}

		// EventSystemと同じく、矩形の中心が画面の中にあり、後に描かれる画像（自分と子供を除く）に覆われていないときだけタップが届く
		static bool Reached(List<GameObject> shown, int index)
		{
			RectTransform button = shown[index].transform as RectTransform;
			if (button == null) return false;
			Rect r = button.rect;
			Vector3 centre = button.localToWorldMatrix.MultiplyPoint(new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0f));
			Transform root = button;
			while (root.parent != null) root = root.parent;
			if (!(root is RectTransform canvas) || !Contains(canvas, centre)) return false;
			for (int i = index + 1; i < shown.Count; i++)
			{
				Transform t = shown[i].transform;
				if (IsInside(t, button)) continue;
				Graphic graphic = shown[i].GetComponent<Image>();
				if (graphic == null) graphic = shown[i].GetComponent<RawImage>();
				if (graphic != null && graphic.enabled && t is RectTransform cover && Contains(cover, centre)) return false;
			}
			return true;
		}

		static bool Contains(RectTransform rect, Vector3 world)
		{
			Vector3 p = rect.InverseTransformPoint(world);
			Rect r = rect.rect;
			return p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height;
		}

		static bool IsInside(Transform t, Transform ancestor)
		{
			for (; t != null; t = t.parent)
			{
				if (t == ancestor) return true;
			}
			return false;
		}

		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "== {0} at {1:F2}s", Player.SceneName, Time.time));
			HashSet<GameObject> joined = new HashSet<GameObject>();
			foreach (GameObject g in VisibleScene())
			{
				// 実行時に並べた文字の箱は一行にまとめる（縦書きの行、固定ウインドウの文字）
				List<GameObject> chars = new List<GameObject>();
				foreach (Transform child in g.transform)
				{
					Text t = child.GetComponent<Text>();
					if (child.gameObject.activeInHierarchy && t != null && child.name.EndsWith("(Clone)") && child.childCount == 0) chars.Add(child.gameObject);
				}
				if (chars.Count > 0)
				{
					sb.AppendLine(g.name + ": " + string.Concat(chars.Select(c => c.GetComponent<Text>().text)).Replace("\n", " / "));
					joined.UnionWith(chars);
				}
				if (joined.Contains(g)) continue;
				foreach (Component c in g.GetComponents<Component>())
				{
					if (c is Text text && text.text.Length > 0) sb.AppendLine(string.Format("text {0}: {1} {2}", g.name, text.text.Replace("\n", " / "), Hex(text.color)));
					else if (c is Image image && image.sprite != null)
						sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "image {0}: {1} alpha {2:F2}{3}", g.name, image.sprite.name, image.color.a, image.fillAmount < 1f ? string.Format(CultureInfo.InvariantCulture, " fill {0:F2}", image.fillAmount) : string.Empty));
					else if (c is Animator animator && animator.lastTrigger != null) sb.AppendLine("board " + g.name + ": " + animator.lastTrigger);
					else if (c is Renderer renderer) sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "renderer {0}: alpha {1:F2}", g.name, renderer.material.color.a));
					else if (c is AudioSource audio && audio.clip != null)
						sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "audio {0}: {1} volume {2:F2} {3}", g.name, audio.clip.name, audio.volume, audio.isPlaying ? "playing" : "stopped"));
				}
				if (g.tag == "Live2D") sb.AppendLine("live2d " + g.name);
			}
			sb.AppendLine("buttons: " + string.Join(", ", Pressable().Select(s => s is Toggle t ? s.name + (t.isOn ? "[on]" : "[off]") : s.name)));
			return sb.ToString();
		}

		static string Hex(Color c)
		{
			return string.Format("#{0:X2}{1:X2}{2:X2}", (int)(c.r * 255), (int)(c.g * 255), (int)(c.b * 255));
		}
	}
}
