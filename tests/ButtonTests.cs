// Touches through SWMain to Button events, model buttons, and the Tester driver.
using System.Collections;
using UnityEngine;
using Xunit;

// One finger, one frame per phase and no settling time between them, unlike the start's commands.
static class Finger {
	public static Vector2 On(string name) {
		return Commands.ScreenPoint(GameObject.Find(name));
	}

	public static void Touch(Vector2 at, TouchPhase phase) {
		// Each call replaces the current touches with this single one and runs exactly one frame.
		Host.SetTouches(new Touch { position = at, phase = phase, tapCount = 1 });
		Host.Step();
	}

	public static void Tap(Vector2 at) {
		Touch(at, TouchPhase.Began);
		Touch(at, TouchPhase.Ended);
	}
}

// Receives the button events the Controls scene leaves unwired.
public class ButtonEvents : MonoBehaviour {
	/// <summary>
	/// Named by releaseOutsideEvent in the test below; the logged line is what the test looks for.
	/// </summary>
	void Outside(Button button) {
		Debug.Log("outside " + button.name);
	}

	void MovedOut(Button button) {
		Debug.Log("moved out " + button.name);
	}
}

public class ButtonTests {
	[Fact]
	public void TapPressesReleasesAndAnimatesTheButton() {
		Support.Load("Controls");
		Transform button = GameObject.Find("button").transform;
		Finger.Touch(Finger.On("button"), TouchPhase.Began);
		Host.Run(0.2f);
		Assert.True(Support.Printed("pressed button"));
		Assert.False(Support.Printed("released button"));
		// After 0.2 s of pressing, the button is scaled up to 1.25.
		Assert.Equal(1.25f, button.localScale.x, 2);
		Finger.Touch(Finger.On("button"), TouchPhase.Ended);
		Host.Run(0.5f);
		Assert.Equal(1, Support.Count("released button"));
		// Release is reported once and the scale is back to 1 within 0.5 s.
		Assert.Equal(1f, button.localScale.x, 2);
	}

	[Fact]
	public void PressEndingOutsideSendsReleaseOutsideOnly() {
		Support.Load("Controls");
		Camera.main.gameObject.AddComponent<ButtonEvents>();
		Button button = Button.Find("button");
		button.releaseOutsideEvent = "Outside";
		button.touchMoveOutsideEvent = "MovedOut";
		Support.Do("drag button 300 0");
		Assert.True(Support.Printed("moved out button"));
		Assert.True(Support.Printed("outside button"));
		Assert.False(Support.Printed("released button"));
		// Out and back in again is an ordinary release.
		Support.Output.Clear();
		Vector2 at = Finger.On("button");
		Finger.Touch(at, TouchPhase.Began);
		Finger.Touch(at + new Vector2(300, 0), TouchPhase.Moved);
		Finger.Touch(at, TouchPhase.Moved);
		Finger.Touch(at, TouchPhase.Ended);
		Assert.True(Support.Printed("released button"));
		Assert.False(Support.Printed("outside button"));
	}

	[Fact]
	public void LockedDisabledOrFrozenButtonIgnoresTaps() {
		Support.Load("Controls");
		Button button = Button.Find("button");
		Vector2 at = Finger.On("button");
		Finger.Tap(at);
		Finger.Tap(at);
		// The second tap comes within the lock time, so only one release is counted.
		Assert.Equal(1, Support.Count("released button"));
		Host.Run(button.buttonLockSeconds + 0.1f);
		Finger.Tap(at);
		// Once buttonLockSeconds have passed, a tap is accepted again.
		Assert.Equal(2, Support.Count("released button"));
		Host.Run(0.5f);
		button.fadeWhenDisabled = true;
		button.buttonEnabled = false;
		// With fadeWhenDisabled set, disabling halves the opacity and switches the render mode.
		Assert.Equal(0.5f, button.opacity);
		Assert.Equal(RenderMode.RGBA_OPACITY, button.renderMode);
		Finger.Tap(at);
		button.buttonEnabled = true;
		Assert.Equal(1f, button.opacity);
		SWMain.locked = true;
		Finger.Tap(at);
		SWMain.locked = false;
		// Taps while disabled or while SWMain.locked is set are not even pressed, so the count
		// stays at the two accepted taps.
		Assert.Equal(2, Support.Count("pressed button"));
	}

