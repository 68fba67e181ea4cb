// SWAnimator's tweens and the cleaner that ends a repeat with its object.
using UnityEngine;
using Xunit;

public class AnimationTests {
	[Fact]
	public void AnimatorMovesScalesRotatesAndFadesOverItsDuration() {
		Support.Load("Controls");
		ImageView photo = ImageView.Find("player");
		Transform t = photo.transform;
		// Only MoveTo names linear easing, so it alone is checked exactly at half time; the other
		// tweens are checked only at their end.
		SWAnimator.MoveTo(t, new Vector3(0, -150, 0), 0.5f, AnimatorEaseType.Linear);
		SWAnimator.ScaleTo(t, new Vector3(2, 2, 1), 0.5f);
		SWAnimator.RotateTo(t, new Vector3(0, 0, 90), 0.5f);
		SWAnimator.AlphaFadeTo(t, 0.2f, 0.5f);
		Host.Run(0.25f);
		// Half of a linear move to x = 0 leaves 130, so the player starts at x = 260 in the
		// Controls scene.
		Assert.Equal(130, t.localPosition.x, 1);
		// The fade's easing is not fixed here, so its halfway opacity is only bounded.
		Assert.InRange(photo.opacity, 0.3f, 0.95f);
		Host.Run(0.25f);
		// At 0.5 s every tween has reached its target.
		Assert.Equal(new Vector3(0, -150, 0), t.localPosition);
		Assert.Equal(new Vector3(2, 2, 1), t.localScale);
		Assert.Equal(90, t.localEulerAngles.z, 1);
		Assert.Equal(0.2f, photo.opacity, 3);
	}

	[Fact]
	public void RemoveAnimationStopsATweenWhereItIs() {
		Support.Load("Controls");
		Transform t = GameObject.Find("player").transform;
		SWAnimator.MoveBy(t, new Vector3(-100, 0, 0), 0.5f, AnimatorEaseType.Linear);
		Host.Run(0.25f);
		SWAnimator.RemoveAnimation(t);
		Host.Run(0.5f);
		// Removed at half time, the move has gone -50 of its -100: 260 - 50 = 210, and the further
		// 0.5 s leaves it there.
		Assert.Equal(210, t.localPosition.x, 1);
		SWAnimator.ScaleUpIn(t, 0.3f);
		// ScaleUpIn sets the scale to 0.01 at once, before any frame runs.
		Assert.Equal(0.01f, t.localScale.x);
		SWAnimator.RotateBy(t, new Vector3(0, 0, 30), 0.3f);
		SWAnimator.RemoveAllAnimation();
		Host.Run(0.5f);
		// RemoveAllAnimation stopped both the scale-up and the rotation before either advanced.
		Assert.Equal(0.01f, t.localScale.x);
		Assert.Equal(0, t.localEulerAngles.z, 1);
	}

	[Fact]
	public void RemoveAnimationOnAGameObjectStopsItsTransformTweens() {
		Support.Load("Controls");
		GameObject player = GameObject.Find("player");
		SWAnimator.MoveTo(player, new Vector3(0, -150, 0), 0.5f, AnimatorEaseType.Linear);
		Host.Run(0.25f);
		SWAnimator.RemoveAnimation(player);
		// The position at removal is wherever half the linear move reached; nothing moves it
		// afterwards.
		Vector3 stopped = player.transform.localPosition;
		Host.Run(0.5f);
		Assert.Equal(stopped, player.transform.localPosition);
	}

	[Fact]
	public void RepeatRunsUntilItsCleanerGoesOrIsRemoved() {
		Support.Load("Controls");
		Transform bound = GameObject.Find("animator").transform, player = GameObject.Find("player").transform;
		GameObject binder = new GameObject("binder");
		// Each way takes 0.1 s: the bound transform goes 1 to 2 and back for up to 99 loops while
		// binder lives, and the player goes to 3 and back.
		SWAnimator.DoRepeatAnimation(bound, binder, "localScale", Vector3.one, Vector3.one * 2, 0.1f, 99);
		SWAnimator.DoRepeatScaleAnimation(player, 3, 0.1f);
		Host.Run(0.1f);
		Assert.Equal(2, bound.localScale.x, 1);
		Assert.Equal(3, player.localScale.x, 1);
		Host.Run(0.1f);
		Assert.Equal(1, bound.localScale.x, 1);
		Host.Run(0.05f);
		Object.Destroy(binder);
		SWAnimator.RemoveAnimation(player.gameObject);
		// Removing animations from the player's object takes its SWAnimatorCleaner off at once.
		Assert.Null(player.GetComponent<SWAnimatorCleaner>());
		// One frame runs before the scales are sampled, so both repeats have had a frame to stop.
		Host.Step();
		float boundScale = bound.localScale.x, playerScale = player.localScale.x;
		Host.Run(0.3f);
		Assert.Equal(boundScale, bound.localScale.x);
		Assert.Equal(playerScale, player.localScale.x);

		// A repeat plays all its loops, there and back each, before its cleaner goes.
		GameObject counted = new GameObject("counted");
		// Three loops of 0.1 s out and 0.1 s back take 0.6 s: at 0.5 s the third loop is at its
		// peak of 2, and by 0.7 s it is back at 1 with its cleaner gone.
		SWAnimator.DoRepeatAnimation(counted.transform, counted, "localScale", Vector3.one, Vector3.one * 2, 0.1f, 3);
		Host.Run(0.5f);
		Assert.Equal(2, counted.transform.localScale.x, 1);
		Host.Run(0.2f);
		Assert.Equal(1, counted.transform.localScale.x, 1);
		Assert.Null(counted.GetComponent<SWAnimatorCleaner>());
	}

	[Fact]
	public void ZoomMovesAndScalesTheRoot() {
		Support.Load("Empty");
		Transform root = new GameObject("root").transform;
		// Zooming to (100, 50) at factor 2 ends with the root at (-100, -50) and scale 2 after 0.3
		// s.
		SWAnimator.ZoomToPosition(new Vector3(100, 50, 0), 2, 0.3f);
		Host.Run(0.3f);
		Assert.Equal(new Vector3(-100, -50, 0), root.position);
		Assert.Equal(new Vector3(2, 2, 1), root.localScale);
		root.position = Vector3.zero;
		// ZoomFromPosition jumps to the zoomed state at once, then returns the root to the origin
		// and unit scale over 0.3 s.
		SWAnimator.ZoomFromPosition(new Vector3(100, 50, 0), 3, 0.3f);
		Assert.Equal(new Vector3(-100, -50, 0), root.position);
		Assert.Equal(new Vector3(3, 3, 1), root.localScale);
		Host.Run(0.3f);
		Assert.Equal(Vector3.zero, root.position);
		Assert.Equal(Vector3.one, root.localScale);
	}
}
