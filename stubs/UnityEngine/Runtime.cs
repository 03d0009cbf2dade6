// Part of the headless stand-in for the Unity engine (UnityEngine), not Unity's code:
// Time, Application, Screen, Input, PlayerPrefs, Resources, Debug, WWW and the coroutine yield types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Game time follows the engine's fixed frame step, not the wall clock, so runs repeat.</summary>
	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		internal static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			deltaTime = step * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			realtimeSinceStartup += step;
		}
		internal static void Reset() { timeScale = 1f; deltaTime = time = realtimeSinceStartup = timeSinceLevelLoad = 0f; frameCount = 0; }
	}

	public static class Application
	{
		/// <summary>
		/// Always reports iPhone, whatever machine runs the stub, unlike Unity, which reports the
		/// platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }

		private static string dataPath;
		/// <summary>A folder the host is given, so that runs and tests keep their saves apart.</summary>
		public static string persistentDataPath
		{
			get { return dataPath ?? (dataPath = Path.Combine(Path.GetTempPath(), "unity-standin")); }
			set { dataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
		}

		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
		/// <summary>Saves a blank placeholder image (a white 1x1 PNG) under persistentDataPath as the screen shot.</summary>
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg=="));
			Console.WriteLine("[screenshot] " + filename);
		}
		/// <summary>
		/// Only prints and raises Engine.QuitRequested, while Unity's Quit ends the player.
		/// </summary>
		public static void Quit() { Console.WriteLine("[quit]"); Engine.QuitRequested = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 here, while Unity reports the real window or device resolution.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public struct Touch
	{
		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase) : this()
		{
			this.fingerId = fingerId; this.position = position; this.deltaPosition = deltaPosition; this.phase = phase;
		}
		public int fingerId { get; private set; }
		public Vector2 position { get; private set; }
		public Vector2 deltaPosition { get; private set; }
		public TouchPhase phase { get; private set; }
	}

	/// <summary>Touches and keys of the current frame, fed by the host before each frame.</summary>
	public static class Input
	{
		private static Touch[] frameTouches = new Touch[0];
		private static HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();

		public static void Feed(Touch[] touches, KeyCode[] keys)
		{
			frameTouches = touches ?? new Touch[0];
			frameKeys = new HashSet<KeyCode>(keys ?? new KeyCode[0]);
		}

		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
		public static int touchCount { get { return frameTouches.Length; } }
		/// <summary>
		/// GetKeyDown and GetKey give the same answer here, from the keys fed for this frame,
		/// whereas in Unity GetKeyDown holds only on the frame the key goes down.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return frameKeys.Contains(key); }
		public static bool GetKey(KeyCode key) { return frameKeys.Contains(key); }
		/// <summary>
		/// There is no mouse here: the position is always zero and no button is ever down.
		/// </summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}

	/// <summary>Kept in a file under Application.persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;
		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Reload() { values = null; }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}

		private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		private static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		private static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string s; int v;
			return Values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string s; float v;
			return Values.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			string s;
			return Values.TryGetValue(key, out s) ? s : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public override string ToString() { return text; }
	}

	/// <summary>Loads the files under Resources/ next to the program; text files come as TextAsset.</summary>
	public static class Resources
	{
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			string file = Directory.Exists(dir)
				? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault()
				: null;
			// Only text assets come back: any type that TextAsset can't be assigned to gives null,
			// where Unity would load, for example, a texture.
			if (file == null || !type.IsAssignableFrom(typeof(TextAsset))) return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Always false, while Unity gives true in the editor and in development builds; the Draw
		/// and Break calls below do nothing, unlike in the editor.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.Error.WriteLine("[log] " + message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("[warning] " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("[error] " + message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void Break() { }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int startFrame;
		internal bool done;
	}

	/// <summary>No network here: every request ends at once with an error, and callers take their local path.</summary>
	public sealed class WWW : IDisposable
	{
		public WWW(string url) { }
		public string text { get { return ""; } }
		public string error { get { return "no network in the headless player"; } }
		public void Dispose() { }
	}
}
