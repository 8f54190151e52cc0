// Stand-in for the game engine's runtime services (Time, Input, Screen, Application, Resources,
// Debug, WaitForSeconds and the immediate-mode GUI): only the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using EngineStandIn;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now, levelStart;
		internal static bool inFixedStep;

		public static float timeScale = 1;
		public static float time => (float)now;
		public static float deltaTime => inFixedStep ? Host.FixedStep : Host.FrameTime * timeScale;
		public static float timeSinceLevelLoad => (float)(now - levelStart);
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public int fingerId;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static bool mouseDown, mouseUp;

		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
	}

	public static class Screen
	{
		public static int width => 320;
		public static int height => 480;
	}

	public static class Application
	{
		public static bool isEditor => false;

		// The level loads at the end of the frame.
		public static void LoadLevel(string name) => Host.pendingLevel = name;

		public static void OpenURL(string url) => Host.Log("open url: " + url);
	}

	public static class Resources
	{
		// A PNG under Resources/ beside the binaries, as a texture named after the file; null where
		// there is none.
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			if (!File.Exists(file))
				return null;
			byte[] head = new byte[24];
			using (FileStream stream = File.OpenRead(file))
				stream.ReadExactly(head);
			return new Texture { name = Path.GetFileNameWithoutExtension(file), width = BigEndian(head, 16), height = BigEndian(head, 20) };
		}

		static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
	}

	public static class Debug
	{
		public static void Log(object message) => Host.Log(message?.ToString());
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class GUIStyle { }

	// Each control drawn is recorded for the host; a Button is clicked when finger 0 is released
	// inside it, having been pressed inside it in the same scene.
	public static class GUI
	{
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2 offset;

		public static bool enabled = true;
		public static Color contentColor = Color.white;

		internal static void BeginCall()
		{
			enabled = true;
			groups.Clear();
			offset = new Vector2(0, 0);
		}

		public static void BeginGroup(Rect rect)
		{
			groups.Push(offset);
			offset = new Vector2(offset.x + rect.x, offset.y + rect.y);
		}

		public static void EndGroup()
		{
			if (groups.Count > 0)
				offset = groups.Pop();
		}

		public static void Box(Rect rect, string text) => Record("Box", text, rect);
		public static void Label(Rect rect, string text) => Record("Label", text, rect);
		public static void DrawTexture(Rect rect, Texture texture) => Record("Texture", texture?.name, rect);
		public static bool Button(Rect rect, string text) => Host.Clicked(Record("Button", text, rect));
		public static bool Button(Rect rect, Texture texture) => Host.Clicked(Record("Button", texture?.name, rect));

		static Control Record(string kind, string text, Rect rect)
		{
			Control control = new Control(kind, text, new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height), enabled);
			Host.Draw(control);
			return control;
		}
	}
}
