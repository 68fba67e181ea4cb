// Stand-in for the Unity engine: input as the host feeds it – touches and key presses for one frame,
// the gyroscope, the on-screen keyboard, immediate-mode GUI text fields, and UnityEngine.UI's
// InputField with UnityEngine.Events.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine {
	public enum TouchPhase {
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public enum KeyCode {
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Menu = 319
	}

	public class Gyroscope {
		public bool enabled { get; set; }
		public Vector3 rotationRateUnbiased { get; internal set; }
	}

	public static class Input {
		internal static Touch[] queuedTouches;
		internal static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
		static Touch[] current = new Touch[0];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static bool multiTouchEnabled { get; set; } = true;

		public static Gyroscope gyro { get; } = new Gyroscope();

		// With multi-touch off the scripts see only the first finger.
		public static int touchCount {
			get { return multiTouchEnabled ? current.Length : System.Math.Min(1, current.Length); }
		}

		public static Touch GetTouch(int index) {
			return current[index];
		}

		public static bool GetKeyDown(KeyCode key) {
			return keysDown.Contains(key);
		}

		internal static void BeginFrame() {
			current = queuedTouches ?? new Touch[0];
			queuedTouches = null;
			keysDown.UnionWith(queuedKeys);
			queuedKeys.Clear();
		}

		internal static void EndFrame() {
			current = new Touch[0];
			keysDown.Clear();
		}
	}

	public enum TouchScreenKeyboardType {
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress
	}

	public class TouchScreenKeyboard {
		internal static TouchScreenKeyboard opened;

		public string text { get; set; }
		public bool active { get; set; }

		public static bool hideInput { get; set; }

		/// <summary>
		/// Unlike Unity, which shows the device keyboard, this stub only prints the keyboard type
		/// and any placeholder, and keeps the new keyboard as the one Host.TypeOnKeyboard writes
		/// to; autocorrection, multiline, secure and alert are ignored.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "") {
			Host.Print("[keyboard] open " + keyboardType + (string.IsNullOrEmpty(textPlaceholder) ? string.Empty : " \"" + textPlaceholder + "\""));
			opened = new TouchScreenKeyboard { text = text, active = true };
			return opened;
		}
	}

	public enum TextAnchor {
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	[System.Serializable]
	public class GUIStyleState {
		public Color textColor;
	}

	[System.Serializable]
	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
	}

	// Immediate-mode GUI: a text field answers the text the host typed for the object whose OnGUI draws it.
	public static class GUI {
		internal static GameObject owner;
		internal static readonly Dictionary<GameObject, string> typed = new Dictionary<GameObject, string>();
		static string focused = string.Empty;

		/// <summary>
		/// Unlike Unity's field, nothing is drawn and the position and style are ignored. The text
		/// changes only when the host has typed text for the current owner, and that typed text is
		/// used up by the first call that reads it.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) {
			if (owner != null && typed.TryGetValue(owner, out string t)) {
				typed.Remove(owner);
				text = t;
			}
			if (maxLength >= 0 && text != null && text.Length > maxLength) text = text.Substring(0, maxLength);
			return text;
		}

		/// <summary>
		/// This stub ignores the name, whereas Unity gives it to the next control. So
		/// GetNameOfFocusedControl here returns only what FocusControl last set, or the empty
		/// string.
		/// </summary>
		public static void SetNextControlName(string name) {
		}

		public static string GetNameOfFocusedControl() {
			return focused;
		}

		public static void FocusControl(string name) {
			focused = name;
		}
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0> {
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) {
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call) {
			listeners.Remove(call);
		}

		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
		}
	}
}

namespace UnityEngine.UI {
	public class InputField : MonoBehaviour {
		public class SubmitEvent : UnityEvent<string> {
		}

		public string text { get; set; } = string.Empty;
		public bool isFocused { get; internal set; }
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
	}
}

namespace UnityEngine.SocialPlatforms {
	// HttpRequest.cs names this namespace without using any of its types.
	public interface ISocialPlatform {
	}
}
