// Stand-in for the DOTween tweening library: the static entry points (Init, To with a getter and a
// setter, Sequence) and the enums and callback type the tweens take.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Tweening;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Linear, then Penner's ten families (Sine ... Bounce) each as In, Out and InOut, numbered as
	/// HOTween's EaseType, whose equations both stand-ins share.
	/// </summary>
	public enum Ease
	{
		Linear,
		InSine,
		OutSine,
		InOutSine,
		InQuad,
		OutQuad,
		InOutQuad,
		InCubic,
		OutCubic,
		InOutCubic,
		InQuart,
		OutQuart,
		InOutQuart,
		InQuint,
		OutQuint,
		InOutQuint,
		InExpo,
		OutExpo,
		InOutExpo,
		InCirc,
		OutCirc,
		InOutCirc,
		InElastic,
		OutElastic,
		InOutElastic,
		InBack,
		OutBack,
		InOutBack,
		InBounce,
		OutBounce,
		InOutBounce
	}

	/// <summary>
	/// Restart jumps back to the start at each new loop; Yoyo plays every other loop backwards.
	/// </summary>
	public enum LoopType
	{
		Restart,
		Yoyo
	}

	/// <summary>
	/// Fast turns each euler angle the shorter way round; FastBeyond360 goes straight from the start
	/// angles to the end ones, however many turns that is.
	/// </summary>
	public enum RotateMode
	{
		Fast,
		FastBeyond360
	}

	public enum LogBehaviour
	{
		Default,
		Verbose,
		ErrorsOnly
	}

	public static class DOTween
	{
		internal static readonly TweenUpdater updater = new TweenUpdater("[DOTween]");

		/// <summary>
		/// Sets up the object that drives the tweens; the settings change nothing here.
		/// </summary>
		public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly)
		{
			updater.Create();
		}

		public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new TweenerCore<float>(null, getter, setter, endValue, duration, ValuePlugins.Float);
		}

		public static TweenerCore<Vector3> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3>(null, getter, setter, endValue, duration, ValuePlugins.Vector3);
		}

		public static TweenerCore<Color> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return new TweenerCore<Color>(null, getter, setter, endValue, duration, ValuePlugins.Color);
		}

		/// <summary>
		/// An empty sequence, which plays from the next frame on.
		/// </summary>
		public static Sequence Sequence()
		{
			return new Sequence();
		}
	}
}
