// Stand-in of the Live2D SDK for Unity (namespaces live2d, live2d.framework). Json parses for real;
// a motion reads its .mtn text to know how long it lasts and the queue finishes when that game time
// has passed. The model, pose and physics are a renderer's part: they hold what is set and draw nothing.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace live2d
{
	public static class Live2D
	{
		/// <summary>
		/// Does nothing in this stub, whereas the Live2D SDK's init sets the library up before
		/// models load.
		/// </summary>
		public static void init() { }
	}

	public class Value
	{
		readonly JsonElement element;
		internal Value(JsonElement element) { this.element = element; }

		public Value get(string key) { return new Value(element.GetProperty(key)); }
		public Value get(int index) { return new Value(element[index]); }

		public List<Value> getVector(object unused)
		{
			List<Value> list = new List<Value>();
			foreach (JsonElement e in element.EnumerateArray()) list.Add(new Value(e));
			return list;
		}

		public Dictionary<string, Value> getMap(object unused)
		{
			Dictionary<string, Value> map = new Dictionary<string, Value>();
			foreach (JsonProperty p in element.EnumerateObject()) map[p.Name] = new Value(p.Value);
			return map;
		}

		public string toString()
		{
			return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
		}
	}

	public static class Json
	{
		public static Value parseFromBytes(char[] json)
		{
			return new Value(JsonDocument.Parse(new string(json)).RootElement.Clone());
		}
	}

	public class ALive2DModel
	{
		/// <summary>
		/// Every model reports a canvas width of 1280 here whatever moc it came from, while the
		/// Live2D SDK gives the width of the loaded model.
		/// </summary>
		public float getCanvasWidth() { return 1280f; }
		public void update() { }
	}

	public class Live2DModelUnity : ALive2DModel
	{
		public static Live2DModelUnity loadModel(byte[] moc) { return new Live2DModelUnity(); }
		public void setTexture(int no, Texture2D texture) { }
		public void setMatrix(Matrix4x4 matrix) { }
		public void draw() { }
	}

	public class Live2DMotion
	{
		internal float seconds;

		// $fps=30 の後に NAME=v,v,v の行が続く。一番長い行のフレーム数が長さになる
		public static Live2DMotion loadMotion(byte[] mtn)
		{
			float fps = 30f;
			int frames = 0;
			foreach (string raw in Encoding.UTF8.GetString(mtn).Split('\n'))
			{
				string line = raw.Trim();
				if (line.StartsWith("$fps=")) fps = float.Parse(line.Substring(5), CultureInfo.InvariantCulture);
				else if (line.Length > 0 && !line.StartsWith("#") && !line.StartsWith("$") && line.Contains("="))
					frames = System.Math.Max(frames, line.Substring(line.IndexOf('=') + 1).Split(',').Length);
			}
			return new Live2DMotion { seconds = frames / fps };
		}

		public void setFadeIn(int msec) { }
		public void setFadeOut(int msec) { }
	}

	public class MotionQueueManager
	{
		float endTime;

		public void startMotion(Live2DMotion motion, bool autoDelete) { endTime = Time.time + motion.seconds; }
		public bool isFinished() { return Time.time >= endTime; }
		public void updateParam(ALive2DModel model) { }
	}
}

namespace live2d.framework
{
	public class L2DPose
	{
		public static L2DPose load(char[] json) { return new L2DPose(); }
		public void updateParam(ALive2DModel model) { }
	}

	public class L2DPhysics
	{
		public static L2DPhysics load(char[] json) { return new L2DPhysics(); }
		public void updateParam(ALive2DModel model) { }
	}
}
