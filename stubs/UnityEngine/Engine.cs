// Stand-in of the rest of the Unity engine the project calls: Time, Application, Input, Screen, Debug, WWW,
// audio, the Animator, and the rendering types (a renderer is not rebuilt: they hold what is set and draw nothing).
using System;
using System.Collections.Generic;
using System.Web;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Player.time; } }
		public static float deltaTime { get { return Player.FrameTime; } }
	}

	public enum RuntimePlatform { WindowsPlayer, OSXPlayer, IPhonePlayer, Android, WebGLPlayer }

	public static class Application
	{
		/// <summary>
		/// The platform is always Android here, whereas Unity reports the platform the player is
		/// actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static void Quit() { Player.QuitRequested = true; }
		/// <summary>
		/// Only a line is written to the console and no browser is opened, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Player.Out.WriteLine("open URL: " + url); }
		public static void LoadLevel(string name) { Player.LoadLevel(name); }
	}

	public enum KeyCode { None, Escape, Space, Return }

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return key != KeyCode.None && Player.heldKey == key; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		/// <summary>
		/// The arguments are ignored, so width and height stay at 1280 by 720, whereas Unity
		/// changes the screen size.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public class WWW
	{
		public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing;
		double startedAt;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Player.time - startedAt < clip.length); }
		}
		public void Play() { playing = true; startedAt = Player.time; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}

	// アニメーターコントローラーの代わり：最後のトリガーを覚え、画面に出すトリガーと外すトリガーを知る
	public sealed class Animator : Behaviour
	{
		public string lastTrigger;
		public bool onScreen = true;
		public Dictionary<string, bool> triggerOnScreen = new Dictionary<string, bool>();

		public void SetTrigger(string name)
		{
			lastTrigger = name;
			bool shown;
			if (triggerOnScreen.TryGetValue(name, out shown)) onScreen = shown;
		}
	}

	public enum CameraClearFlags { Skybox, SolidColor, Depth, Nothing }
	public enum RenderTextureFormat { ARGB32 }

	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize;
		public CameraClearFlags clearFlags;
		public RenderTexture targetTexture;
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture { width = width, height = height };
		}
		public static void ReleaseTemporary(RenderTexture texture) { }
	}

	public sealed class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public sealed class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public void SetTexture(string name, Texture texture) { }
	}

	public class Renderer : Component
	{
		Material shared;
		public Material material { get { return shared ?? (shared = new Material()); } }
	}

	public sealed class MeshRenderer : Renderer { }
}

namespace UnityEngine.Audio
{
	public sealed class AudioMixer : Object { }
}