	[Fact]
	public void DragMovesTheButtonWithTheFinger() {
		Support.Load("Controls");
		Support.Do("drag dragbutton 96 -48");
		// Pixels convert to world units as 800 over the screen height: on a 400 px tall screen
		// each pixel is 2 units, so the button ends at x = -180 + 192 = 12.
		float unitsPerPixel = 800f / Screen.height;
		Vector3 at = GameObject.Find("dragbutton").transform.position;
		Assert.Equal(-180 + 96 * unitsPerPixel, at.x, 2);
		Assert.Equal(300 - 48 * unitsPerPixel, at.y, 2);
		Assert.True(Support.Printed("dragged dragbutton to " + at));
	}

	[Fact]
	public void StoreButtonOpensItsUrlAfterTheAnimation() {
		Support.Load("Controls");
		Button button = Button.Find("button");
		button._isAppStoreButton = true;
		button._websiteURL = "https://store.example/app";
		Finger.Tap(Finger.On("button"));
		// The URL is not opened at the tap itself, only after the press animation, within 0.3 s.
		Assert.False(Support.Printed("OpenURL"));
		Host.Run(0.3f);
		Assert.Equal(1, Support.Count("[app] OpenURL https://store.example/app"));
	}

	[Fact]
	public void ModelButtonHoldsItsModelAndTheModelNodeIsTappable() {
		Support.Load("Controls");
		Button button = Button.Find("modelbutton");
		GameObject robot = button.model.modelGameObject;
		Assert.Equal("_robot", robot.name);
		// The model sits two levels below the button, with one object between them.
		Assert.Equal(button.transform, robot.transform.parent.parent);
		Assert.NotNull(button.model.anim);
		Support.Do("tap head");
		Assert.True(Support.Printed("model node head tapped"));
		button.model.scale = 2;
		Assert.Equal(new Vector3(2, 2, 1), robot.transform.localScale);
		button.modelGameObject = button.modelGameObject;
		// Assigning the same object again rebuilds the model: the old instance is destroyed, which
		// the engine's null comparison reports, and a fresh _robot takes its place.
		Assert.True(robot == null);
		Assert.Equal("_robot", button.model.modelGameObject.name);
		button.modelGameObject = null;
		// Clearing the model object drops the model as well.
		Assert.Null(button.model);
	}

	// A test driver as a game would place one in its scene.
	public class ControlsTester : Tester {
		/// <summary>
		/// Start returns IEnumerator, so World runs it as a coroutine, and the WaitForSeconds holds
		/// it 0.5 s before the drag.
		/// </summary>
		IEnumerator Start() {
			HitButton("button");
			CallButtonEvent("button");
			HitButton("button");
			HitButton("nosuchbutton");
			yield return new WaitForSeconds(0.5f);
			DragButton("dragbutton", new Vector3(0, 200, -50));
		}
	}

	[Fact]
	public void TesterDrivesButtonsThroughSWMain() {
		Support.Load("Controls");
		GameObject driver = new GameObject("tester");
		driver.AddComponent<ControlsTester>();
		Host.Run(1);
		// DestroyImmediate takes the driver out at once instead of waiting for the end of a frame.
		Object.DestroyImmediate(driver);
		Assert.True(Support.Printed("FingerTexture Not set!"));
		Assert.True(Support.Printed("Hit Button(button)"));
		// Of the three hits on button, two are counted as releases.
		Assert.Equal(2, Support.Count("released button"));
		// DragButton places the button at the given world position.
		Assert.True(Vector3.Distance(new Vector3(0, 200, -50), GameObject.Find("dragbutton").transform.position) < 0.01f);
		Assert.True(Support.Printed("dragged dragbutton to (0.0, 200.0, -50.0)"));
	}
}
