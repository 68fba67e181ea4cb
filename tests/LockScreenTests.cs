// The parental lock: a two-finger swipe in the direction the prompt asks for completes it;
// another direction or a one-finger lift fails it. The dialog goes either way.
using UnityEngine;
using Xunit;

public class LockScreenTests {
	/// <summary>
	/// Direction words and moves share an index: entry i of moves is the drag for word i. For
	/// example, index 0 pairs "UP" with (0, 300).
	/// </summary>
	static readonly string[] directions = { "UP", "DOWN", "LEFT", "RIGHT" };
	static readonly Vector2[] moves = { new Vector2(0, 300), new Vector2(0, -300), new Vector2(-300, 0), new Vector2(300, 0) };

	/// <summary>
	/// Sends the two-finger swipe command with the drag stored for the given index. Any index
	/// outside 0..3 throws IndexOutOfRangeException.
	/// </summary>
	static void Swipe2(int direction) {
		Support.Do("swipe2 " + moves[direction].x + " " + moves[direction].y);
	}

	// The index of the direction the prompt's text asks for.
	static int Asked() {
		string text = Host.FindAny("PromptText").GetComponent<TextMesh>().text;
		Assert.StartsWith("To disable childlock,\n slide two fingers ", text);
		// FindIndex returns -1 when the prompt ends in none of the four words, and Swipe2 would
		// then throw on moves[-1].
		return System.Array.FindIndex(directions, d => text.EndsWith(" " + d));
	}

	[Fact]
	public void SwipeInTheAskedDirectionUnlocks() {
		Support.Load("LockScreen");
		try {
			Swipe2(Asked());
			Assert.True(Support.Printed("[log] parental lock: unlocked"));
			Assert.False(Support.Printed("failed"));
			Assert.Null(Host.FindAny("PromptDialog(Clone)"));
			// After a successful unlock, multi-touch is expected to be off. The finally blocks
			// turn it back on so later tests still get two-finger input.
			Assert.False(Input.multiTouchEnabled);
		} finally {
			Input.multiTouchEnabled = true;
		}
	}

	[Fact]
	public void AnotherDirectionOrAOneFingerLiftFails() {
		try {
			// wrong runs 1..3, and adding it modulo 4 picks each of the other three directions
			// once. For example, asked 3 ("RIGHT") gives 0, 1 and 2. Each round reloads the scene,
			// so every swipe meets a fresh prompt.
			for (int wrong = 1; wrong < 4; wrong++) {
				Support.Load("LockScreen");
				Swipe2((Asked() + wrong) % 4);
				Assert.True(Support.Printed("[log] parental lock: failed"));
				Assert.Null(Host.FindAny("PromptDialog(Clone)"));
			}
			Support.Load("LockScreen");
			// A single finger moving in the asked direction still fails, so the finger count
			// matters as well as the direction.
			Commands.Swipe(new[] { new Vector2(512, 384) }, moves[Asked()], 10);
			Assert.True(Support.Printed("[log] parental lock: failed"));
			Assert.False(Support.Printed("unlocked"));
		} finally {
			Input.multiTouchEnabled = true;
		}
	}

	[Fact]
	public void AnotherLanguageThanCnOrEnAsksInEnglish() {
		Support.Load("LockScreen");
		GameObject caller = GameObject.Find("caller");
		try {
			// Each pass destroys the earlier dialog before showing a new one, so only the last
			// one, for the unsupported "de", is left. Its prompt must still end in an English
			// direction word that Asked can parse.
			foreach (string lang in new[] { "cn", "de" }) {
				Object.Destroy(Host.FindAny("PromptDialog(Clone)"));
				LockScreen.ShowUnLockScreen(caller, "OnUnlocked", "OnLockFailed", lang);
				Host.Run(0.1f);
			}
			Swipe2(Asked());
			Assert.True(Support.Printed("[log] parental lock: unlocked"));
		} finally {
			Input.multiTouchEnabled = true;
		}
	}
}
