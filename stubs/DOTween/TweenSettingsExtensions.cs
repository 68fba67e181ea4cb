// Stand-in for the DOTween tweening library: the chained settings of a tween or sequence (ease,
// loops, relative end value, delay, completion callback).
using System;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		/// <summary>
		/// -1 loops forever.
		/// </summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.SetLoops(loops, loopType == LoopType.Yoyo);
			return t;
		}

		/// <summary>
		/// The end value is added to the value the tween starts from, when its delay is over.
		/// </summary>
		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
		{
			t.isRelative = isRelative;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		/// <summary>
		/// Runs once, when the last loop ends.
		/// </summary>
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action == null ? null : new Action(action);
			return t;
		}
	}
}
