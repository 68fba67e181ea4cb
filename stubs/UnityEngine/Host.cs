// Stand-in for the Unity engine: the host-facing API. Only the program that plays the engine's host
// (example/ and tests/) calls this class: it registers scene builders and prefabs, steps the frame
// clock, feeds touches, keys, typed text and native callbacks, and receives every printed line.
using System;

namespace UnityEngine {
	public static class Host {
		public const float FrameTime = 1f / 60f;

		// Receives every line the engine prints (logs, sounds, device calls, scene loads).
		public static Action<string> OnOutput;

		public static void Print(string line) {
			Console.WriteLine(line);
			OnOutput?.Invoke(line);
		}

		public static void RegisterScene(string name, Action build) {
			World.scenes[name] = build;
		}

		// A prefab is an asset: the objects its builder makes stay out of the scene until Instantiate.
		public static void RegisterPrefab(string path, Func<GameObject> build) {
			World.assetDepth++;
			try {
				World.prefabs[path] = build();
			} finally {
				World.assetDepth--;
			}
		}

		// An object of the scene by name or path, inactive ones too.
		public static GameObject FindAny(string name) {
			return World.Find(name, true);
		}

		public static void LoadScene(string name) {
			World.LoadScene(name);
		}

		public static void Step(float deltaSeconds = FrameTime) {
			World.Step(deltaSeconds);
		}

		public static void Run(float seconds) {
			for (int i = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime)); i > 0; i--) World.Step(FrameTime);
		}

		// The touches the scripts see during the next frame.
		public static void SetTouches(params Touch[] touches) {
			Input.queuedTouches = touches;
		}

		public static void PressKey(KeyCode key) {
			Input.queuedKeys.Add(key);
		}

		// Text typed on the on-screen keyboard that is open.
		public static void TypeOnKeyboard(string text) {
			if (TouchScreenKeyboard.opened != null) TouchScreenKeyboard.opened.text = text;
		}

		// Text typed into the GUI text field that the scripts of this object draw in OnGUI.
		public static void TypeInGui(GameObject owner, string text) {
			GUI.typed[owner] = text;
		}

		// A callback from the app's Android side, delivered a frame later as UnitySendMessage does.
		public static void SendNativeMessage(string objectName, string method, string arg) {
			World.nativeMessages.Add((objectName, method, arg, World.frame + 1));
		}

		public static void Pause(bool paused) {
			World.Pause(paused);
		}

		public static bool Online {
			get { return Application.internetReachability != NetworkReachability.NotReachable; }
			set { Application.internetReachability = value ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		public static Vector3 GyroRotationRate {
			set { Input.gyro.rotationRateUnbiased = value; }
		}

		public static bool QuitRequested {
			get { return World.quitRequested; }
		}

		// Where Application.persistentDataPath points; also set by STANDIN_PERSISTENT_DATA_PATH.
		public static string PersistentDataPath {
			get { return Application.persistentPath; }
			set { Application.persistentPath = value; }
		}

		public static SystemLanguage SystemLanguage {
			set { Application.systemLanguage = value; }
		}
	}
}
