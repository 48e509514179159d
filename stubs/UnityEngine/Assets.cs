// Stand-in of Unity's assets: Resources read from the output copy of Assets/Resources
// (.txt .json .bytes as TextAsset, .png as Sprite or Texture2D, .wav as AudioClip, registered prefabs),
// and PlayerPrefs kept in a file (DEAR_TELEPATH_PREFS, else one under the user's home).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture { }

	public sealed class Sprite : Object
	{
		public Bounds bounds { get; internal set; }
	}

	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// isDone is always true in this stub, while in Unity it stays false until the load has
		/// finished.
		/// </summary>
		public bool isDone { get { return true; } }
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string root = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		/// <summary>
		/// The asset is loaded at once inside this call, so the returned request is already
		/// complete, unlike Unity, which loads in the background over later frames.
		/// </summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path) }; }

		public static Object Load(string path, Type type)
		{
			GameObject prefab = Player.FindPrefab(path);
			if (prefab != null && type.IsAssignableFrom(typeof(GameObject))) return prefab;
			foreach (string ext in new[] { ".txt", ".json", ".bytes", ".png", ".wav" })
			{
				string file = Path.Combine(root, path + ext);
				if (!File.Exists(file)) continue;
				bool sprite = ext == ".png" && type == typeof(Sprite);
				string key = file + (sprite ? "#sprite" : string.Empty);
				Object asset;
				if (!cache.TryGetValue(key, out asset))
				{
					asset = Read(file, ext, sprite);
					asset.name = Path.GetFileNameWithoutExtension(file);
					cache[key] = asset;
				}
				if (type.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		static Object Read(string file, string ext, bool sprite)
		{
			byte[] data = File.ReadAllBytes(file);
			if (ext == ".wav")
			{
				// 44バイトのヘッダ：28バイト目から毎秒のバイト数、40バイト目からデータ長
				int rate = BitConverter.ToInt32(data, 28);
				int size = BitConverter.ToInt32(data, 40);
				return new AudioClip { length = rate > 0 ? (float)size / rate : 0f };
			}
			if (ext == ".png")
			{
				int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				if (sprite) return new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(w / 100f, h / 100f, 0f)) };
				return new Texture2D { width = w, height = h };
			}
			return new TextAsset { bytes = data };
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> values;
		static string loadedFrom;

		static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("DEAR_TELEPATH_PREFS");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dear_telepath_prefs.json");
				return path;
			}
		}

		static Dictionary<string, string[]> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || loadedFrom != path)
				{
					loadedFrom = path;
					string json = File.Exists(path) ? File.ReadAllText(path) : string.Empty;
					// 空のファイルは空のストア
					values = json.Trim().Length > 0
						? JsonSerializer.Deserialize<Dictionary<string, string[]>>(json)
						: new Dictionary<string, string[]>();
				}
				return values;
			}
		}

		static string Get(string key, string type)
		{
			string[] v;
			return Values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
		}

		static void Set(string key, string type, string value)
		{
			Values[key] = new[] { type, value };
			// Every set rewrites the whole store to the file straight away, whereas Unity writes
			// PlayerPrefs to disk on PlayerPrefs.Save or when the application quits.
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "int", value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "string", value); }
	}
}
