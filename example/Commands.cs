// The start's commands, one a line: they play the user's fingers, keys, typing and the app's
// surroundings on the engine stand-in, then let the frame clock run so their results show.
//   tap NAME · drag NAME DX DY · swipe2 DX DY · key escape · type NAME TEXT · send NAME METHOD [ARG]
//   wait SECONDS · pause · resume · offline · online · tilt X Y · show NAME · quit
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Commands {
	const float Settle = 0.5f;

	public static void Run(string line) {
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		Host.Print("> " + line.Trim());
		try {
			Dispatch(w, line.Trim());
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
			Host.Print("bad arguments: " + line.Trim());
		}
	}

	static void Dispatch(string[] w, string line) {
		switch (w[0]) {
		case "tap":
			if (Find(w[1], out GameObject tapped)) Swipe(new[] { ScreenPoint(tapped) }, Vector2.zero, 1);
			break;
		case "drag":
			if (Find(w[1], out GameObject dragged)) Swipe(new[] { ScreenPoint(dragged) }, new Vector2(Number(w[2]), Number(w[3])), 10);
			break;
		case "swipe2":
			Vector2 middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
			Swipe(new[] { middle - new Vector2(50, 0), middle + new Vector2(50, 0) }, new Vector2(Number(w[1]), Number(w[2])), 10);
			Host.Step();
			break;
		case "key":
			if (w[1] != "escape") {
				Host.Print("unknown key " + w[1]);
				break;
			}
			Host.PressKey(KeyCode.Escape);
			Host.Run(Settle);
			break;
		case "type":
			Type(w[1], line.Substring(line.IndexOf(w[1], 4) + w[1].Length).Trim());
			break;
		case "send":
			Host.SendNativeMessage(w[1], w[2], w.Length > 3 ? line.Substring(line.IndexOf(w[2], 5 + w[1].Length) + w[2].Length).Trim() : null);
			Host.Run(Settle);
			break;
		case "wait":
			Host.Run(Number(w[1]));
			break;
		case "pause":
		case "resume":
			Host.Pause(w[0] == "pause");
			Host.Step();
			break;
		case "offline":
		case "online":
			Host.Online = w[0] == "online";
			break;
		case "tilt":
			Host.GyroRotationRate = new Vector3(Number(w[1]), Number(w[2]), 0);
			Host.Step();
			Host.GyroRotationRate = Vector3.zero;
			break;
		case "show":
			GameObject shown = Host.FindAny(w[1]);
			Host.Print(shown == null ? "no object named " + w[1] : Describe(shown));
			break;
		case "quit":
			Application.Quit();
			Host.Step();
			break;
		default:
			Host.Print("unknown command " + w[0]);
			break;
		}
	}

	static float Number(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static bool Find(string name, out GameObject go) {
		go = GameObject.Find(name);
		if (go == null) Host.Print("no active object named " + name);
		return go != null;
	}

	// Where the object shows on the screen: the middle of its collider, else of its mesh.
	public static Vector2 ScreenPoint(GameObject go) {
		Vector3 world = go.transform.position;
		BoxCollider box = go.GetComponent<BoxCollider>();
		Renderer renderer = go.GetComponent<Renderer>();
		if (box != null) world = go.transform.TransformPoint(box.center);
		else if (renderer != null) world = renderer.bounds.center;
		Camera camera = Camera.main;
		foreach (Camera c in Camera.allCameras) {
			if (((1 << go.layer) & c.cullingMask) != 0) camera = c;
		}
		return camera.WorldToScreenPoint(world);
	}

	// Fingers go down, move by the offset over the given frames, lift, and the clock runs on.
	public static void Swipe(Vector2[] starts, Vector2 offset, int moves) {
		Touches(starts, Vector2.zero, TouchPhase.Began);
		for (int i = 1; i <= moves && offset != Vector2.zero; i++) Touches(starts, offset * ((float)i / moves), TouchPhase.Moved);
		Touches(starts, offset, TouchPhase.Ended);
		Host.Run(Settle);
	}

	static void Touches(Vector2[] starts, Vector2 offset, TouchPhase phase) {
		Touch[] touches = new Touch[starts.Length];
		for (int i = 0; i < starts.Length; i++) touches[i] = new Touch { fingerId = i, position = starts[i] + offset, phase = phase, tapCount = 1 };
		Host.SetTouches(touches);
		Host.Step();
	}

	// An InputField gets the text and ends its edit; a SellTextField is tapped open and typed on the
	// keyboard; other objects' GUI text fields get the text at their next OnGUI.
	static void Type(string name, string text) {
		GameObject go = Host.FindAny(name);
		if (go == null) {
			Host.Print("no object named " + name);
			return;
		}
		InputField input = go.GetComponent<InputField>();
		if (input != null) {
			input.text = text;
			input.onEndEdit.Invoke(text);
		} else if (go.GetComponent<SellTextField>() != null) {
			if (SellTextField.focusedTextField != go.GetComponent<SellTextField>()) Swipe(new[] { ScreenPoint(go) }, Vector2.zero, 1);
			Host.TypeOnKeyboard(text);
		} else {
			Host.TypeInGui(go, text);
		}
		Host.Run(Settle);
	}

	public static string Describe(GameObject go) {
		Transform t = go.transform;
		string text = "active=" + go.activeInHierarchy + (go.activeSelf ? string.Empty : " (self off)") + " position=" + t.position + " scale=" + t.localScale + " rotation=" + t.localEulerAngles;
		Renderer renderer = go.GetComponent<Renderer>();
		if (renderer != null) {
			text += " visible=" + renderer.enabled;
			Texture tex = renderer.sharedMaterial != null ? renderer.sharedMaterial.mainTexture : null;
			if (tex != null) text += " texture=" + tex.name + " " + tex.width + "x" + tex.height;
		}
		ImageView image = go.GetComponent<ImageView>();
		Button button = go.GetComponent<Button>();
		if (image != null) text += " opacity=" + image.opacity.ToString(CultureInfo.InvariantCulture);
		if (button != null) text += " opacity=" + button.opacity.ToString(CultureInfo.InvariantCulture) + " enabled=" + button.buttonEnabled;
		TextMesh mesh = go.GetComponent<TextMesh>();
		SellTextField sell = go.GetComponent<SellTextField>();
		TextField field = go.GetComponent<TextField>();
		CheckInput check = go.GetComponent<CheckInput>();
		InputField input = go.GetComponent<InputField>();
		if (mesh != null) text += " text=\"" + mesh.text + "\"";
		if (sell != null) text += " typed=\"" + sell.text + "\"";
		if (field != null) text += " typed=\"" + field.text + "\"";
		if (check != null) text += " typed=\"" + check.text + "\"";
		if (input != null) text += " typed=\"" + input.text + "\"";
		return go.name + ": " + text;
	}
}
