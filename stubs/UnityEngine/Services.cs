// Stand-in of the Unity engine: Application, Debug, Time, Screen, Input, PlayerPrefs, SystemInfo, Camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
	public enum TextureFormat { RGBA32 = 4 }
	public enum KeyCode { Escape = 27, Mouse0 = 323 }

	public static class Application
	{
		static string data;
		/// <summary>The repository's Assets/ folder (found upward from the program's folder unless set).</summary>
		public static string dataPath
		{
			get
			{
				if (data == null)
					for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null && data == null; dir = dir.Parent)
						if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Scenes"))) data = Path.Combine(dir.FullName, "Assets");
				return data;
			}
			set { data = value; }
		}
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		/// <summary>A setting: the player and each test point it at their own folder.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "novelgame-data");
		/// <summary>
		/// Always Android in this stub; Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>A setting of the stand-in: what the device reports.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string productName { get { return "novelgame"; } }
		public static string bundleIdentifier { get { return "com.example.novelgame"; } }

		/// <summary>The URLs handed to OpenURL, in order.</summary>
		public static readonly List<string> openedUrls = new List<string>();
		/// <summary>
		/// Only records and prints the URL here; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { openedUrls.Add(url); Console.WriteLine("[OpenURL] " + url); }
		public static void Quit() { Player.quitRequested = true; }

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		[ThreadStatic] static bool inLog;
		internal static void RaiseLog(string message, string stack, LogType type)
		{
			if (inLog) return;
			inLog = true;
			try { logMessageReceived?.Invoke(message, stack, type); }
			finally { inLog = false; }
		}

		internal static void ResetState()
		{
			logMessageReceived = null;
			openedUrls.Clear();
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	public interface ILogger
	{
		void Log(object message);
		void Log(string tag, object message);
		void LogWarning(string tag, object message);
		void LogError(string tag, object message);
	}

	public class Logger : ILogger
	{
		public void Log(object message) { Debug.Write(LogType.Log, message); }
		public void Log(string tag, object message) { Debug.Write(LogType.Log, tag + ": " + message); }
		public void LogWarning(string tag, object message) { Debug.Write(LogType.Warning, tag + ": " + message); }
		public void LogError(string tag, object message) { Debug.Write(LogType.Error, tag + ": " + message); }
	}

	public static class Debug
	{
		public static ILogger logger { get; } = new Logger();
		public static bool isDebugBuild { get { return true; } }
		/// <summary>A setting: where log lines go (standard error unless set; null drops them).</summary>
		public static TextWriter output = Console.Error;
		/// <summary>Errors and exceptions logged so far: the tests read them.</summary>
		public static readonly List<string> errors = new List<string>();

		internal static void Write(LogType type, object message)
		{
			var text = message == null ? "Null" : message.ToString();
			if (type == LogType.Error || type == LogType.Exception) lock (errors) errors.Add(text);
			output?.WriteLine("[" + type + "] " + text);
			Application.RaiseLog(text, "", type);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e); }
	}

	public static class Time
	{
		public static float deltaTime { get { return Player.FrameTime; } }
		public static float realtimeSinceStartup { get { return Player.time; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960 by 540 here; Unity reports the actual screen or window size.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 540; } }
		public static bool fullScreen { get; set; }
	}

	/// <summary>The pointer and keys: the player and the tests press and release them.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		/// <summary>Presses the key from the next frame on.</summary>
		public static void Press(KeyCode key) { nextDown.Add(key); }
		/// <summary>Releases the key in the next frame.</summary>
		public static void Release(KeyCode key) { nextUp.Add(key); }

		internal static void BeginFrame()
		{
			foreach (var k in nextDown) { down.Add(k); held.Add(k); }
			foreach (var k in nextUp) { up.Add(k); held.Remove(k); }
			nextDown.Clear(); nextUp.Clear();
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void ResetState() { held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); mousePosition = Vector3.zero; }
	}

	/// <summary>Kept as lines "key\tint\tvalue" in the file PlayerPrefs.txt under persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath) Reload();
				return values;
			}
		}

		internal static void Reload()
		{
			values = new Dictionary<string, int>();
			loadedFrom = FilePath;
			if (!File.Exists(FilePath)) return;
			foreach (var line in File.ReadAllLines(FilePath))
			{
				var p = line.Split('\t');
				if (p.Length < 3) continue;
				values[p[0]] = int.Parse(p[2]);
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
		/// <summary>
		/// Each SetInt rewrites the file at once here, while Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\tint\t" + p.Value));
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Always true here; Unity asks the device whether it supports the format.
		/// </summary>
		public static bool SupportsTextureFormat(TextureFormat format) { return true; }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
		public static string deviceModel { get { return "stand-in device"; } }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Found by the object name "Main Camera" here; Unity returns the first enabled camera
		/// tagged MainCamera.
		/// </summary>
		public static Camera main { get { var go = GameObject.Find("Main Camera"); return go == null ? null : go.GetComponent<Camera>(); } }
		/// <summary>
		/// Same as main here; Unity gives the camera now rendering, or null outside rendering.
		/// </summary>
		public static Camera current { get { return main; } }
	}

	public class AudioListener : Behaviour { }
}
