// Stand-in for the Unity engine: Application (the app runs as on Android; its folders are the game's
// src folder, src/StreamingAssets and a writable persistent folder), scene loading, Time, Debug,
// Random, Resources, PlayerPrefs, SystemInfo and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage {
		Chinese = 6,
		English = 10,
		French = 14,
		German = 15,
		Japanese = 22,
		Korean = 23,
		Unknown = 42
	}

	public enum NetworkReachability {
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application {
		static string _dataPath;
		internal static string persistentPath = Environment.GetEnvironmentVariable("STANDIN_PERSISTENT_DATA_PATH");

		public static RuntimePlatform platform {
			// The platform is always Android in this stub, whatever machine runs it, unlike Unity,
			// which reports the platform it actually runs on.
			get { return RuntimePlatform.Android; }
		}

		public static bool isPlaying {
			// Always true in this stub, unlike Unity, where it is false in the editor outside play
			// mode.
			get { return true; }
		}

		// The game's src folder, found above the running program.
		public static string dataPath {
			get {
				if (_dataPath == null) {
					for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent) {
						if (File.Exists(Path.Combine(d.FullName, "stubs", "Stubs.csproj"))) {
							_dataPath = Path.Combine(d.FullName, "src");
							break;
						}
					}
				}
				return _dataPath;
			}
		}

		public static string streamingAssetsPath {
			get { return dataPath + "/StreamingAssets"; }
		}

		public static string persistentDataPath {
			get {
				if (string.IsNullOrEmpty(persistentPath)) persistentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "standin-unity", "persistent");
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
		}

		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.Chinese;

		public static int targetFrameRate { get; set; } = -1;

		public static string loadedLevelName { get; internal set; } = string.Empty;

		public static void LoadLevel(string name) {
			World.sceneLoads.Add(new AsyncOperation { sceneName = name, progress = 0.9f });
		}

		public static AsyncOperation LoadLevelAsync(string name) {
			AsyncOperation op = new AsyncOperation { sceneName = name };
			World.sceneLoads.Add(op);
			return op;
		}

		public static void OpenURL(string url) {
			Host.Print("[app] OpenURL " + url);
		}

		public static void Quit() {
			Host.Print("[app] Quit");
			World.quitRequested = true;
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }

		public static float time {
			get { return (float)World.time; }
		}

		internal static double timeAsDouble {
			get { return World.time; }
		}

		public static float realtimeSinceStartup {
			// Gives the frame clock, the same value as Time.time, unlike Unity, whose
			// realtimeSinceStartup counts real time apart from frames and time scale.
			get { return (float)World.time; }
		}

		public static int frameCount {
			get { return (int)World.frame; }
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Host.Print("[log] " + Text(message));
		}

		public static void Log(object message, Object context) {
			// The context is ignored in this stub, unlike Unity, which uses it to point at the
			// object in the editor.
			Log(message);
		}

		public static void LogWarning(object message) {
			Host.Print("[warning] " + Text(message));
		}

		public static void LogError(object message) {
			Host.Print("[error] " + Text(message));
		}

		public static void LogException(Exception exception) {
			string where = exception.StackTrace == null ? string.Empty : " " + exception.StackTrace.Split('\n')[0].Trim();
			Host.Print("[exception] " + exception.GetType().Name + ": " + exception.Message + where);
		}

		static string Text(object message) {
			return message == null ? "Null" : message.ToString();
		}
	}

	public static class Random {
		/// <summary>
		/// Seeded with 0, so every run draws the same numbers, unlike Unity, whose seed differs
		/// between runs.
		/// </summary>
		internal static System.Random random = new System.Random(0);

		public static int Range(int min, int max) {
			return max <= min ? min : random.Next(min, max);
		}

		public static float Range(float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class Resources {
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly string[] extensions = { ".json", ".txt", ".bytes", ".png", ".jpg", ".jpeg", ".wav" };

		public static Object Load(string path) {
			if (World.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
			if (loaded.TryGetValue(path, out Object asset) && asset) return asset;
			foreach (string root in Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories)) {
				foreach (string ext in extensions) {
					string file = Path.Combine(root, path + ext);
					if (!File.Exists(file)) continue;
					byte[] bytes = File.ReadAllBytes(file);
					string name = Path.GetFileNameWithoutExtension(file);
					if (ext == ".wav") {
						asset = AudioClip.FromWav(name, bytes);
					} else if (ext == ".png" || ext == ".jpg" || ext == ".jpeg") {
						Texture2D tex = new Texture2D(2, 2);
						tex.LoadImage(bytes);
						tex.name = name;
						asset = tex;
					} else {
						asset = new TextAsset(bytes) { name = name };
					}
					loaded[path] = asset;
					return asset;
				}
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object {
			return Load(path) as T;
		}

		public static AsyncOperation UnloadUnusedAssets() {
			// Unloads nothing and is done at once in this stub, unlike Unity, which frees
			// unreferenced assets over the course of the operation.
			return new AsyncOperation { isDone = true, progress = 1 };
		}
	}

	public class TextAsset : Object {
		readonly byte[] _bytes;

		public TextAsset(byte[] bytes) {
			_bytes = bytes;
		}

		public string text {
			get { return Encoding.UTF8.GetString(_bytes); }
		}

		public byte[] bytes {
			get { return _bytes; }
		}
	}

	// Kept as one JSON file in persistentDataPath, written at each change.
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string loadedFrom;

		static Dictionary<string, string> Prefs {
			get {
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (prefs == null || loadedFrom != file) {
					loadedFrom = file;
					prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		static void Set(string key, string value) {
			Prefs[key] = value;
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(prefs));
		}

		static string Get(string key, string kind) {
			return Prefs.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(kind.Length) : null;
		}

		public static void SetString(string key, string value) {
			Set(key, "s:" + value);
		}

		public static string GetString(string key, string defaultValue = "") {
			return Get(key, "s:") ?? defaultValue;
		}

		public static void SetFloat(string key, float value) {
			Set(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue = 0) {
			string v = Get(key, "f:");
			return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public static class SystemInfo {
		static string uid;

		// Stable on one machine: derived from its machine id.
		public static string deviceUniqueIdentifier {
			get {
				if (uid == null) {
					string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
					uid = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
				}
				return uid;
			}
		}
	}

	public static class Screen {
		/// <summary>
		/// A fixed 1024 by 768 screen unless the stubs set it, unlike Unity, which reports the real
		/// display.
		/// </summary>
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
